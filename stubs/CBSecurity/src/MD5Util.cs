// Stand-in for ChinaBank's cn.com.chinabank.CBSecurity.MD5Util (not on NuGet): computes and checks real MD5 digests (hex) of text.
using System;
using System.Security.Cryptography;
using System.Text;

namespace cn.com.chinabank.CBSecurity
{
    public class MD5Util
    {
        /// <summary>
        /// MD5 digest of the text's UTF-8 bytes, as 32 lower-case hex digits (callers upper-case it where they need).
        /// </summary>
        public static string getMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// True when md5 is the MD5 digest of text (hex, either case).
        /// </summary>
        public static bool verifyMD5(string text, string md5)
        {
            if (string.IsNullOrEmpty(md5))
                return false;
            return string.Equals(getMD5(text), md5.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
