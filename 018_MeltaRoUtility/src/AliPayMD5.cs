/*
 * Computes lowercase hexadecimal MD5 digests of GB2312-encoded strings and checks a supplied sign
 * by comparing it with the digest of the key.
 */
using System.Text;
using System.Security.Cryptography;
using MeltaRo.Utility;

namespace MeltaRo.Utility
{
    public class AliPayMD5
    {
        /// <summary>
        /// md5加密值
        /// </summary>
        /// <param name="buff"></param>
        private static string ByteArrayToHexString(byte[] buff)
        {
            StringBuilder sb = new StringBuilder(buff.Length);
            for (int i = 0; i < buff.Length; i++)
            {
                // {0:x2} writes each byte as two lowercase hex digits, so the 16-byte MD5 hash
                // becomes a 32-character string.
                sb.AppendFormat("{0:x2}", buff[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 将字符串进行md5加密
        /// </summary>
        /// <param name="key"></param>
        public static string GetMD5(string key)
        {
            MD5 dataMD5 = MD5.Create();
            byte[] hash = dataMD5.ComputeHash(System.Text.Encoding.GetEncoding("GB2312").GetBytes(key));
            return ByteArrayToHexString(hash);
        }

        /// <summary>
        /// 判断支付宝提供的sign是否与本地获得的sign一致
        /// </summary>
        public static bool VerifyMD5(string key, string md5)
        {
            string value = GetMD5(key);
            // Plain string equality is case-sensitive, so an uppercase hex sign never equals the
            // lowercase output of GetMD5.
            return value == md5;
        }
    }
}
