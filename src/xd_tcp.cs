/*
 * Runs one static TCP client connection as a status machine: nothing, connecting, waitcfg,
 * working, close. After connecting, it receives a fixed-size waitcfg_t from the server, then
 * exchanges framed packets: a type byte with 0 for a heartbeat, 1 for a plain body, 2 for a zlib
 * body. The body is encrypted with a key and carries a CRC. Socket callbacks push decoded bodies
 * to m_msgqueue and status commands (1 login, 2 closed) to m_cmdqueue, and the logic thread drains
 * both through recv and dealcmd under m_mutex. tick must be called regularly, because it refreshes
 * m_ticknow for every timer, fires the connect, drop and keepalive timers, and sends any pending
 * heartbeat. connect drives a Begin/End receive chain, while connect_async drives a
 * SocketAsyncEventArgs chain over an xd_streambuf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

class xd_tcp{
	//-----------------------------------------------------
	// tcp状态机
	public static xd_tcpstatus m_status;
	/// <summary>
	/// The single connection, replaced by each connect call.
	/// </summary>
	public static Socket m_sock;
	/// <summary>
	/// Both ticks copy m_ticknow, which only tick refreshes, so they can lag real time by one tick
	/// interval; te_keepalive reads the send tick and te_drop reads the receive tick.
	/// </summary>
	public static int m_lastsendtick;
	public static int m_lastrecvtick;
	/// <summary>
	/// These three are used only by the connect_async path.
	/// </summary>
	public static SocketAsyncEventArgs m_asyncConnect;
	public static SocketAsyncEventArgs m_asyncRecv;
	public static xd_streambuf m_sbufrecv;
	//-----------------------------------------------------
	public static int m_sendbuflen = 4096; // 默认值
	public static int m_recvbuflen = 32768; // 默认值
	public static byte[] m_sendbuf = new byte[m_sendbuflen];
	/// <summary>
	/// In the BeginReceive path one packet at a time is assembled here from index 0, so byte 0
	/// holds the packet type.
	/// </summary>
	public static byte[] m_recvbuf = new byte[m_recvbuflen];
	//-----------------------------------------------------
	// 消息处理
	public static byte[] m_msg = null;
	public static byte[] m_tmp = null;
	/// <summary>
	/// Connect timeout in milliseconds, passed to sette_connect.
	/// </summary>
	public static int m_timeout = 6000;
	/// <summary>
	/// These queues are written on socket callback threads and read on the logic thread, so every
	/// Enqueue and Dequeue is wrapped in m_mutex.
	/// </summary>
	public static Queue<byte[]> m_cmdqueue = new Queue<byte[]>();
	public static Queue<byte[]> m_msgqueue = new Queue<byte[]>();
	public static Mutex m_mutex = new Mutex();
	//-----------------------------------------------------
	// 数据协议
	public static byte[] m_sendkey = new byte[32];
	public static byte[] m_recvkey = new byte[32];
	/// <summary>
	/// cfg also keeps keepaliveidle5 and keepaliveinterval6, which te_drop and te_keepalive read on
	/// every firing.
	/// </summary>
	public static waitcfg_t cfg = new waitcfg_t();
	public static hb_t hb = new hb_t();
	public static tcpcmd_t cmd = new tcpcmd_t();
	public static head_t head = new head_t();
	//-----------------------------------------------------
	// 连接管理
	public static int m_ticknow = 0;
	/// <summary>
	/// Each deadline is an absolute m_ticknow value, and 0 disarms it.
	/// </summary>
	public static int m_tickconnect = 0;
	public static int m_tickdrop = 0;
	public static int m_tickkeepalive = 0;
	// 心跳
	public static bool m_hb = false;
	/// <summary>
	/// The peer's sendtime and the count to echo in the next heartbeat we send.
	/// </summary>
	public static int m_peerhbsendtime = 0;
	public static int m_hbsendcount = 0;
	public static int m_rtt = 0; // 平滑往返时延
	public static int m_lastdelay = 0; // 上一次的往返时延
	//-----------------------------------------------------
	public static void init()
	{
		// Resets only the status and queues; sockets, timers and keys are left as they are.
		m_status = xd_tcpstatus.nothing;
		m_cmdqueue.Clear();
		m_msgqueue.Clear();
	}
	// 连接管理
	public static void tick()
	{
		// Every timer below compares against this snapshot. Example: sette_connect(6000) at tick
		// 1000 sets 7000, so the first tick at or after 7000 calls te_connect unless the connect
		// path has set the deadline back to 0.
		m_ticknow = xd_time.xd_getmsfromsystem();
		if(m_tickconnect > 0 && m_tickconnect <= m_ticknow){
			te_connect();
		}
		if(m_tickdrop > 0 && m_tickdrop <= m_ticknow){
			te_drop();
		}
		if(m_tickkeepalive > 0 && m_tickkeepalive <= m_ticknow){
			te_keepalive();
		}
		// A heartbeat is sent synchronously on the tick thread; head1 0 is the type byte that
		// makes the peer treat it as a heartbeat.
		if(m_hb){
			if(m_sock.Connected == false){return;}
			hb.head1 = 0;
			hb.sendtime2 = (uint)m_ticknow;
			// Echoes the peer's own send time so the peer can measure its round trip from our
			// reply.
			hb.peersendtime3 = (uint)m_peerhbsendtime;
			hb.count4 = (byte)m_hbsendcount;
			byte[] buf = xd_pack.StructToByte(hb);
			m_sock.Send(buf);
			m_lastsendtick = m_ticknow;
			m_hb = false;
		}
	}
	public static void disconnect()
	{
		// A graceful shutdown is only tried while connected; the local state is then reset when
		// the receive path sees 0 bytes or an error and calls close.
		if(m_status == xd_tcpstatus.waitcfg ||
		   m_status == xd_tcpstatus.working){
			if(m_sock != null && m_sock.Connected == true){
				try{
					m_sock.Shutdown(SocketShutdown.Both);
				}
				catch (Exception e){
					close();
				}
			}
		}
	}
	public static void close()
	{
		// The status guard makes repeated calls harmless. The socket close error is swallowed so
		// that heartbeat and timer state is still reset and command 2 still reaches the logic
		// layer.
		if(m_status != xd_tcpstatus.nothing && m_status != xd_tcpstatus.close){
			try{
				m_sock.Close();
			}
			catch (Exception e){
			}
			m_status = xd_tcpstatus.close;
			m_hb = false;
			m_peerhbsendtime = 0;
			m_hbsendcount = 0;
			m_rtt = 0;
			m_lastdelay = 0;
			m_tickconnect = 0;
			m_tickdrop = 0;
			m_tickkeepalive = 0;
			cmd.cmd1 = 2;
			byte[] buf = xd_pack.StructToByte(cmd);
			m_mutex.WaitOne();
				m_cmdqueue.Enqueue(buf);
			m_mutex.ReleaseMutex();
		}
	}
	public static void connect(string host, int port, bool dns)
	{
		try{
			m_status = xd_tcpstatus.connecting;
			// Only the first resolved address is used, and the socket family is matched to it; an
			// empty result throws on ary[0] and ends in close.
			IPAddress[] ary = Dns.GetHostAddresses(host);
			if(ary[0].AddressFamily == AddressFamily.InterNetworkV6){
				m_sock = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
			}
			else{
				m_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			}
			IPAddress ip = IPAddress.Parse(ary[0].ToString());
			IPEndPoint endpoint = new IPEndPoint(ip, port);
			m_sock.BeginConnect(endpoint, new AsyncCallback(callback_connect), m_sock);
			// Arms the connect timeout; callback_connect disarms it on success.
			sette_connect(m_timeout);
		}catch (Exception e){
			close();
		}
	}
	// Asynchronous
	public static void connect_async(string host, int port, bool dns)
	{
		try{
			m_status = xd_tcpstatus.connecting;
			// Always IPv4. With dns set, the host is resolved through xd_gameware.gethostip;
			// otherwise it must already be a literal address.
			m_sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			m_sock.NoDelay = true;
			m_sock.Blocking = true;
			IPAddress ip;
			if(dns){
				ip = IPAddress.Parse(xd_gameware.gethostip(host));
			}
			else{
				ip = IPAddress.Parse(host);
			}
			m_sbufrecv = new xd_streambuf();
			// Starts with 32768 bytes; the buffer is rebuilt at the server's size once the config
			// arrives.
			m_sbufrecv.init(32768, 1);
			// async 部分遵循runtime的代码结构
			IPEndPoint endpoint = new IPEndPoint(ip, port);
			m_asyncConnect = new SocketAsyncEventArgs();
			m_asyncConnect.Completed += async_dispatcher;
			m_asyncConnect.RemoteEndPoint = endpoint;
			m_asyncConnect.UserToken = m_sock;
			// async 部分遵循runtime的代码结构 end
			m_asyncRecv = new SocketAsyncEventArgs();
			m_asyncRecv.Completed += async_dispatcher;
			m_asyncRecv.UserToken = m_sock;
			// async 部分遵循runtime的代码结构
			bool rv = m_sock.ConnectAsync(m_asyncConnect);
			// false means the connect finished synchronously and Completed will not fire, so the
			// dispatcher is called directly and no timeout is armed.
			if (rv == false)
			{
				async_dispatcher(m_sock, m_asyncConnect);
				return;
			}
			sette_connect(m_timeout);
			// async 部分遵循runtime的代码结构 end
		}catch (Exception e){
			close();
		}
	}
	//-------------------------------------------------------------------
	// async 部分遵循runtime的代码结构
	private static void async_dispatcher(object sender, SocketAsyncEventArgs e)
	{
		// Every completion from both SocketAsyncEventArgs objects arrives here and is routed by
		// the operation it finished.
		switch (e.LastOperation)
		{
		case SocketAsyncOperation.Connect:
			if (e.SocketError == SocketError.Success)
			{
				m_status = xd_tcpstatus.waitcfg;
			}
			// The connect timeout is disarmed and the first receive starts in waitcfg.
			m_tickconnect = 0;
			m_status = xd_tcpstatus.waitcfg;
			// 开始recv
			async_recv_begin();
			break;
		case SocketAsyncOperation.Receive:
			async_recv(e);
			break;
		}
	}

	// 开始异步接收
	private static void async_recv_begin()
	{
		// A fresh args object is built for each receive because the target window moves: it starts
		// at m_write and spans the free space getwsize reports.
		m_asyncRecv.Dispose();
		m_asyncRecv = new SocketAsyncEventArgs();
		m_asyncRecv.Completed += async_dispatcher;
		m_asyncRecv.UserToken = m_sock;
		m_asyncRecv.SetBuffer(m_sbufrecv.m_buf, m_sbufrecv.m_write, m_sbufrecv.getwsize());
		try
		{
			bool rv = m_sock.ReceiveAsync(m_asyncRecv);
			if (rv == false)
			{// rv为false表示操作完成 处理消息
				async_recv(m_asyncRecv);
			}
		}
		catch (Exception ex)
		{
			close();
		}
	}
	// recv回调 
	private static void async_recv(SocketAsyncEventArgs e)
	{
		Socket s = e.UserToken as Socket;
		if (e.SocketError == SocketError.Success && e.BytesTransferred > 0)
		{
			m_lastrecvtick = m_ticknow;
			// Commits the received bytes to the stream buffer so that getrsize counts them.
			m_sbufrecv.write(e.BytesTransferred);
			switch (m_status)
			{
			case xd_tcpstatus.waitcfg:
				// 等待服务端发来的配置
				int size = xd_gameware.getsize<waitcfg_t>();
				// The config must be buffered alone. Fewer bytes means keep receiving; more than
				// one config's size closes the connection.
				if (m_sbufrecv.getrsize() == size)
				{
					cfg = xd_pack.ByteToStruct<waitcfg_t>(m_sbufrecv.m_buf, m_sbufrecv.m_read);
					if (!cfgvalid(cfg))
					{
						close();
						return;
					}
					s.NoDelay = true;
					// 配置 begin
					m_sendbuflen = cfg.recvbuflen2;
					m_recvbuflen = cfg.sendbuflen1;
					// The new buffer drops the config bytes that were just parsed.
					m_sbufrecv = new xd_streambuf();
					m_sbufrecv.init(m_recvbuflen, 1);
					m_sendbuf = new byte[m_sendbuflen];
					s.ReceiveBufferSize = cfg.tcpsendbuflen3;
					s.SendBufferSize = cfg.tcprecvbuflen4;
					Array.Copy(cfg.rand8, 0, m_sendkey, 0, 32);
					Array.Copy(cfg.rand8, 0, m_recvkey, 0, 32);
					// 配置 end
					m_status = xd_tcpstatus.working;
					// The next tick sends the first heartbeat with count 0.
					m_hb = true;
					sette_drop(cfg.keepaliveidle5);
					sette_keepalive(cfg.keepaliveinterval6);
					// Receiving restarts on the new buffer before the login command is queued.
					async_recv_begin();
					// 将登陆消息压入mcmdqueue，逻辑层发login加密tcp消息
					tcpcmd_t logincmd = new tcpcmd_t();
					// Command 1 tells the logic layer to send its encrypted login.
					logincmd.cmd1 = 1;
					byte[] buf_cmd = xd_pack.StructToByte(logincmd);
					m_mutex.WaitOne();
						m_cmdqueue.Enqueue(buf_cmd);
					m_mutex.ReleaseMutex();
				}
				else if(m_sbufrecv.getrsize() < size)
				{
					async_recv_begin();
				}
				else
				{
					close();
				}
				break;
			case xd_tcpstatus.working:
				bool partial = false;
				// Parses as many complete packets as the buffer holds. A partial header or body
				// stops the loop, and the bytes stay unread until the next receive appends more.
				while (!partial)
				{
					if (m_sbufrecv.getrsize() <= 0)break;
					switch (m_sbufrecv.m_buf[m_sbufrecv.m_read]) // 查看第一个字节
					{
					case 0:// 心跳消息
						int hblen = xd_gameware.getsize<hb_t>();
						if (m_sbufrecv.getrsize() < hblen){
							partial = true;
							break;
						}
						hb_t m_struct_hb = xd_pack.ByteToStruct<hb_t>(m_sbufrecv.m_buf, m_sbufrecv.m_read);
						m_sbufrecv.read(hblen);
						// Heartbeat handshake: count 0 only prompts a reply with count 1. Count 1
						// gives an RTT sample and a reply with count 2. Count 2 gives an RTT
						// sample and no reply, so each side gets one sample per exchange.
						if(m_struct_hb.count4 > 0){
							int newdelay = m_ticknow - (int)m_struct_hb.peersendtime3; // 矫正： 心跳 请求-响应 的时延 = 此刻收到心跳的时间m_ticknow-请求心跳的时间peersendtime
							calcrtt(newdelay);
						}
						if(m_struct_hb.count4 < 2){
							m_peerhbsendtime = (int)m_struct_hb.sendtime2;
							m_hbsendcount = m_struct_hb.count4 + 1;
							m_hb = true;
						}
						break;
					case 1:// 普通消息
					case 2:// 压缩消息
						int headsize = xd_gameware.getsize<head_t>();
						if (m_sbufrecv.getrsize() < headsize){
							partial = true;
							break;
						}
						head_t m_head = xd_pack.ByteToStruct<head_t>(m_sbufrecv.m_buf, m_sbufrecv.m_read);
						// A packet larger than the whole buffer could never be fully buffered, so
						// the connection closes instead of waiting forever.
						if (headsize + (int)m_head.size2 > m_sbufrecv.m_buf.Length){
							close();
							return;
						}
						if (m_sbufrecv.getrsize() < headsize + m_head.size2){
							partial = true;
							break;
						}
						// Consumes the header so that m_read points at the body, which is then
						// copied out, decoded and checked.
						m_sbufrecv.read(headsize);
						byte[] m_body = new byte[m_head.size2];
						Array.Copy(m_sbufrecv.m_buf, m_sbufrecv.m_read, m_body, 0, m_head.size2);
						// cocs解码
						xd_csm.decode2(m_body, m_recvkey);
						// 校验crc
						if (m_head.crc3 != xd_crc.crc8(ref m_body, 0, m_body.Length))
						{
							close();
							return;
						}
						// 解压缩
						if (m_head.head1 == 2)
						{
							// The shared zlib buffer is locked because pack, on a sending thread,
							// uses the same buffer.
							lock (xd_zlib.arraybuf)
							{
								int unzipsize = xd_zlib.getplainsize(ref m_body, m_body.Length, 128);
								xd_zlib.arraybuf.ResetArray(unzipsize);
								int newsize = xd_zlib.uncompress(ref m_body, m_body.Length, ref xd_zlib.arraybuf.buffer, unzipsize);
								m_body = new byte[newsize];
								Array.Copy(xd_zlib.arraybuf.buffer, m_body, newsize);
								xd_zlib.arraybuf.Clear();
							}
						}
						// The body is consumed only after a successful decode and check; a failure
						// has already closed the connection.
						m_sbufrecv.read(m_head.size2); // 清空这个包
						// push到队列中
						m_mutex.WaitOne();
							m_msgqueue.Enqueue(m_body);
						m_mutex.ReleaseMutex();
						break;
					default:
						close();
						return;
					}
				}
				// Receiving restarts after the buffered packets are drained, and the window now
				// begins at the new write position.
				async_recv_begin();
				break;
			default:
				break;
			}
		}
		else if (e.BytesTransferred == 0)
		{
			// A zero-byte receive means the peer closed the connection.
			close();
		}
		else
		{
			// Any socket error other than WouldBlock ends the connection; WouldBlock simply
			// receives again.
			if (e.SocketError != SocketError.WouldBlock)
			{
				close();
				return;
			}
			// 继续收
			async_recv_begin();
		}
	}

	// async 部分遵循runtime的代码结构 end
	//-------------------------------------------------------------------
	// susp异步版 回调处理, BeginConnect() 回调 检测是否已被连接
	public static void callback_connect(IAsyncResult arst)
	{
		try{
			Socket s = (Socket)arst.AsyncState;
			s.EndConnect(arst);
			// Clearing the deadline stops the next tick from treating the connection as timed out.
			m_tickconnect = 0;
			m_status = xd_tcpstatus.waitcfg;
			waitcfg();
		} catch (Exception e){
			close();
		}
	}
	// 开始接收服务端端发来的 waitcfg
	public static void waitcfg()
	{
		// Asks for exactly one config's size at offset 0; xd_tcpdata carries the bytes still
		// missing and the write offset through each continuation.
		int size = xd_gameware.getsize<waitcfg_t>();
		xd_tcpdata data = new xd_tcpdata();
		data.size = size;
		data.offset = 0;
		m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_waitcfg), data);
	} // async

	// EndReceive表示接受连接 异步接受连接后处理数据
	public static void callback_waitcfg(IAsyncResult arst)
	{
		xd_tcpdata data = (xd_tcpdata)arst.AsyncState;
		int size = 0;
		try{
			size = m_sock.EndReceive(arst);
		} catch (Exception e){
			close();
			return;
		}
		if(size <= 0){
			close();
			return;
		}
		m_lastrecvtick = m_ticknow;
		// data.size is what is still missing. Example: with a 40-byte config and a first read of
		// 30, size becomes 10 and offset 30, and the next read of 10 matches, so the config is
		// parsed from index 0.
		if (size == data.size)
		{// 收够了，开始解析此包
			cfg = xd_pack.ByteToStruct<waitcfg_t>(m_recvbuf, 0);
			if (!cfgvalid(cfg))
			{
				close();
				return;
			}
			m_sock.NoDelay = true;
			// cfg begin
			m_sendbuflen = cfg.recvbuflen2;
			m_recvbuflen = cfg.sendbuflen1;
			m_sendbuf = new byte[m_sendbuflen];
			// m_recvbuf is resized to the server's send length, which cfgvalid has checked against
			// the largest header.
			m_recvbuf = new byte[m_recvbuflen];
			m_sock.ReceiveBufferSize = cfg.tcpsendbuflen3;
			m_sock.SendBufferSize = cfg.tcprecvbuflen4;
			Array.Copy(cfg.rand8, 0, m_sendkey, 0, 32);
			Array.Copy(cfg.rand8, 0, m_recvkey, 0, 32);
			// cfg end
			m_status = xd_tcpstatus.working;
			m_hb = true;
			sette_drop(cfg.keepaliveidle5);
			sette_keepalive(cfg.keepaliveinterval6);
			// The one-byte type read is posted before the login command is queued, so no reply can
			// arrive without a reader.
			beginrecvhead();
			cmd.cmd1 = 1;
			byte[] buf_cmd = xd_pack.StructToByte(cmd);
			m_mutex.WaitOne();
				m_cmdqueue.Enqueue(buf_cmd);
			m_mutex.ReleaseMutex();
		}
		else if (size < data.size)
		{// 没收够
			data.size = data.size - size;
			data.offset = data.offset + size;
			m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_waitcfg), data);
		}
	} // async

	// 检查服务端配置的缓冲区大小能否容纳协议包头
	private static bool cfgvalid(waitcfg_t c)
	{
		// The peer's send length must fit the larger of head_t and hb_t, since either one is
		// parsed whole from the start of the receive buffer; the other sizes only need to be
		// non-negative.
		int minlen = Math.Max(xd_gameware.getsize<head_t>(), xd_gameware.getsize<hb_t>());
		return c.sendbuflen1 >= minlen && c.recvbuflen2 >= 0 && c.tcpsendbuflen3 >= 0 && c.tcprecvbuflen4 >= 0;
	}

	// 开始接收head数据
	public static void beginrecvhead()
	{
		// Reads only the type byte into m_recvbuf[0]; callback_recv then chooses whether to read a
		// heartbeat or a data header.
		int size = 1;
		xd_tcpdata data = new xd_tcpdata();
		data.recv = xd_tcprecv.head;
		data.size = size;
		data.offset = 0;
		m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
	} // async

	// 开始接收hb数据
	public static void beginrecvhb()
	{
		int size = xd_gameware.getsize<hb_t>();
		xd_tcpdata data = new xd_tcpdata();
		data.recv = xd_tcprecv.hb;
		// The type byte already sits at index 0, so the rest of the struct goes from offset 1
		// onward.
		data.size = size - 1;
		data.offset = 1;
		m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
	} // async

	// 开始接收正常数据
	public static void beginrecvdata()
	{
		int size = xd_gameware.getsize<head_t>();
		xd_tcpdata data = new xd_tcpdata();
		data.recv = xd_tcprecv.datahead;
		data.size = size - 1;
		data.offset = 1;
		m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
	} // async

	public static void callback_recv(IAsyncResult arst)
	{
		xd_tcpdata data = (xd_tcpdata)arst.AsyncState;
		int size = 0;
		try{
			size = m_sock.EndReceive(arst);
		} catch (Exception e){
			close();
			return;
		}
		if(size <= 0){
			close();
			return;
		}
		m_lastrecvtick = m_ticknow;
		// Every stage of one packet switches on this byte. It was written by beginrecvhead and
		// stays at index 0 until the next packet starts.
		switch (m_recvbuf[0]) // 查看第一个字节
		{
		case 0:// 心跳消息
			switch (data.recv)
			{
			case xd_tcprecv.head:
				beginrecvhb();
				break;
			case xd_tcprecv.hb:
				// size is compared with the bytes still missing for the current stage, not with
				// the full struct size.
				if (size == data.size)
				{// 收够了，开始投递此包
					hb_t m_struct_hb = xd_pack.ByteToStruct<hb_t>(m_recvbuf, 0);
					if(m_struct_hb.count4 > 0){
						int newdelay = m_ticknow - (int)m_struct_hb.peersendtime3; // 矫正： 心跳 请求-响应 的时延 = 此刻收到心跳的时间m_ticknow-请求心跳的时间peersendtime
						calcrtt(newdelay);
					}
					if(m_struct_hb.count4 < 2){
						m_peerhbsendtime = (int)m_struct_hb.sendtime2;
						m_hbsendcount = m_struct_hb.count4 + 1;
						m_hb = true;
					}
					beginrecvhead();
				}
				else if (size < data.size)
				{// 没收够
					data.recv = xd_tcprecv.hb; // 此刻状态一直都在心跳包内，不会进入下一个状态
					data.size = data.size - size;
					data.offset = data.offset + size;
					m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
				}
				break;
			}
			break;
		case 1:// 普通消息
		case 2:// 压缩消息
			switch (data.recv)
			{
			case xd_tcprecv.head:
				beginrecvdata();
				break;
			case xd_tcprecv.datahead:
				if (size == data.size)
				{// 收够了，查看后面数据包的长度
					// The full header sits at index 0, and the body is read right after it at
					// offset headsize.
					head_t m_head = xd_pack.ByteToStruct<head_t>(m_recvbuf, 0);
					data.recv = xd_tcprecv.databody;
					data.size = m_head.size2;
					data.offset = data.offset + size;
					// Example: with a 32768-byte buffer, a header at offsets 0 to headsize-1 and
					// size2 of 40000, the sum exceeds the length and the connection closes instead
					// of overrunning the buffer.
					if ((int)data.offset + (int)data.size > m_recvbuf.Length)
					{
						close();
						return;
					}
					m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
				}
				else if (size < data.size)
				{// 没收够
					data.recv = xd_tcprecv.datahead; // 此刻状态一直都在包头内，不会进入下一个状态
					data.size = data.size - size;
					data.offset = data.offset + size;
					m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
				}
				break;
			case xd_tcprecv.databody:
				if (size == data.size)
				{// 收够了，开始投递此包
					// The header is parsed again from index 0 to get the size, CRC and compression
					// flag.
					head_t m_packhead = xd_pack.ByteToStruct<head_t>(m_recvbuf, 0);
					int headsize = xd_gameware.getsize<head_t>();
					byte[] m_body = new byte[m_packhead.size2];
					Array.Copy(m_recvbuf, headsize, m_body, 0, m_packhead.size2);
					// cocs解码
					xd_csm.decode2(m_body, m_recvkey);
					// 校验crc
					if (m_packhead.crc3 != xd_crc.crc8(ref m_body, 0, m_body.Length))
					{
						m_sock.Close();
						return;
					}
					// The next packet's read is posted before decompressing; this is safe because
					// m_body is already a separate decoded copy.
					beginrecvhead(); // 切换到状态1
					// 解压缩
					if (m_packhead.head1 == 2)
					{
						lock (xd_zlib.arraybuf)
						{
							int unzipsize = xd_zlib.getplainsize(ref m_body, m_body.Length, 128);
							xd_zlib.arraybuf.ResetArray(unzipsize);
							int newsize = xd_zlib.uncompress(ref m_body, m_body.Length, ref xd_zlib.arraybuf.buffer, unzipsize);
							m_body = new byte[newsize];
							Array.Copy(xd_zlib.arraybuf.buffer, m_body, newsize);
							xd_zlib.arraybuf.Clear();
						}
					}
					// push到队列中
					m_mutex.WaitOne();
						m_msgqueue.Enqueue(m_body);
					m_mutex.ReleaseMutex();
				}
				else if (size < data.size)
				{// 没收够
					data.recv = xd_tcprecv.databody; // 此刻状态一直都在包体内，不会进入下一个状态
					data.size = data.size - size;
					data.offset = data.offset + size;
					m_sock.BeginReceive(m_recvbuf, (int)data.offset, (int)data.size, 0, new AsyncCallback(callback_recv), data);
				}
				break;
			}
			break;
		default:
			close();
			return;
		}
	} // async 状态机

	// 处理命令
	public static int dealcmd(ref byte[] buf)
	{
		// Returns 1 and sets buf when a command was waiting, and 0 when none was; call it until it
		// returns 0 to drain the queue.
		int ret = m_cmdqueue.Count;
		if(ret == 0){return 0;}
		m_mutex.WaitOne();
			buf = m_cmdqueue.Dequeue();
		m_mutex.ReleaseMutex();
		return 1;
	}

	// 抛出消息
	public static int recv(ref byte[] buf)
	{
		// Same contract as dealcmd, but for decoded message bodies.
		int ret = m_msgqueue.Count;
		if(ret == 0){return 0;}
		m_mutex.WaitOne();
			buf = m_msgqueue.Dequeue();
		m_mutex.ReleaseMutex();
		return 1;
	}

	// 加密 发送tcp消息变成发送一个byte数组
	public static void send<T>(T structure)
	{
		// Messages are dropped silently unless the connection is working.
		if (m_status != xd_tcpstatus.working)
		{
			return;
		}
		byte[] msg = xd_pack.StructToByte(structure);
		byte[] packdata = pack(msg);
		try
		{
			if (m_sock.Connected == true)
			{
				// A blocking send on the caller's thread; a socket failure closes the connection
				// and leaves m_lastsendtick unchanged.
				m_sock.Send(packdata);
			}
		}
		catch (SocketException ex)
		{// 对方没有收，连接失效 被动掉线，app退出时，需要发送 socket请求，
			close();
			return;
		}
		m_lastsendtick = m_ticknow;
	}
	public static void send(ref byte[] buf)
	{
		if (m_status != xd_tcpstatus.working)
		{// 连接没有 working 拒绝发送,(此时如果在此发送数据会导致异常)
			return;
		}
		byte[] packdata = pack(buf);
		try
		{
			if (m_sock.Connected == true)
			{
				m_sock.Send(packdata);
			}
		}
		catch (SocketException ex)
		{// 对方没有收，连接失效 被动掉线，app退出时，需要发送 socket请求，
			close();
			return;
		}
		m_lastsendtick = m_ticknow;
	}
	// 支持自动zlib压缩
	public static byte[] pack(byte[] data)
	{
		// Frames a payload as a head_t followed by the body. The body is zlib-compressed when it
		// is at least 256 bytes and is always encrypted.
		int headsize = xd_gameware.getsize<head_t>();
		// 压缩数据包，判断有没有必要压缩
		head.head1 = 1;
		// Example: a 300-byte payload that compresses to 120 bytes goes out with head1 2 and size2
		// 120; a 100-byte payload goes out as is with head1 1.
		if (data.Length >= 256)
		{
			lock (xd_zlib.arraybuf)
			{
				// 压缩 zlib重置
				xd_zlib.arraybuf.ResetArray(data.Length); // 重置缓存区大小
				int newsize = xd_zlib.compress(ref data, data.Length, ref xd_zlib.arraybuf.buffer, data.Length, -1);
				// 控制数据流
				data = new byte[newsize];
				Array.Copy(xd_zlib.arraybuf.buffer, 0, data, 0, data.Length);
				// zlib结束
				xd_zlib.arraybuf.Clear(); // 清空缓存区
				head.head1 = 2;
			}
		}
		head.size2 = (UInt16)data.Length;
		// The CRC covers the unencrypted, possibly compressed body; the receiver decodes first and
		// then checks, in the matching order.
		head.crc3 = (Byte)xd_crc.crc8(ref data, 0, data.Length);
		byte[] bhead = xd_pack.StructToByte(head);
		// Copies the body so that encode2 works on a new array rather than on data, which may be
		// the caller's array.
		byte[] m_body = new byte[data.Length];
		Array.Copy(data, 0, m_body, 0, m_body.Length);
		// 加密数据包
		xd_csm.encode2(m_body, m_sendkey);
		// 协议整合
		int m_packsize = headsize + data.Length;
		byte[] m_pack = new byte[m_packsize];
		Array.Copy(bhead, 0, m_pack, 0, headsize);
		Array.Copy(m_body, 0, m_pack, headsize, data.Length);
		return m_pack;
	}

	//-----------------------------------------------------
	// 连接管理
	public static void sette_connect(int t)
	{
		// Deadlines are relative to the last tick snapshot, not to the clock at call time.
		m_tickconnect = m_ticknow + t;
	}
	public static void te_connect()
	{
		close();
	}
	public static void sette_drop(int t)
	{
		m_tickdrop = m_ticknow + t;
	}
	public static void te_drop()
	{
		// Closes the connection once nothing has been received for keepaliveidle5. Example: with
		// an idle limit of 10000 and the last receive 3000 ago, it rearms for 7000.
		int interval = m_ticknow - m_lastrecvtick;
		if(interval >= cfg.keepaliveidle5){
			close();
		}
		else{
			sette_drop(cfg.keepaliveidle5 - interval);
		}
	}
	public static void sette_keepalive(int t)
	{
		m_tickkeepalive = m_ticknow + t;
	}
	public static void te_keepalive()
	{
		// Flags a count-0 heartbeat when nothing has been sent for a full interval; otherwise it
		// rearms for the remaining time, so sends that count as activity delay the heartbeat.
		int interval = m_ticknow - m_lastsendtick;
		if(interval >= cfg.keepaliveinterval6){
			m_hb = true;
			m_hbsendcount = 0;
			sette_keepalive(cfg.keepaliveinterval6);
		}
		else{
			sette_keepalive(cfg.keepaliveinterval6 - interval);
		}
	}

	//---------------------------------------
	// 计算rtt
	public static void calcrtt(int newdelay){
		// The first sample seeds the average, so the smoothed value starts equal to that sample.
		if(m_rtt == 0){// 初始化往返时延
			m_rtt = newdelay;
		}
		// A 7/8 moving average. Example: rtt 100 with a new sample of 180 gives (700+180)/8 = 110;
		// the result is then clamped to the range 6 to 5000.
		m_rtt = (m_rtt*7 + newdelay)/8;
		m_lastdelay = newdelay;
		if(m_rtt < 6){
			m_rtt = 6;
		}
		if(m_rtt > 5000){
			m_rtt = 5000;
		}
	}
}
