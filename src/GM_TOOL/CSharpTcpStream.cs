/*
 * Sends and receives messages over a TCP socket. Each packet is an 8-byte header holding two
 * 32-bit lengths, followed by UTF-8 text and then optional raw data. Start calls DoRecv, which
 * parses whole packets out of the receive buffer, queues them and posts BeginReceive; RecvCB then
 * passes the byte count back into DoRecv, and this repeats. Callers drain the queue with Peek and
 * read TopMsg. The socket, buffer and queue are shared with the callbacks under lock(this), and
 * Close nulls them, which ends the receive chain.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using SimpleJSON;

namespace GM_TOOL
{
	public class CSharpTcpStream
	{
		const int k_pkg_head_size = 8;
		const int k_pkg_data_max = 2 * 1024 * 1024;

		/// <summary>
		/// Fixed-size receive buffer; any packet that fits in it is parsed in place.
		/// </summary>
		byte[] m_buffer;
		/// <summary>
		/// Body-only buffer for a single packet too large for m_buffer; while it is non-null,
		/// DoRecv fills it instead of parsing headers.
		/// </summary>
		byte[] m_buffer_shadow;
		Queue<TcpMessage> m_msgqueue = new Queue<TcpMessage>();
		public Socket m_socket;
		int m_recv_size;
		/// <summary>
		/// These hold the lengths from the last header across calls, so MakeTcpMessage still has
		/// them when a large packet completes in the shadow buffer.
		/// </summary>
		int m_text_size;
		int m_data_size;

		public CSharpTcpStream()
		{
			m_buffer = new Byte[4000];
		}

		public static Encoding UTF8enc = Encoding.UTF8;

		public void Start()
		{
			DoRecv (0);
		}

		public void Close()
		{
			lock (this) {
				if (m_socket == null)
					return;

				m_socket.Close ();
				m_socket = null;
				m_buffer = null;
				m_msgqueue = null;
			}
		}

		public bool Connected
		{
			get { return !(m_socket == null); }
		}

		public TcpMessage TopMsg
		{
			get;
			protected set ;
		}


		/// <summary>
		/// Returns false only after Close. True with TopMsg null means the queue was empty;
		/// otherwise one message is moved into TopMsg.
		/// </summary>
		public bool Peek()
		{
			TopMsg = null;
			lock (this)
			{
				if (m_msgqueue == null)
					return false;
				
				if(m_msgqueue.Count == 0)
					return true;
				
				this.TopMsg = m_msgqueue.Dequeue();
			}
			return true;
		}

		public void SendText( String t, byte[] affix = null, int affix_index=0, int affix_size=-1)
		{
			int size = 0;
			byte[] send_data = MakeSendData (t, out size, affix, affix_index, ref affix_size);

			lock (this) {
				if (m_socket == null)
					return;
				
				// The header's data length already counts the affix, so the affix goes out as a
				// second write right after the text.
				m_socket.BeginSend (send_data, 0, size, SocketFlags.None, SendCB, this);

				if (affix != null) {
					m_socket.BeginSend (affix, affix_index, affix_size, SocketFlags.None, SendCB, this);
				}
			}
		}

		public void SendRaw( byte[] data)
		{
			m_socket.BeginSend (data, 0, data.Length, SocketFlags.None, SendCB, this);
		}

		static void SendCB(IAsyncResult ar)
		{
			CSharpTcpStream tcp = (CSharpTcpStream)ar.AsyncState;
			lock (tcp) {
				if (tcp.m_socket == null)
					return;

				try {
					tcp.m_socket.EndSend (ar);
				}
				catch {
					// Any failed send closes the stream.
					tcp.Close ();
				}
			}
		}

		void DoRecv(int c)
		{
			m_recv_size += c;

			byte[] buffer = m_buffer_shadow;

			if (buffer != null) {

				// A large packet is complete once its whole body has arrived; receiving then goes
				// back to m_buffer at offset 0.
				if (m_recv_size == buffer.Length) {
					m_buffer_shadow = null;

					m_recv_size = 0;

					MakeTcpMessage (buffer, 0);
					buffer = m_buffer;
				}

			} else {

				buffer = m_buffer;

				int index = 0;

				while (m_recv_size >= k_pkg_head_size) {

					m_text_size = BitConverter.ToInt32 (buffer, index);
					m_data_size = BitConverter.ToInt32 (buffer, index + 4);
					// The text length must be from 1 and the data length from 0, both up to
					// k_pkg_data_max. Anything else closes the link
					// and stops receiving.
					if (m_text_size > k_pkg_data_max || m_text_size <= 0 || m_data_size > k_pkg_data_max || m_data_size < 0) {
						//出错啦
						Close ();
						return;
					}

					int pkg_len = m_text_size + m_data_size;
					int req_pkg_len = k_pkg_head_size + pkg_len;

					// Example: a header of 10 and 0 needs 18 bytes. With 30 received, one message
					// is queued, index moves to 18 and 12 bytes remain for the next header.
					if (m_recv_size >= req_pkg_len) {

						MakeTcpMessage (m_buffer, index + k_pkg_head_size); //-V:m_buffer:781
						index += req_pkg_len;
						m_recv_size -= req_pkg_len;

					} else {

						//接收缓存不够装一个完整的数据包
						if (req_pkg_len > m_buffer.Length) {
							//分配一个能装下的数据包
							buffer = new byte[pkg_len];

							// Example: text 5000 and data 0 needs 5008 bytes, more than 4000, so a
							// 5000-byte shadow takes the body bytes already received, without the
							// header.
							m_buffer_shadow = buffer;

							m_recv_size -= k_pkg_head_size;
							Buffer.BlockCopy (m_buffer, index + k_pkg_head_size, buffer, 0, m_recv_size);

							//从头开始接受数据包
							index = 0;
						}
						// A partial packet that fits is left in place for later receives to
						// complete.
						break;
					}
				}

				// Moves leftover bytes to the front so the next header starts at offset 0.
				if (index > 0 && m_recv_size > 0) {
					Buffer.BlockCopy (buffer, index, buffer, 0, m_recv_size);
				}
			}

			m_socket.BeginReceive (buffer, this.m_recv_size, buffer.Length - m_recv_size, SocketFlags.None, RecvCB, this);
		}


		static void RecvCB(IAsyncResult ar)
		{
			CSharpTcpStream tcp = (CSharpTcpStream)ar.AsyncState;
			lock (tcp) 
			{
				if (tcp.m_socket == null) //-V:tcp:1002
					return;

				Socket s = tcp.m_socket;
				try {

					// A count of zero means the peer closed the connection.
					int c =  s.EndReceive (ar); //-V:s:1002

					if (c > 0) 
					{
						tcp.DoRecv (c);
					}
					else 
					{
						tcp.Close();
					}
				}
				catch{
					tcp.Close();
				}
			}
		}

		public static void CheckLimitThenThrow(int d)
		{
			if(d>k_pkg_data_max)
				throw new Exception("TCPStream data_max : "+d);
		}

		public static byte[] MakeSendData( string t, out int size ,byte[] affix, int affix_index, ref int affix_size)
		{
			int t_len = t.Length;
			// The limit is checked against the worst-case UTF-8 size, so text can be rejected even
			// when its real encoding would fit.
			int max_len = UTF8enc.GetMaxByteCount (t_len);

			CheckLimitThenThrow (max_len);

			size = 0;

			// Bytes 4 to 7 stay zero without an affix, so the header then declares no data.
			byte[] send_data = new byte[k_pkg_head_size+max_len];

			int	t_size = UTF8enc.GetBytes( t, 0, t_len, send_data, 8);
			send_data[0] = (byte)( t_size);
			send_data[1] = (byte)( t_size >> 8);
			send_data[2] = (byte)( t_size >> 16);
			send_data[3] = (byte)( t_size >> 24);

			size = t_size + k_pkg_head_size;

			if (affix != null) {
				// A negative affix_size means the rest of affix from affix_index, and the resolved
				// value is returned to the caller.
				if (affix_size < 0)
					affix_size = affix.Length - affix_index;
				
				CheckLimitThenThrow (affix_size);

				send_data[4] = (byte)(affix_size);
				send_data[5] = (byte)(affix_size>>8);
				send_data[6] = (byte)(affix_size>>16);
				send_data[7] = (byte)(affix_size>>24);
			}
			return send_data;
		}
			
		void MakeTcpMessage(byte[] buffer, int index)
		{
			TcpMessage msg = new TcpMessage ();

			msg.text = UTF8enc.GetString (buffer, index, m_text_size);

			if (m_data_size > 0) {
				msg.data = new byte[m_data_size];
				Buffer.BlockCopy (buffer, index + m_text_size, msg.data, 0, m_data_size); //-V:buffer:781
			}

			m_text_size = 0;
			m_data_size = 0;

			m_msgqueue.Enqueue (msg);
		}


		public static byte[] MakeBuffer(JSONClass json, int affixSize)
		{
			int send_size = 0;
			byte[] affix = new byte[affixSize];
			byte[] send_data = CSharpTcpStream.MakeSendData(json.ToString(), out send_size, affix, 0, ref affixSize);

			// The affix is all zeros, so the uncopied tail of this zero-filled array stands in for
			// it.
			byte[] data = new byte[send_size + affixSize];
			Array.Copy(send_data, data, send_size);
			return data;
		}
	}
}
