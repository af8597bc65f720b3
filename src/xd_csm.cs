using System;
using ComponentAce.Compression.Libs.zlib;

public class xd_csm
{
#region 智能加密算法
	
    // 加密解密用的映射表
    static Byte[] m_e = new Byte[]{63,131,182,32,183,192,17,202,205,232,233,187,94,8,51,115,127,15,30,72,136,200,114,203,234,195,0,67,14,71,125,48,211,196,38,54,235,20,177,236,66,107,239,176,101,84,229,40,240,4,145,154,82,174,133,87,98,241,2,52,83,206,220,222,166,191,244,245,246,172,247,249,121,62,100,31,96,250,19,7,36,18,86,22,73,132,65,201,129,214,209,130,221,238,13,204,3,42,146,123,198,74,91,138,162,213,237,128,230,243,75,248,85,92,108,140,56,210,251,252,103,37,231,253,254,135,242,53,227,255,43,39,97,113,21,156,165,173,185,186,12,41,11,171,80,139,142,1,25,29,35,70,78,24,106,116,58,47,60,118,119,120,143,144,149,155,161,167,169,27,180,99,181,44,109,168,160,179,184,190,141,28,46,207,10,45,159,50,76,23,178,208,9,216,217,199,219,16,33,59,57,5,89,95,122,77,134,147,150,110,151,153,158,88,61,104,157,188,194,64,90,117,197,102,79,124,163,137,175,6,189,148,81,105,212,218,223,26,193,215,224,225,93,152,49,170,68,112,126,55,69,111,164,226,228,34};

    static Byte[] m_d = new Byte[]{26,147,58,96,49,201,229,79,13,192,184,142,140,94,28,17,197,6,81,78,37,134,83,189,153,148,237,169,181,149,18,75,3,198,255,150,80,121,34,131,47,141,97,130,173,185,182,157,31,244,187,14,59,127,35,249,116,200,156,199,158,214,73,0,219,86,40,27,246,250,151,29,19,84,101,110,188,205,152,224,144,232,52,60,45,112,82,55,213,202,220,102,113,242,12,203,76,132,56,171,74,44,223,120,215,233,154,41,114,174,209,251,247,133,22,15,155,221,159,160,161,72,204,99,225,30,248,16,107,88,91,1,85,54,206,125,20,227,103,145,115,180,146,162,163,50,98,207,231,164,208,210,243,211,51,165,135,216,212,186,176,166,104,226,252,136,64,167,175,168,245,143,69,137,53,228,43,38,190,177,170,172,2,4,178,138,139,11,217,230,179,65,5,238,218,25,33,222,100,195,21,87,7,23,95,8,61,183,191,90,117,32,234,105,89,239,193,194,235,196,62,92,63,236,240,241,253,128,254,46,108,122,9,10,24,36,39,106,93,42,48,57,126,109,66,67,68,70,111,71,77,118,119,123,124,129};

    static Byte[] g_e = new Byte[]{63, 131, 182, 32, 183, 192, 17, 202, 205, 232, 233, 187, 94, 8, 51, 115, 127, 15, 30, 72, 136, 200, 114, 203, 234, 195, 0, 67, 14, 71, 125, 48, 211, 196, 38, 54, 235, 20, 177, 236, 66, 107, 239, 176, 101, 84, 229, 40, 240, 4, 145, 154, 82, 174, 133, 87, 98, 241, 2, 52, 83, 206, 220, 222, 166, 191, 244, 245, 246, 172, 247, 249, 121, 62, 100, 31, 96, 250, 19, 7, 36, 18, 86, 22, 73, 132, 65, 201, 129, 214, 209, 130, 221, 238, 13, 204, 3, 42, 146, 123, 198, 74, 91, 138, 162, 213, 237, 128, 230, 243, 75, 248, 85, 92, 108, 140, 56, 210, 251, 252, 103, 37, 231, 253, 254, 135, 242, 53, 227, 255, 43, 39, 97, 113, 21, 156, 165, 173, 185, 186, 12, 41, 11, 171, 80, 139, 142, 1, 25, 29, 35, 70, 78, 24, 106, 116, 58, 47, 60, 118, 119, 120, 143, 144, 149, 155, 161, 167, 169, 27, 180, 99, 181, 44, 109, 168, 160, 179, 184, 190, 141, 28, 46, 207, 10, 45, 159, 50, 76, 23, 178, 208, 9, 216, 217, 199, 219, 16, 33, 59, 57, 5, 89, 95, 122, 77, 134, 147, 150, 110, 151, 153, 158, 88, 61, 104, 157, 188, 194, 64, 90, 117, 197, 102, 79, 124, 163, 137, 175, 6, 189, 148, 81, 105, 212, 218, 223, 26, 193, 215, 224, 225, 93, 152, 49, 170, 68, 112, 126, 55, 69, 111, 164, 226, 228, 34};

