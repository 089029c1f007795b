// Bankofshanghai: the Bank of China Shanghai (ChinaPay) gateway helper that OrderPay and Bankofshanghai_Notify call; not in the files. Written from its callers: RSA (PKCS#1, SHA-1) signatures as 256 hex characters, with the merchant's and the gateway's keys kept under Payment/Bankofshanghai/ (the gateway's own key library is not here).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using MeltaRo.Common;

namespace MeltaRo.Payment
{
    /// <summary>
    /// 中国银行上海分行（ChinaPay）支付接口：交易日期、签名、验签
    /// </summary>
    public class Bankofshanghai
    {
        /// <summary>
        /// 密钥文件: Payment/Bankofshanghai/MerKey_{merId}.xml (the merchant's RSA key pair) and Payment/Bankofshanghai/GatewayPublicKey.xml
        /// (the gateway's public key), both as RSAKeyValue XML of 1024-bit keys.
        /// </summary>
        private static RSACryptoServiceProvider LoadKey(string fileName)
        {
            string file = HttpContext.Current.Server.MapPath("/" + Utils.ShopFolder + "Payment/Bankofshanghai/" + fileName);
            if (!File.Exists(file))
                return null;
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(File.ReadAllText(file));
            return rsa;
        }

        /// <summary>
        /// 发送交易日期 (yyyyMMdd)
        /// </summary>
        public static string getTransDate()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// 签名：the merchant's 256-character (hex) signature of the text with its private key; null when the merchant has no key file
        /// (OrderPay reports 签名失败).
        /// </summary>
        public static string sign(string merId, string signSource)
        {
            RSACryptoServiceProvider rsa = LoadKey("MerKey_" + merId + ".xml");
            if (rsa == null || rsa.PublicOnly)
                return null;
            byte[] signature = rsa.SignData(Encoding.UTF8.GetBytes(signSource), new SHA1CryptoServiceProvider());
            return BitConverter.ToString(signature).Replace("-", "");
        }

        /// <summary>
        /// 验签：true when the gateway's check value (hex) on the notice is its signature of the notice's fields, joined in the order given,
        /// verified with the gateway's public key.
        /// </summary>
        public static bool check(string merId, string orderNo, string amount, string currencyCode, string transDate,
            string transType, string status, string checkValue)
        {
            RSACryptoServiceProvider rsa = LoadKey("GatewayPublicKey.xml");
            if (rsa == null || string.IsNullOrEmpty(checkValue) || checkValue.Length % 2 != 0)
                return false;
            byte[] signature = new byte[checkValue.Length / 2];
            for (int i = 0; i < signature.Length; i++)
            {
                if (!byte.TryParse(checkValue.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out signature[i]))
                    return false;
            }
            string text = merId + orderNo + amount + currencyCode + transDate + transType + status;
            return rsa.VerifyData(Encoding.UTF8.GetBytes(text), new SHA1CryptoServiceProvider(), signature);
        }
    }
}
