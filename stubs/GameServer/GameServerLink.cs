// Stand-in for the game's servers: the server end of one TCP link, in the framing of the game's
// xd_tcp (waitcfg_t first, then hb_t heartbeats and head_t frames, bodies coded with xd_csm, checked
// with xd_crc and zipped with xd_zlib past 256 bytes).
using System;
using System.Net.Sockets;
using System.Security.Cryptography;

/// <summary>
/// One client connection. The server sends waitcfg_t first; its rand8 is the starting key of both
/// directions, and each side's key moves on with every body coded (as xd_csm.encode2/decode2 do).
/// The coding is done with xd_csm's array primitives, in the steps of encode2/decode2, because
/// those two keep their work in shared static buffers that a client in the same process also uses.
/// </summary>
public class GameServerLink
{
	public const int k_sendbuflen = 0x20000;	//!< the client's receive buffer: a whole frame must fit
	public const int k_recvbuflen = 0x10000;
	public const int k_keepaliveidle = 60000;	//!< ms without anything received before the client drops the link
	public const int k_keepaliveinterval = 10000;	//!< ms between the client's heartbeats

	Socket m_sock;
	byte[] m_sendkey = new byte[32];
	byte[] m_recvkey = new byte[32];
	byte[] m_plain = new byte[0x100000];	//!< room for an unzipped body
	object m_sendlock = new object();

	public GameServerLink(Socket sock)
	{
		m_sock = sock;
		m_sock.NoDelay = true;
	}

	/// <summary>
	/// Sends the link's settings (waitcfg_t), raw, and takes their key for both directions.
	/// </summary>
	public void SendCfg()
	{
		waitcfg_t cfg = new waitcfg_t();
		cfg.sendbuflen1 = k_sendbuflen;
		cfg.recvbuflen2 = k_recvbuflen;
		cfg.tcpsendbuflen3 = 65536;
		cfg.tcprecvbuflen4 = 65536;
		cfg.keepaliveidle5 = k_keepaliveidle;
		cfg.keepaliveinterval6 = k_keepaliveinterval;
		cfg.rand8 = RandomNumberGenerator.GetBytes(waitcfg_t.nLen7);
		Array.Copy(cfg.rand8, 0, m_sendkey, 0, 32);
		Array.Copy(cfg.rand8, 0, m_recvkey, 0, 32);
		byte[] buf = xd_pack.StructToByte(cfg);
		lock (m_sendlock)
		{
			m_sock.Send(buf);
		}
	}

	/// <summary>
	/// The next message body from the client; heartbeats on the way are answered. null once the
	/// link is closed or broken.
	/// </summary>
	public byte[] Recv()
	{
		while (true)
		{
			byte[] first = ReadExactly(1);
			if (first == null)
			{
				return null;
			}
			if (first[0] == (byte)headcmd.hb)
			{
				byte[] hbbuf = ReadRest(first, xd_gameware.getsize<hb_t>());
				if (hbbuf == null)
				{
					return null;
				}
				hb_t hb = xd_pack.ByteToStruct<hb_t>(hbbuf, 0);
				if (hb.count4 < 2)
				{
					hb_t answer = new hb_t();
					answer.head1 = (byte)headcmd.hb;
					answer.sendtime2 = (uint)Environment.TickCount;
					answer.peersendtime3 = hb.sendtime2;
					answer.count4 = (byte)(hb.count4 + 1);
					SendRaw(xd_pack.StructToByte(answer));
				}
				continue;
			}
			if (first[0] != (byte)headcmd.data && first[0] != (byte)headcmd.data_compress)
			{
				return null;
			}
			byte[] headbuf = ReadRest(first, xd_gameware.getsize<head_t>());
			if (headbuf == null)
			{
				return null;
			}
			head_t head = xd_pack.ByteToStruct<head_t>(headbuf, 0);
			byte[] body = ReadExactly(head.size2);
			if (body == null || body.Length == 0)
			{
				return null;
			}
			Decode(body, m_recvkey);
			if (head.crc3 != xd_crc.crc8(ref body, 0, body.Length))
			{
				return null;
			}
			if (head.head1 == (byte)headcmd.data_compress)
			{
				int n = xd_zlib.uncompress(ref body, body.Length, ref m_plain, m_plain.Length);
				if (n < 0)
				{
					return null;
				}
				body = new byte[n];
				Array.Copy(m_plain, body, n);
			}
			return body;
		}
	}

