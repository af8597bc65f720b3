/*
 * Loads the auto-name table into m_na as rows of strings, inside a language folder chosen once per
 * run. init first tries an encrypted text file under patcher.m_path. If that gives null, it falls
 * back to a plain TextAsset under the Resources mb folder.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;


// autoname 名字表
public static class mb_autoname_sp
{
    public static string[][] m_na = null;
    /// <summary>
    /// Cached language folder, filled on the first get_local_path call and reused after that.
    /// </summary>
    private static string k_autoname_local = string.Empty;

    static string get_local_path_v1_0( string s )
    {
        string sa = s;

        ArrayList klist = new ArrayList( mb.local_map.Values );
        if ( klist.Count < 1 )
        {
            // 没有记录语言，使用系统自动的。
            return s;
        }
        mb_local ml = ( mb_local )klist[0];

        if (string.IsNullOrEmpty(ml.lang))
        {
            return s;
        }
        sa = ml.lang + "/" + s;

        return sa;
    }

    static string get_local_path( string s )
    {
         string sa = s;

         if ( string.IsNullOrEmpty( k_autoname_local ) )
         {
             k_autoname_local = "en";
             // A do_cmd result of 2 selects cn, 3 selects tw, and any other value keeps en.
             int ret = iap.instance.do_cmd( "lang", string.Empty );
             if ( 2 == ret )
             {
                 k_autoname_local = "cn";
             }
             else if ( 3 == ret )
             {
                 k_autoname_local = "tw";
             }
         }

         if ( string.IsNullOrEmpty( k_autoname_local ) )
         {
             // 没有记录语言，使用系统自动的。
            return s;
         }
            sa = k_autoname_local + "/" + s;

         return sa;
    }

    // 得到xd tab数据
    public static string[][] getstr_noencrypt( string mb_name )
    {
        mb_name = "mb/" + mb_name;
        TextAsset ta = ( TextAsset )Resources.Load( mb_name, typeof( TextAsset ) );
        if ( ta == null )
        {
            return null;
        }
        byte[] rb;
        // Returns null when the resource is missing; otherwise it parses a clone of the asset's
        // bytes.
        rb = ( byte[] )ta.bytes.Clone();
        string[][] sa = xd_table.readFromBytes( rb, false, false );
        return sa;
    }

    public static string[][] getstr_encrypt( string mb_name )
    {
        mb_name = patcher.m_path + mb_name + ".txt";
        if ( !System.IO.File.Exists( mb_name ) )
        {
            return null;
        }
        System.IO.FileStream fs = new System.IO.FileStream( mb_name, System.IO.FileMode.Open );
        byte[] rb = new byte[fs.Length];
        fs.Read( rb, 0, rb.Length );
        // 解密
        xd_gameware.Cipher( ref rb, false );
        fs.Close();
        fs = null;
        string[][] sa = xd_table.readFromBytes( rb, false, false );
        return sa;
    }

    public static void init()
    {
        // 包外先解出，strs有解成功的话，为strs赋值返回。
        string local_path = get_local_path( "player_name" );
        string[][] sa2 = getstr_encrypt( local_path );
        // A null from getstr_encrypt, which includes a missing file, triggers the fallback. If
        // both sources fail, m_na becomes null.
        if( sa2 == null )
        {
            // 包内的话，得到strs
            sa2 = getstr_noencrypt( local_path );
        }
        m_na = sa2;
    }
}
