/*
 * Computes an HMAC over a message with xd_md5 as the hash: the constructor keeps a private copy of
 * the key, then digest or hmac_md5 pads that key to 64 bytes, hashes inner-pad plus message, and
 * hashes outer-pad plus that result.
 */
using System;

public class xd_challengeresponse_md5
{
    private byte [] source;
    public xd_challengeresponse_md5(ref byte []data)
    {
        source = new byte[data.Length];
        data.CopyTo(source, 0);

    }

    public byte [] digest(ref byte []data)
    {
        return hmac_md5(data);
    }
	public byte[] hmac_md5(byte[] b_tmp1) 
	{
		byte[] b_tmp2 = new byte[512];
		byte[] k_ipad = new byte[64];
		byte[] k_opad = new byte[64];
        xd_md5 md5 = new xd_md5();

		for(int i=0; i< 64; i++)
		{
			k_ipad[i] = 0x36;
			k_opad[i] = 0x5c;
		}
		
		try 
		{
			// A key longer than 64 bytes is replaced by its hash, and the field keeps that
			// replacement for later calls.
			if(source.Length > 64)
			{   
				md5 = new xd_md5();
				source = md5.digest(ref source);
			}
			
			for(int i=0; i<source.Length; i++)
			{
				k_ipad[i] = (byte)(source[i] ^ 0x36);
				k_opad[i] = (byte)(source[i] ^ 0x5c);
			}
			
			byte[] tmp1 = adding(k_ipad, b_tmp1);
            md5 = new xd_md5();
            b_tmp2 = md5.digest(ref tmp1);

			tmp1 = adding(k_opad, b_tmp2);
            md5 = new xd_md5();
            b_tmp2 = md5.digest(ref tmp1);

            return b_tmp2;
        } 
        catch(Exception e)
        {
            throw e;
        }
	}
	
	public byte [] adding(byte[] a, byte[] b) 
	{
		byte[] r = new byte[a.Length+b.Length];
		
		a.CopyTo(r, 0);
		b.CopyTo(r, a.Length);
		
		return r;
	}
}
