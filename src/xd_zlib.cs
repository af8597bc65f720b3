/*
 * Wraps the ComponentAce zlib port in one-shot helpers. compress and uncompress deflate or inflate
 * a whole buffer in a single call, and getplainsize inflates through a scratch buffer only to
 * count the output. ZlibByteArray pools byte arrays by size class: ResetArray takes a buffer at
 * least as large as asked, and Clear zeroes the used part and returns it to its class. The pools
 * and scratch buffers are static and shared by all callers.
 */
using System;
using ComponentAce.Compression.Libs.zlib;
using System.Collections.Generic;

public class xd_zlib
{
    static byte[] arrayPlainBytes = new byte[128];
    static byte[] arrayEmptyBytes = new byte[0];

    public class ZlibByteArray
    {
        const int BufferMiniSize = 8;

        private class BufferInfo
        {
            public int bufferSize;
            public List<byte[]> buffers;
            public BufferInfo(int bufferSize_, int capacity_)
            {
                bufferSize = bufferSize_;
                buffers = new List<byte[]>(capacity_);
            }
            /// <summary>
            /// Pops the most recently returned buffer, or allocates when the list is empty; the
            /// list capacity only sizes initial storage and does not limit how many are kept.
            /// </summary>
            public byte[] Get()
            {
                var n = buffers.Count;
                if (n == 0)
                    return new byte[bufferSize];
                var rst = buffers[--n];
                buffers.RemoveAt(n);
                return rst;
            }

            public void Put(byte[] p)
            {
                buffers.Add(p);
            }
        }

        private static BufferInfo[] bufferInfos = new BufferInfo[] {
            new BufferInfo(16, 20),    new BufferInfo(32, 10),    new BufferInfo(64, 10),    new BufferInfo(128, 20),
            new BufferInfo(256, 10),   new BufferInfo(512, 5), new BufferInfo(1024, 5), };

        /// <summary>
        /// Takes the first class that fits, which is the smallest: 100 bytes gets a 128-byte
        /// buffer. Above 1024 a new exact-size array is made.
        /// </summary>
        private static byte[] GetBuffer(int size)
        {
            for (int i = 0, maxi = bufferInfos.Length; i < maxi; ++i)
            {
                var info = bufferInfos[i];
                if (size <= info.bufferSize)
                    return info.Get();
            }
            return new byte[size];
        }

        /// <summary>
        /// Zeroes only the first count bytes, the part marked in use, and pools the array only if
        /// its length matches a class exactly, so larger arrays are left to the garbage collector.
        /// </summary>
        private static void PutBuffer(byte[] p, int count)
        {
            if (p == null)
                return;
            for (int i = 0; i < count; ++i)
                p[i] = 0;
            var newBufferSize = p.Length;
            for (int i = 0, maxi = bufferInfos.Length; i < maxi; ++i)
            {
                var info = bufferInfos[i];
                if (newBufferSize == info.bufferSize)
                {
                    info.Put(p);
                    break;
                }
            }
        }

        public byte[] buffer;
        public int size;
        /// <summary>
        /// The old buffer is released first. buffer may be longer than count, so size, not
        /// buffer.Length, is the valid length.
        /// </summary>
        public void ResetArray(int count = 0)
        {
            Clear();
            if (count <= 0)
                return;
            buffer = GetBuffer(count);
            size = count;
        }

        public void Clear()
        {
            // The fields are reset before PutBuffer so this object no longer refers to a pooled
            // array.
            var o_buffer = buffer;
            if (o_buffer != null)
            {
                var dataSize = size;
                buffer = null;
                size = 0;
                PutBuffer(o_buffer, dataSize);
            }
        }
        public int Count { get { return size; } }
    }
    public static ZlibByteArray arraybuf = new ZlibByteArray();

	// 压缩
	// 返回压缩并写入的字节数；小于0表示错误
    public static int compress(ref byte[] src, int ssize, ref byte[] dst, int dsize, int level = -1)
    {
        // A level of -1 selects zlib's default compression. With Z_FINISH in one call, dst must
        // fit the whole output; otherwise deflate stops short of Z_STREAM_END and that status is
        // returned instead of a length.
        int err = 0;
        ZStream c_stream = new ZStream();
        c_stream.deflateInit(level);
        c_stream.next_in = src;
        c_stream.next_in_index = 0;
        c_stream.avail_in = ssize;
        c_stream.next_out = dst;
        c_stream.next_out_index = 0;
        c_stream.avail_out = dsize;

        err = c_stream.deflate(zlibConst.Z_FINISH);
        if (err != zlibConst.Z_STREAM_END)
        {
            c_stream.deflateEnd();
            return err;
        }

        err = (int)c_stream.total_out;
        c_stream.deflateEnd();

        return err;
    }

    // 解压缩
    // 返回解压并写入的字节数；小于0表示错误
    public static int uncompress(ref byte[] src, int ssize, ref byte[] dst, int dsize)
    {
        int err = 0;
        ZStream c_stream = new ZStream();
        c_stream.inflateInit();
        c_stream.next_in = src;
        c_stream.next_in_index = 0;
        c_stream.avail_in = ssize;
        c_stream.next_out = dst;
        c_stream.next_out_index = 0;
        c_stream.avail_out = dsize;

        // Same single-call rule: dsize must cover the whole inflated size, which getplainsize can
        // report.
        err = c_stream.inflate(zlibConst.Z_FINISH);
        if (err != zlibConst.Z_STREAM_END)
        {
            c_stream.inflateEnd();
            return err;
        }
        
        err = (int)c_stream.total_out;
        c_stream.inflateEnd();

        return err;
    }

    // 获取源解压后实际大小
    // 返回解压后实际大小；小于0表示解压错误
    public static int getplainsize(ref byte[] src, int ssize, int tsize = 128)
    {
        // Output goes to a throwaway buffer of tsize bytes, or to the shared 128-byte one when
        // tsize is 128 or less; it is refilled every round, so only total_out matters.
        byte[] dst = arrayEmptyBytes;
        if (tsize > 128)
            dst = new byte[tsize];
        else
            dst = arrayPlainBytes;
        Array.Clear(dst, 0, dst.Length);

        int err = 0;
        ZStream c_stream = new ZStream();
        c_stream.inflateInit();
        c_stream.next_in = src;
        c_stream.next_in_index = 0;
        c_stream.avail_in = ssize;

        
        while (true)
        {
            c_stream.next_out = dst;
            c_stream.next_out_index = 0;
            c_stream.avail_out = dst.Length;
            // Rounds continue while inflate reports Z_OK; any other status, such as from truncated
            // input, ends with -1.
            err = c_stream.inflate(zlibConst.Z_NO_FLUSH);
            if (err == zlibConst.Z_STREAM_END)
                break;
            else if (err != zlibConst.Z_OK)
            {
                c_stream.inflateEnd();
                return -1;
            }
        }

        err = (int)c_stream.total_out;
        c_stream.inflateEnd();

        return err;
    }
}
