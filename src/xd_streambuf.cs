/*
 * A fixed byte buffer with separate read and write offsets. Data is added at m_write and consumed
 * from m_read, and reset moves the unread bytes to the front to reclaim space. init must be called
 * before any other member.
 */
using System;

public class	xd_streambuf
{
    public int m_size;
    public int m_gobacksize;
    public byte[] m_buf;
    public int m_read;
    public int m_write;
    public xd_streambuf()
    {
    }

    public int getwsize()
    {
        // Free space left after the write offset.
        return m_size - m_write;
    }

    public int getrsize()
    {
        // Bytes written but not yet read.
        return m_write - m_read;
    }

    public void init(int size, int gobacksize=1)
    {
        m_size = size;
        m_gobacksize = gobacksize;
        m_buf = new byte[size];
        m_read = 0;
        m_write = 0;
    }

    public void write(ref byte[] buf, int size)
    {
        Array.Copy(buf, 0, m_buf, m_write, size);
        m_write += size;
    }
    /// <summary>
    /// Advances the write offset without copying, for data placed directly into m_buf.
    /// </summary>
    public void write( int size)
    {
        m_write += size;
    }
    public void read(int size)
    {
        m_read += size;
        // Compacts once the write offset has reached m_gobacksize; with the default of 1, any
        // non-empty buffer compacts on every read. For example, m_read 4 and m_write 7 move 3
        // bytes to the front, leaving m_read 0 and m_write 3.
        if (m_write >= m_gobacksize) {
            reset();
        }
    }
    public void read(ref byte[] buf, int size)
    {
        Array.Copy(m_buf, m_read, buf, 0, size);
        read(size);
    }

    public void reset()
    {
        // Nothing has been consumed, so there is nothing to reclaim.
        if (m_read == 0) return;
        int size = m_write - m_read;
        if (size > 0) {
            Array.Copy(m_buf, m_read, m_buf, 0, size);
        }
        m_read = 0;
        m_write = size;
    }
}
