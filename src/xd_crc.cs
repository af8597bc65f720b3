/// <summary>
/// The check byte of a frame body (head_t.crc3).
/// </summary>
public class xd_crc
{
	/// <summary>
	/// CRC-8 (polynomial 0x07, start 0) over len bytes of data from offset.
	/// </summary>
	public static byte crc8(ref byte[] data, int offset, int len)
	{
		byte crc = 0;
		for (int i = offset; i < offset + len; ++i)
		{
			crc ^= data[i];
			for (int b = 0; b < 8; ++b)
			{
				crc = (byte)((crc & 0x80) != 0 ? (crc << 1) ^ 0x07 : crc << 1);
			}
		}
		return crc;
	}
}
