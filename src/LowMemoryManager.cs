/*
 * Sets up DOTween and the GM tool client once, stays alive across scene loads, and frees unused
 * assets and runs garbage collection on a low-memory message. Update counts frames and, about once
 * a second, passes the count to SendStatData, which builds a "stat" packet and sends it after five
 * samples.
 */
using DG.Tweening;
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public partial class LowMemoryManager : MonoBehaviour {
	/// <summary>
	/// Twelve uints with Pack = 1 marshal to exactly 48 bytes, matching StatInfoSize; the Lua
	/// fields and the last three fields stay zero here.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	private struct StatInfo {
		public uint fps;
		public uint monoHeapSize;
		public uint monoUsedSize;
		public uint allocatedMemory;
		public uint reservedMemory;
		public uint memorySize;
		public uint memoryPeak;
		public uint luaGCCOUNT;
		public uint luaIndex;
		public uint _1, _2, _3;
	}
	
	private const int StatInfoSize = 48;
	private const int StatInfoNum = 5;
	
	private byte[] statData;
	/// <summary>
	/// Byte position of the first record, just after the header that MakeBuffer writes.
	/// </summary>
	private int statOffset;
	private int statCount;
	long fps_tick;
	public static int fps_count = 0;
	void Awake()
	{
		DOTween.Init(true, true, LogBehaviour.Verbose);
		DOTween.SetTweensCapacity(100, 20);
		DontDestroyOnLoad (gameObject);
		GM_TOOL.TcpClient.Load (gameObject);
	}

	public void ReceivedMemoryWarning(string message)
	{
		M3Debuger.Log ("Low Memory Manager RECEIVED LOW MEMORY WARNING!");
		Resources.UnloadUnusedAssets();
		System.GC.Collect ();
	}

	void Update(){
		long cur = System.DateTime.Now.Ticks;
		
		fps_count++;
		// 10,000,000 ticks of 100 ns make one second, so ifps counts the frames of just over a
		// second.
		if (cur - fps_tick > 10000000L) {
			int ifps = fps_count;
			fps_count = 0;
			fps_tick = cur;
			SendStatData(ifps);
		}
	}

	/// <summary>
	/// Adds a StatInfo for the last second (frames, GC heap, process memory) to statData and, each
	/// StatInfoNum seconds, sends it to the GM tool as the data part of a "stat" packet. Nothing is
	/// kept while the tool is not connected.
	/// </summary>
	void SendStatData(int fps)
	{
		if (!GM_TOOL.TcpClient.Connected)
			return;
		if (statData == null)
		{
			SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
			json["event"] = "stat";
			statData = GM_TOOL.CSharpTcpStream.MakeBuffer(json, StatInfoSize * StatInfoNum);
			statOffset = statData.Length - StatInfoSize * StatInfoNum;
			statCount = 0;
		}
		System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
		StatInfo info = new StatInfo();
		info.fps = (uint)fps;
		info.monoHeapSize = (uint)GC.GetGCMemoryInfo().HeapSizeBytes;
		info.monoUsedSize = (uint)GC.GetTotalMemory(false);
		info.allocatedMemory = (uint)proc.PrivateMemorySize64;
		info.reservedMemory = (uint)proc.WorkingSet64;
		info.memorySize = (uint)SystemInfo.systemMemorySize;
		info.memoryPeak = (uint)proc.PeakWorkingSet64;
		// Pinning stops the array from moving while record statCount is written at statOffset +
		// statCount * 48, so the third record starts at statOffset + 96.
		GCHandle h = GCHandle.Alloc(statData, GCHandleType.Pinned);
		Marshal.StructureToPtr(info, h.AddrOfPinnedObject() + statOffset + statCount * StatInfoSize, false);
		h.Free();
		if (++statCount == StatInfoNum)
		{
			GM_TOOL.TcpClient.SendRaw(statData);
			// Clearing the buffer makes the next call build a new packet.
			statData = null;
		}
	}
}
