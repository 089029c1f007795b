// AliPayOnline: the Alipay request helper that the Alipay sign-in pages (AlipayLoginTransfer, Alipay_ReturnLogin) name; it was not in the files.
// Written from its callers on the payment part's AliPayment (MeltaRo.Payment), whose MD5 and sorting it uses: the sign-in request has its own parameters.
using System;
using System.Text;
using System.Security.Cryptography;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 支付宝接口（会员通过支付宝登录）
    /// </summary>
    public class AliPayOnline : MeltaRo.Payment.AliPayment
    {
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
