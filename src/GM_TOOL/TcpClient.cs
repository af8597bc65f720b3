/*
 * A MonoBehaviour that streams JSON log messages and device info to a remote tool over TCP on a
 * fixed port. ConnectServer starts an asynchronous connect, and the socket callback only records
 * the outcome in m_asyncConnected and m_connectionException. Update calls Tick on the main thread,
 * which sees that flag and runs OnConnect. OnConnect either schedules a reconnect or wraps the
 * socket in a CSharpTcpStream, hooks Unity logging, sends system info and flushes messages that
 * fprintf queued in the static m_cachedPacket before a connection existed. The static cache and
 * async_locker are shared by every component instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace GM_TOOL
{
    public class TcpClient : MonoBehaviour
    {
	    /// <summary>
	    /// Set by CreateTcpClient, so each reconnect moves it to the newly added component.
	    /// </summary>
	    public static TcpClient instance {get; protected set;}
	
	    private CSharpTcpStream m_tcpstream = null;
	    
	    /// <summary>
	    /// True from ConnectServer until OnConnect hands the socket to the stream or
	    /// CloseConnection closes it.
	    /// </summary>
	    public bool IsConnecting {
		    get {return m_connection != null;}
	    }
	    
	    public bool TcpConnected {
		    get {
			    return m_tcpstream != null && m_tcpstream.Connected;
		    }
	    }
	
	    private Socket m_connection = null;
	    private Exception m_connectionException = null;
	    /// <summary>
	    /// Raised by the connect callback whether the connect succeeded or failed; Tick clears it
	    /// and runs OnConnect.
	    /// </summary>
	    private bool m_asyncConnected = false;
	    
	    public string ServerIP {get; set;}
	    public void ConnectServer()
        {
		    m_connection = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
		    // IPAddress.Parse needs a literal IPv4 address; a host name or null ServerIP throws
		    // here rather than being resolved.
		    IPAddress ip = IPAddress.Parse(ServerIP);
		    IPEndPoint point = new IPEndPoint (ip, port);
		    m_connection.BeginConnect (point, new AsyncCallback (OnConnectAsync),null);
	    }
    
	    /// <summary>
	    /// EndConnect rethrows a failed connect; the exception is stored instead of thrown so
	    /// OnConnect can react to it later.
	    /// </summary>
	    private void OnConnectAsync (IAsyncResult ar)
        {
            try
            {
                m_connection.EndConnect(ar);
            } catch (Exception e)
            {
                m_connectionException = e;
            }
            m_asyncConnected = true;
	    }

	    private static object async_locker = new object();
	    /// <summary>
	    /// Holds serialized messages logged while no connection exists; Load sets it to null, after
	    /// which fprintf drops everything and no member here restores it.
	    /// </summary>
	    static List<string> m_cachedPacket = new List<string>();
	
	    private void OnConnect () {
		    // Any connect failure goes to Reconnect, which retries after five seconds on a fresh
		    // component.
		    if (m_connectionException != null)
            {
			    Reconnect (ServerIP);
			    return;
		    }
		    try {
			    m_tcpstream = new CSharpTcpStream { m_socket = m_connection };
			    m_tcpstream.Start ();
			    // Cleared once the stream owns the socket, so CloseConnection closes it only
			    // through the stream and IsConnecting turns false.
			    m_connection = null;
			    fprintf (LOG_TYPE.Warning, "GMTool client connected");
			    LogTool.RegisterVerboseLogs ();
			    SendSystemInfo ();
			    int cached = 0;
			    // The queue is copied and cleared inside the lock and sent outside it, so the lock
			    // is not held during network writes.
			    List<string> cachedPacket = new List<string>(64);
			    lock (async_locker) {
				    cached = m_cachedPacket.Count;
				    for (int i = 0; i < cached; ++i) {
					    cachedPacket.Add (m_cachedPacket[i]);
				    }
				    m_cachedPacket.Clear ();
			    }
			    int size = cachedPacket.Count;
			    for (int i = 0; i < size; ++i) {
				    m_tcpstream.SendText (cachedPacket[i]);
			    }
		    } catch (Exception e) {
                e.ToString();
		    }
	    }
	
	    public void CloseConnection()
        {
		    if (m_connection != null) {
			    m_connection.Close();
			    m_connection = null;
		    }
		
		    if (m_tcpstream != null) {
			    m_tcpstream.Close ();
			    m_tcpstream = null;
		    }
	    }
	
	    public const ushort port = 37406;
	    private void OnDestroy()
        {
		    CloseConnection ();
	    }

	    private void Update()
        {
		    // Each TcpClient component's Update ticks the current instance rather than itself.
		    if (instance == null)
            {
			    return ;
		    }
		    instance.Tick ();
	    }
	
	    public void Reconnect(string ip)
        {
		    CloseConnection ();
		    DoReconnect (ip);
	    }
    
	    IEnumerator waitForConnect()
        {
		    yield return new WaitForSeconds (5.0f);
		    ConnectServer ();
	    }
    
	    /// <summary>
	    /// Adds a new component on the same GameObject, which becomes instance, starts its delayed
	    /// connect, then destroys this one; this component's OnDestroy then finds both fields
	    /// already null.
	    /// </summary>
	    void DoReconnect (string ip)
        {
		    TcpClient client = CreateTcpClient (instance.gameObject);
		    client.ServerIP = ip;
		    client.StartCoroutine(client.waitForConnect ());
		    UnityEngine.Object.Destroy (this);
	    }
	
	    void Tick()
        {
		    // Until the stream exists, Tick only polls the flag set by the connect callback.
		    if (TcpConnected == false)
            {
			    if (m_asyncConnected == true)
                {
				    m_asyncConnected = false;
				    OnConnect ();
			    }
			    return;
		    }
		    while (m_tcpstream.Peek()) {
			    TcpMessage msg = m_tcpstream.TopMsg;
			    if (msg == null) {
				    break;
			    }
			    if (m_tcpstream == null) {
				    return;
			    }
		    }
	    }

	    private void SendRawData(byte []rawData)
        {
		    if (m_tcpstream != null) {
			    m_tcpstream.SendRaw (rawData);
		    }
	    }
	
	    public void SendText(string t, byte []affix = null, int affix_index = 0, int affix_size = -1)
        {
		    if (m_tcpstream != null) {
			    m_tcpstream.SendText (t, affix, affix_index, affix_size);
		    }
	    }

	
	    public static TcpClient CreateTcpClient (GameObject go)
        {
		    instance = go.AddComponent<TcpClient>();
		    return instance;
	    }

	    private static string LoadConfigIP()
        {
		    // Returning null makes Load disable the cache and skip connecting.
		    return null;
	    }

	    public static void Load(GameObject obj)
        {
		    // Only the first call can create a component; later calls return while instance is
		    // set.
		    if (instance != null)
			    return ;
		
		    string ip = LoadConfigIP ();
		    if (ip == null)
            {
			    lock (async_locker) {
				    m_cachedPacket = null;
			    }
			    return ;
		    }
		    TcpClient it = CreateTcpClient (obj);
		    it.ServerIP = ip;
		    it.ConnectServer ();
	    }

	    public static void fprintf(LOG_TYPE t, string msg, params object[] args)
        {
		    // Reading the static field once means a concurrent Load nulling it cannot affect the
		    // rest of this call.
		    List<string> cached = m_cachedPacket; // copy ref to a temp variable
		    if (cached == null)
			    return ;
		
            // Formatting happens only with arguments: fprintf(t, "hp {0}", 5) gives "hp 5", while
            // fprintf(t, "{x}") sends "{x}" unchanged.
            string text = args == null || args.Length == 0 ? msg : string.Format(msg, args);
		    SimpleJSON.JSONClass ht = new SimpleJSON.JSONClass ();
		    ht ["event"] = "log";
		    ht ["type"] = t.ToString ();
		    ht ["text"] = text;
		    string message = ht.ToString();

		    TcpClient client = instance;
		    // The connection check and the enqueue share the lock that OnConnect holds while
		    // draining the cache.
		    lock (async_locker) {
			    if (client == null || !client.TcpConnected) {
				    cached.Add (message);
				    return ;
			    }
		    }
		    client.SendText (message);
	    }

	    public static void SendRaw(byte []rawData)
        {
		    instance.SendRawData (rawData);
	    }

	    public static bool Connected
        {
		    // False when no component has been created yet.
		    get {
			    if (instance == null)
			    {
				    return false;
			    }
			    return instance.TcpConnected;
		    }
	    }
 
	    private static void SendSystemInfo()
        {
		    // One JSON object whose keys are the full Unity property names; it is sent through
		    // instance, so a stream must already exist for it to go out.
		    SimpleJSON.JSONClass events = new SimpleJSON.JSONClass ();
		    events ["event"] = "SystemInfo";
            events ["UnityEngine.SystemInfo.deviceModel"] = SystemInfo.deviceModel;
            events ["UnityEngine.SystemInfo.deviceName"] = SystemInfo.deviceName;
            events ["UnityEngine.SystemInfo.deviceType"] = SystemInfo.deviceType.ToString ();
            events ["UnityEngine.SystemInfo.deviceUniqueIdentifier"] = SystemInfo.deviceUniqueIdentifier;
            events ["UnityEngine.SystemInfo.graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
            events ["UnityEngine.SystemInfo.graphicsDeviceVendor"] = SystemInfo.graphicsDeviceVendor.ToString ();
            events ["UnityEngine.SystemInfo.graphicsDeviceVersion"] = SystemInfo.graphicsDeviceVersion.ToString ();
            events ["UnityEngine.SystemInfo.graphicsMemorySize"] = SystemInfo.graphicsMemorySize.ToString ();
            events ["UnityEngine.SystemInfo.graphicsShaderLevel"] = SystemInfo.graphicsShaderLevel.ToString ();
            events ["UnityEngine.SystemInfo.operatingSystem"] = SystemInfo.operatingSystem.ToString ();
            events ["UnityEngine.SystemInfo.processorCount"] = SystemInfo.processorCount.ToString ();
            events ["UnityEngine.SystemInfo.processorType"] = SystemInfo.processorType.ToString ();
            events ["UnityEngine.SystemInfo.systemMemorySize"] = SystemInfo.systemMemorySize.ToString ();
            instance.SendText (events.ToString ());
	    }
	
    }

}