    static Byte[] g_d = new Byte[]{26, 147, 58, 96, 49, 201, 229, 79, 13, 192, 184, 142, 140, 94, 28, 17, 197, 6, 81, 78, 37, 134, 83, 189, 153, 148, 237, 169, 181, 149, 18, 75, 3, 198, 255, 150, 80, 121, 34, 131, 47, 141, 97, 130, 173, 185, 182, 157, 31, 244, 187, 14, 59, 127, 35, 249, 116, 200, 156, 199, 158, 214, 73, 0, 219, 86, 40, 27, 246, 250, 151, 29, 19, 84, 101, 110, 188, 205, 152, 224, 144, 232, 52, 60, 45, 112, 82, 55, 213, 202, 220, 102, 113, 242, 12, 203, 76, 132, 56, 171, 74, 44, 223, 120, 215, 233, 154, 41, 114, 174, 209, 251, 247, 133, 22, 15, 155, 221, 159, 160, 161, 72, 204, 99, 225, 30, 248, 16, 107, 88, 91, 1, 85, 54, 206, 125, 20, 227, 103, 145, 115, 180, 146, 162, 163, 50, 98, 207, 231, 164, 208, 210, 243, 211, 51, 165, 135, 216, 212, 186, 176, 166, 104, 226, 252, 136, 64, 167, 175, 168, 245, 143, 69, 137, 53, 228, 43, 38, 190, 177, 170, 172, 2, 4, 178, 138, 139, 11, 217, 230, 179, 65, 5, 238, 218, 25, 33, 222, 100, 195, 21, 87, 7, 23, 95, 8, 61, 183, 191, 90, 117, 32, 234, 105, 89, 239, 193, 194, 235, 196, 62, 92, 63, 236, 240, 241, 253, 128, 254, 46, 108, 122, 9, 10, 24, 36, 39, 106, 93, 42, 48, 57, 126, 109, 66, 67, 68, 70, 111, 71, 77, 118, 119, 123, 124, 129};

    static byte[] promo_pass = new byte[]{ 1, 2, 3, 4 };