	/// <summary>
	/// Sends one message body in a head_t frame, zipped when it is 256 bytes or more (as xd_tcp.pack).
	/// </summary>
	public void Send(byte[] data)
	{
		head_t head = new head_t();
		head.head1 = (byte)headcmd.data;
		if (data.Length >= 256)
		{
			byte[] zipped = new byte[data.Length + data.Length / 100 + 64];
			int n = xd_zlib.compress(ref data, data.Length, ref zipped, zipped.Length, -1);
			if (n > 0)
			{
				data = new byte[n];
				Array.Copy(zipped, data, n);
				head.head1 = (byte)headcmd.data_compress;
			}
		}
		head.size2 = (ushort)data.Length;
		head.crc3 = xd_crc.crc8(ref data, 0, data.Length);
		byte[] bhead = xd_pack.StructToByte(head);
		byte[] frame = new byte[bhead.Length + data.Length];
		lock (m_sendlock)
		{
			byte[] body = (byte[])data.Clone();
			Encode(body, m_sendkey);
			Array.Copy(bhead, 0, frame, 0, bhead.Length);
			Array.Copy(body, 0, frame, bhead.Length, body.Length);
			SendRaw(frame);
		}
	}

	public void Close()
	{
		try
		{
			m_sock.Shutdown(SocketShutdown.Both);
		}
		catch (Exception)
		{
		}
		m_sock.Close();
	}

	//---------------------------------------------------
	void SendRaw(byte[] buf)
	{
		lock (m_sendlock)
		{
			try
			{
				m_sock.Send(buf);
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	byte[] ReadRest(byte[] first, int size)
	{
		byte[] rest = ReadExactly(size - first.Length);
		if (rest == null)
		{
			return null;
		}
		byte[] buf = new byte[size];
		Array.Copy(first, buf, first.Length);
		Array.Copy(rest, 0, buf, first.Length, rest.Length);
		return buf;
	}

	byte[] ReadExactly(int size)
	{
		byte[] buf = new byte[size];
		int got = 0;
		try
		{
			while (got < size)
			{
				int n = m_sock.Receive(buf, got, size - got, SocketFlags.None);
				if (n <= 0)
				{
					return null;
				}
				got += n;
			}
		}
		catch (SocketException)
		{
			return null;
		}
		catch (ObjectDisposedException)
		{
			return null;
		}
		return buf;
	}

	//! xd_csm.encode2, step by step: the body twice under the key, then the key under the coded body.
	static void Encode(byte[] dat, byte[] key)
	{
		byte[] dat4 = xd_csm.bit8_to_bit4array(dat);
		byte[] key4 = xd_csm.bit8_to_bit4array(key);
		xd_csm._4bit_encode(dat4, key4);
		xd_csm._4bit_encode(dat4, key4);
		xd_csm._4bit_encode(key4, dat4);
		xd_csm.bit4_to_bit8array(dat4, dat);
		xd_csm.bit4_to_bit8array(key4, key);
	}

	//! xd_csm.decode2, step by step: the key moves on under the coded body, the body is undone twice.
	static void Decode(byte[] dat, byte[] key)
	{
		byte[] dat4 = xd_csm.bit8_to_bit4array(dat);
		byte[] key4 = xd_csm.bit8_to_bit4array(key);
		byte[] nkey4 = xd_csm.bit8_to_bit4array(key);
		xd_csm._4bit_encode(nkey4, dat4);
		xd_csm.bit4_to_bit8array(nkey4, key);
		xd_csm._4bit_decode(dat4, key4);
		xd_csm._4bit_decode(dat4, key4);
		xd_csm.bit4_to_bit8array(dat4, dat);
	}
}
