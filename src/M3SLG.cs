/// <summary>
/// Native memory for buffers the garbage collector shouldn't move or scan (xd_csm's cipher arrays).
/// </summary>
public static class M3SLG
{
	//! What a native block is for.
	public enum NativeMemoryType
	{
		RawArray,
	}

	public static class NativeMemory
	{
		/// <summary>
		/// A native block of size bytes; give it back with Free.
		/// </summary>
		public static unsafe byte* Alloc(int size, NativeMemoryType type)
		{
			return (byte*)global::System.Runtime.InteropServices.NativeMemory.Alloc((nuint)size);
		}

		public static unsafe void Free(byte* p)
		{
			global::System.Runtime.InteropServices.NativeMemory.Free(p);
		}
	}
}
