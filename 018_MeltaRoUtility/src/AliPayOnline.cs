// AliPayOnline: the Alipay request helper that the Alipay sign-in pages (AlipayLoginTransfer, Alipay_ReturnLogin) name; it was not in the files.
// Written from its callers, the same way as the payment part's AliPayment (MeltaRo.Payment): sorted parameters, MD5 sign over them plus the key.
using System;
using System.Text;
using System.Security.Cryptography;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 支付宝接口（会员通过支付宝登录）
    /// </summary>
    public class AliPayOnline
    {
        /// <summary>
        /// 加密
        /// </summary>
        public static string GetMD5(string s, string _input_charset)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding(_input_charset).GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 排序数组
        /// </summary>
        public static string[] BubbleSort(string[] r)
        {
            int i, j;
            string temp;
            for (i = 0; i < r.Length; i++)
            {
                bool exchange = false;
                for (j = r.Length - 2; j >= i; j--)
                {
                    if (System.String.CompareOrdinal(r[j + 1], r[j]) < 0)
                    {
                        temp = r[j + 1];
                        r[j + 1] = r[j];
                        r[j] = temp;
                        exchange = true;
                    }
                }
                if (!exchange)
                {
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// 生成url
        /// </summary>
        public string CreatUrl(string gateway, string service, string partner, string sign_type, string key, string return_url, string _input_charset)
        {
            string[] parms = { "service=" + service, "partner=" + partner, "_input_charset=" + _input_charset, "return_url=" + return_url };
            string[] sortParm = BubbleSort(parms);
            StringBuilder sbSor = new StringBuilder();
            for (int i = 0; i < sortParm.Length; i++)
            {
                if (i == sortParm.Length - 1)
                {
                    sbSor.Append(sortParm[i]);
                }
                else
                {
                    sbSor.Append(sortParm[i] + "&");
                }
            }
            sbSor.Append(key);
            string mysign = GetMD5(sbSor.ToString(), _input_charset);
            StringBuilder frRal = new StringBuilder();
            frRal.Append(gateway);
            for (int i = 0; i < sortParm.Length; i++)
            {
                frRal.Append(sortParm[i] + "&");
            }
            frRal.Append("sign=" + mysign + "&sign_type=" + sign_type);
            return frRal.ToString();
        }
    }
}