    public static byte[] passForGiftCode = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };

    private void setMapping(byte[] _e, byte[] _d)
    {
        m_e = _e;
        m_d = _d;
    }

    public static void resetMapping()
    {
        Array.Copy(g_e, 0, m_e, 0, m_e.Length);
        Array.Copy(g_d, 0, m_d, 0, m_d.Length);
    }

    public void dumpArray(Byte[] a)
    {
        for (int i = 1; i < a.Length; ++i)
        {
        }
    }

    public static void bit8to4(Byte n, Byte[] rst)
    {
        rst[0] = (Byte)(n >> 4);
        rst[1] = (Byte)(n & 0xf);
    }

    public static Byte bit4to8(Byte n1, Byte n2)
    {
        return (Byte)((n1<<4) + n2);
    }

    public static Byte[] bit8_to_bit4array(Byte[] dat)
    {
        Byte[] rst = new Byte[dat.Length * 2];
        Byte[] tmp = new Byte[2];
        for (int k = 0; k < dat.Length; ++k)
        {
            bit8to4(dat[k], tmp);
            rst[k * 2] = tmp[0];
            rst[k * 2 + 1] = tmp[1];
        }
        return rst;
    }

    public static void bit4_to_bit8array(Byte[] dat, Byte[] rst)
    {
        for (int k = 0; k < dat.Length; k += 2)
        {
            rst[k / 2] = bit4to8(dat[k], dat[k + 1]);
        }
    }

    public static Byte[] bit4_to_bit8array(Byte[] dat)
    {
        Byte[] rst = new Byte[dat.Length / 2];
        bit4_to_bit8array(dat, rst);
        return rst;
    }

    public struct RawByteArray
    {
        public unsafe byte* buffer;
        public int size;
        public int capacity;

        public unsafe void Clear()
        {
            var p = buffer;
            if (p == null)
                return;
            buffer = null;
            capacity = 0;
            size = 0;
            M3SLG.NativeMemory.Free(p);
        }

        public unsafe void ResetAlloc(int count, int valueSize)
        {
            if (count <= 0)
            {
                size = 0;
                return;
            }

            if (capacity < count)
            {
                // 随机大小的数组，很难以复用buffer
                Clear();
                capacity = count;
                buffer = M3SLG.NativeMemory.Alloc(count * valueSize, M3SLG.NativeMemoryType.RawArray);
            }

            size = count;
        }
    }

    public class CipherArray
    {
        protected RawByteArray info;

        static int valueSize = sizeof(byte);
        public int Count { get { return info.size; } }
        public void Clear()
        {
            info.Clear();
        }

        ~CipherArray()
        {
            info.Clear();
        }

        public void ResetArray(int count)
        {
            info.ResetAlloc(count, valueSize);
        }

        public unsafe byte this[int index]
        {
            get
            {
                if (index < info.size)
                    return info.buffer[index];
                return default(byte);
            }
            set
            {
                if (index >= info.size)
                    return;
                info.buffer[index] = value;
            }
        }
    }

    static byte[] arrayTwoBytes = new byte[2];

    static CipherArray _dat4 = new CipherArray();
    static CipherArray _key4 = new CipherArray();
    static CipherArray _nkey4 = new CipherArray();

    

    public static void nm_bit8_to_bit4array(CipherArray bit4, Byte[] data)
    {
        var count = data.Length;
        bit4.ResetArray(count * 2);
        Array.Clear(arrayTwoBytes, 0, 2);
        for (int k = 0; k < count; ++k)
        {
            bit8to4(data[k], arrayTwoBytes);
            bit4[k * 2] = arrayTwoBytes[0];
            bit4[k * 2 + 1] = arrayTwoBytes[1];
        }
    }

    public static void nm_bit4_to_bit8array(CipherArray bit4, Byte[] bit8)
    {
        for (int k = 0, maxK = bit4.Count; k < maxK; k += 2)
            bit8[k / 2] = bit4to8(bit4[k], bit4[k + 1]);
    }

    public static void nm_4bit_encode(CipherArray bit4, CipherArray key)
    {
        Array.Clear(arrayTwoBytes, 0, 2);

        var dat = bit4.Count;
        var k_mod = key.Count;
        int k = 0;
        for (int i = 0; i < dat - 1; ++i)
        {
            bit8to4((byte)m_e[bit4to8((byte)(bit4[i] ^ key[k]), (byte)(bit4[i + 1] ^ key[k + 1]))], arrayTwoBytes);
            bit4[i] = arrayTwoBytes[0];
            bit4[i + 1] = arrayTwoBytes[1];

            k += 2;
            if (k >= k_mod)
                k = 0;
        }
        bit8to4((byte)m_e[bit4to8((byte)(bit4[dat - 1] ^ key[k]), (byte)(bit4[0] ^ key[k + 1]))], arrayTwoBytes);
        bit4[dat - 1] = arrayTwoBytes[0];
        bit4[0] = arrayTwoBytes[1];
    }

    // 4bit循环左移解密
    public static void nm_4bit_decode(CipherArray bit4, CipherArray key)
    {
        Array.Clear(arrayTwoBytes, 0, 2);

        var rst = arrayTwoBytes;

        var dat = bit4.Count;
        var k_mod = key.Count;

        int k = (dat * 2 - 2) % k_mod;
        bit8to4(m_d[bit4to8(bit4[dat - 1], bit4[0])], rst);
        bit4[dat - 1] = (Byte)(rst[0] ^ key[k]);
        bit4[0] = (Byte)(rst[1] ^ key[k + 1]);
        for (int i = dat - 2; i >= 0; --i)
        {
            k -= 2;
            if (k < 0)
                k = k_mod - 2;
            bit8to4(m_d[bit4to8(bit4[i], bit4[i + 1])], rst);
            bit4[i] = (Byte)(rst[0] ^ key[k]);
            bit4[i + 1] = (Byte)(rst[1] ^ key[k + 1]);
        }
    }

    public static void encode2(Byte[] dat, Byte[] key)
    {
        // The work arrays are shared: a send (the game's thread) and a receive (a socket's
        // thread) take them in turn.
        lock (_dat4)
        {
        nm_bit8_to_bit4array(_dat4, dat);
        nm_bit8_to_bit4array(_key4, key);
        nm_4bit_encode(_dat4, _key4);
        nm_4bit_encode(_dat4, _key4);
        nm_4bit_encode(_key4, _dat4);
        nm_bit4_to_bit8array(_dat4, dat);
        nm_bit4_to_bit8array(_key4, key);
        _dat4.Clear();
        _key4.Clear();
        }
    }

    public static void decode2(Byte[] dat, Byte[] key)
    {
        lock (_dat4)
        {
        nm_bit8_to_bit4array(_dat4, dat);
        nm_bit8_to_bit4array(_key4, key);
        nm_bit8_to_bit4array(_nkey4, key);
        nm_4bit_encode(_nkey4, _dat4);// 即修改了key，又保持key不变
        nm_bit4_to_bit8array(_nkey4, key);
        nm_4bit_decode(_dat4, _key4);
        nm_4bit_decode(_dat4, _key4);
        nm_bit4_to_bit8array(_dat4, dat);
        _dat4.Clear();
        _key4.Clear();
        _nkey4.Clear();
        }
    }

    // 4bit循环左移加密
    public static void _4bit_encode(Byte[] dat, Byte[] key)
    {
        Byte[] rst = new Byte[2];
        int k = 0;
        for (int i = 0; i < dat.Length - 1; ++i )
        {
            bit8to4((byte)m_e[bit4to8((byte)(dat[i] ^ key[k]), (byte)(dat[i + 1] ^ key[k + 1]))], rst);
            dat[i] = rst[0];
            dat[i + 1] = rst[1];

            k += 2;
            if (k >= key.Length)
                k = 0;
        }
        bit8to4((byte)m_e[bit4to8((byte)(dat[dat.Length - 1] ^ key[k]), (byte)(dat[0] ^ key[k+1]))], rst);
        dat[dat.Length - 1] = rst[0];
        dat[0] = rst[1];
    }

    // 4bit循环左移解密
    public static void _4bit_decode(Byte[] dat, Byte[] key)
    {
        Byte[] rst = new Byte[2];
        int k = (dat.Length * 2 - 2) % key.Length;
        bit8to4(m_d[bit4to8(dat[dat.Length - 1], dat[0])], rst);
        dat[dat.Length - 1] = (Byte)(rst[0] ^ key[k]);
        dat[0] = (Byte)(rst[1] ^ key[k+1]);
        for (int i = dat.Length - 2; i >= 0; --i )
        {
            k -= 2;
            if (k < 0)
                k = key.Length - 2; 
            bit8to4(m_d[bit4to8(dat[i], dat[i + 1])], rst);
            dat[i] = (Byte)(rst[0] ^ key[k]);
            dat[i + 1] = (Byte)(rst[1] ^ key[k + 1]);
        }
    }

    public static void encode3(Byte[] dat, Byte[] key)
    {
        Byte[] dat4 = bit8_to_bit4array(dat);
        Byte[] key4 = bit8_to_bit4array(key);
        _4bit_encode(dat4, key4);
        _4bit_encode(dat4, key4);//加两次强度更好
        _4bit_encode(dat4, key4);
        _4bit_encode(key4, dat4); //即修改了key，又保持key不变
        bit4_to_bit8array(dat4, dat);
        bit4_to_bit8array(key4, key);
    }

    public static void decode3(Byte[] dat, Byte[] key)
    {
        Byte[] dat4 = bit8_to_bit4array(dat);
        Byte[] key4 = bit8_to_bit4array(key);
        Byte[] nkey4 = bit8_to_bit4array(key);
        _4bit_encode(nkey4, dat4);// 即修改了key，又保持key不变
        bit4_to_bit8array(nkey4, key);
        _4bit_decode(dat4, key4);
        _4bit_decode(dat4, key4);
        _4bit_decode(dat4, key4);
        bit4_to_bit8array(dat4, dat);
    }

    public static void encode3_nochangekey(Byte[] dat, Byte[] key)
    {
        Byte[] dat4 = bit8_to_bit4array(dat);
        Byte[] key4 = bit8_to_bit4array(key);
        _4bit_encode(dat4, key4);
        _4bit_encode(dat4, key4);//加两次强度更好
        _4bit_encode(dat4, key4);
        bit4_to_bit8array(dat4, dat);
    }

    public static void decode3_nochangekey(Byte[] dat, Byte[] key)
    {
        Byte[] dat4 = bit8_to_bit4array(dat);
        Byte[] key4 = bit8_to_bit4array(key);
        _4bit_decode(dat4, key4);
        _4bit_decode(dat4, key4);
        _4bit_decode(dat4, key4);
        bit4_to_bit8array(dat4, dat);
    }

	
