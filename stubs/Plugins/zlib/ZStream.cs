// Stand-in for ComponentAce zlib (zlib.net, ComponentAce.Compression.Libs.zlib): ZStream, zlib-format deflate and
// inflate over caller buffers; the compression itself is .NET's System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
	/// <summary>
	/// One zlib stream, driven as in zlib: the caller sets next_in/next_in_index/avail_in and
	/// next_out/next_out_index/avail_out, calls deflate or inflate, and finds both moved on by what was
	/// read and written. total_out counts all bytes written since the Init.
	/// </summary>
	public sealed class ZStream
	{
		public byte[] next_in;
		public int next_in_index;
		public int avail_in;

		public byte[] next_out;
		public int next_out_index;
		public int avail_out;
		public long total_out;

		//! deflate: the compressor writes into pending; bytes from pendingRead on are not handed out yet
		private ZLibStream deflater;
		private MemoryStream pending;
		private int pendingRead;
		private bool deflateFinished;
		private int deflateLevel;
		private bool deflateWrote;

		//! inflate: the decompressor reads the caller's input through InputFeed
		private ZLibStream inflater;
		private InputFeed feed;
		private byte[] peek = new byte[1];
		private bool peeked;
		private bool inflateFinished;

		/// <summary>
		/// Starts a zlib-format compression; level is zlib's -1 (default) or 0..9.
		/// </summary>
		public int deflateInit(int level)
		{
			pending = new MemoryStream();
			pendingRead = 0;
			deflateFinished = false;
			deflateLevel = level;
			deflateWrote = false;
			deflater = new ZLibStream(pending, new ZLibCompressionOptions { CompressionLevel = level }, true);
			total_out = 0;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// Takes all of avail_in, and hands out as much compressed output as avail_out has room for.
		/// Z_FINISH ends the stream: Z_STREAM_END once all of it is handed out, Z_OK while more is left.
		/// </summary>
		public int deflate(int flush)
		{
			if (avail_in > 0 && !deflateFinished)
			{
				deflater.Write(next_in, next_in_index, avail_in);
				deflateWrote = true;
				next_in_index += avail_in;
				avail_in = 0;
			}
			if (flush == zlibConst.Z_FINISH && !deflateFinished)
			{
				deflater.Dispose();
				deflateFinished = true;
				//! ZLibStream writes nothing at all for no input; zlib writes the stream of no data
				if (!deflateWrote)
					pending.Write(EmptyStream(deflateLevel));
			}
			else if (flush != zlibConst.Z_NO_FLUSH && !deflateFinished)
			{
				deflater.Flush();
			}

			int left = (int)pending.Length - pendingRead;
			int n = Math.Min(left, avail_out);
			if (n > 0)
			{
				Buffer.BlockCopy(pending.GetBuffer(), pendingRead, next_out, next_out_index, n);
				pendingRead += n;
				next_out_index += n;
				avail_out -= n;
				total_out += n;
			}

			if (deflateFinished && pendingRead == pending.Length)
				return zlibConst.Z_STREAM_END;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// What zlib writes for no data: the header for the level, an empty last block, Adler-32 of nothing.
		/// </summary>
		private static byte[] EmptyStream(int level)
		{
			if (level < 0)
				level = 6;
			byte flg = level < 2 ? (byte)0x01 : level < 6 ? (byte)0x5E : level == 6 ? (byte)0x9C : (byte)0xDA;
			return new byte[] { 0x78, flg, 0x03, 0x00, 0x00, 0x00, 0x00, 0x01 };
		}

		public int deflateEnd()
		{
			if (deflater != null && !deflateFinished)
				deflater.Dispose();
			deflater = null;
			pending = null;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// Starts a zlib-format decompression.
		/// </summary>
		public int inflateInit()
		{
			feed = new InputFeed(this);
			inflater = new ZLibStream(feed, CompressionMode.Decompress);
			peeked = false;
			inflateFinished = false;
			total_out = 0;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// Decompresses from next_in into next_out as far as the input and the room allow.
		/// Returns Z_STREAM_END once the stream's end is reached, Z_OK when it made progress and needs
		/// more input or room, Z_BUF_ERROR when no progress was possible or when Z_FINISH was asked
		/// and the end not reached, Z_DATA_ERROR on input that is not zlib data.
		/// </summary>
		public int inflate(int flush)
		{
			if (inflateFinished)
				return zlibConst.Z_STREAM_END;

			long outBefore = total_out;
			int inBefore = avail_in;
			bool ended = false;
			try
			{
				if (peeked && avail_out > 0)
				{
					next_out[next_out_index++] = peek[0];
					avail_out--;
					total_out++;
					peeked = false;
				}
				while (avail_out > 0)
				{
					feed.starved = false;
					int n = inflater.Read(next_out, next_out_index, avail_out);
					if (n == 0)
					{
						ended = !feed.starved;
						break;
					}
					next_out_index += n;
					avail_out -= n;
					total_out += n;
				}
				//! out of room: one byte more tells whether the stream has ended
				if (avail_out == 0 && !peeked)
				{
					feed.starved = false;
					if (inflater.Read(peek, 0, 1) == 1)
						peeked = true;
					else
						ended = !feed.starved;
				}
			}
			catch (InvalidDataException)
			{
				return zlibConst.Z_DATA_ERROR;
			}

			if (ended)
			{
				inflateFinished = true;
				return zlibConst.Z_STREAM_END;
			}
			if (flush == zlibConst.Z_FINISH)
				return zlibConst.Z_BUF_ERROR;
			if (total_out == outBefore && avail_in == inBefore)
				return zlibConst.Z_BUF_ERROR;
			return zlibConst.Z_OK;
		}

		public int inflateEnd()
		{
			if (inflater != null)
				inflater.Dispose();
			inflater = null;
			feed = null;
			return zlibConst.Z_OK;
		}

		/// <summary>
		/// The decompressor's input: reads the owner's next_in from next_in_index, moving next_in_index
		/// and avail_in on; with nothing left it answers 0 and notes that it ran dry.
		/// </summary>
		private sealed class InputFeed : Stream
		{
			private readonly ZStream z;
			public bool starved;

			public InputFeed(ZStream z)
			{
				this.z = z;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int n = Math.Min(count, z.avail_in);
				if (n <= 0)
				{
					starved = true;
					return 0;
				}
				Buffer.BlockCopy(z.next_in, z.next_in_index, buffer, offset, n);
				z.next_in_index += n;
				z.avail_in -= n;
				return n;
			}

			public override bool CanRead { get { return true; } }
			public override bool CanSeek { get { return false; } }
			public override bool CanWrite { get { return false; } }
			public override long Length { get { throw new NotSupportedException(); } }
			public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
			public override void Flush() { }
			public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
			public override void SetLength(long value) { throw new NotSupportedException(); }
			public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
		}
	}
}
