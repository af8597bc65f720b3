using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 digests: of a password and in the login's challenge-response (xd_challengeresponse_md5),
/// and of patch files as lowercase hex (patcher).
/// </summary>
public class xd_md5
{
	/// <summary>
	/// The 16-byte MD5 digest of data.
	/// </summary>
	public byte[] digest(ref byte[] data)
	{
		return MD5.HashData(data);
	}

	/// <summary>
	/// The MD5 digest of data as 32 lowercase hex digits.
	/// </summary>
	public string digest_str(byte[] data)
	{
		byte[] d = MD5.HashData(data);
		StringBuilder sb = new StringBuilder(32);
		foreach (byte b in d)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}
}