#endregion
		
	
	
#region 推广码转换

	// UInt32转byte数组
    private static Byte[] _int2byte(UInt32 code)
    {
        Byte[] rst = new Byte[3];
        UInt32 mask = 0xff;
        for (int i = 0; i < 3; ++i)
        {
            rst[i] = (Byte)((mask & code) >> (i * 8));
            mask <<= 8;
        }
        return rst;
    }

    // byte数组转UInt32
    private static UInt32 _byte2int(Byte[] b)
    {
        return (UInt32)(b[2] * 65536 + b[1] * 256 + b[0]);
    }

    // 16进制6位字符串
    public static string  promo_encode(UInt32 code)
    {
        Byte[] dat = _int2byte(code);
        encode3_nochangekey(dat, promo_pass);
        code = _byte2int(dat);
        return code.ToString("x6");
    }

    public static UInt32 promo_decode(string strcode)
    {
        if (strcode.Length < 6) 
            return 0;
        try
        {
            UInt32 code = UInt32.Parse(strcode, System.Globalization.NumberStyles.HexNumber);
            Byte[] dat = _int2byte(code);
            decode3_nochangekey(dat, promo_pass);
            return _byte2int(dat);
        }
        catch(System.Exception)
        {
            return 0;
        }
    }
		
#endregion

#region 新礼包兑换码算法
    public static Byte[] hexArrayFromStr(string str)
    {
        if (str.Length <= 1)
            return null;
        var rst = new Byte[str.Length / 2];
        try
        {
            for (int i = 0; i < rst.Length; ++i)
            {
                rst[i] = Byte.Parse(str.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
        }
        catch (System.Exception)
        {
            rst = null;
        }
        return rst;
    }

    public static Byte genGifeCodeCheckSum(Byte[] dat)
    {
        Byte rst = 0;
        for (int i = 0; i < dat.Length; ++i)
        {
            rst ^= dat[i];
        }
        return rst;
    }

    public static bool chkGiftCoupon(string strcode, int suffix = 0)
    {
        // 6bytes cout4
        if (strcode.Length != 12 + suffix)
            return false;

        string strdat = strcode.Substring(0, strcode.Length - suffix);
        Byte[] idat = hexArrayFromStr(strdat);

        if (idat == null)
            return false;

        decode3_nochangekey(idat, passForGiftCode);

        Byte chksum = idat[5];
        idat[5] = 0;
        if (chksum == genGifeCodeCheckSum(idat))
        {
            return true;
        }

        return false;
    }
#endregion
}
