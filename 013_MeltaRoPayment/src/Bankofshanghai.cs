// Bankofshanghai: the Bank of China Shanghai (ChinaPay) gateway helper that OrderPay and Bankofshanghai_Notify call; not in the files. Signing and checking need ChinaPay's key library and key files, which are not here: a billing stand-in, it signs nothing and a notice is unpaid unless a test sets AcceptForTest.
using System;

namespace MeltaRo.Payment
{
    /// <summary>
    /// 中国银行上海分行（ChinaPay）支付接口：交易日期、签名、验签
    /// </summary>
    public class Bankofshanghai
    {
        /// <summary>
        /// Off by default. Only a test's own code may set it: then check accepts a notice that carries a check value.
        /// </summary>
        public static bool AcceptForTest;

        /// <summary>
        /// 发送交易日期 (yyyyMMdd)
        /// </summary>
        public static string getTransDate()
        {
            return DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// 签名：the merchant's 256-character signature of the text with its ChinaPay private key.
        /// Without ChinaPay's key library there is none: null, which OrderPay reports as 签名失败.
        /// </summary>
        public static string sign(string merId, string signSource)
        {
            return null;
        }

        /// <summary>
        /// 验签：true when the gateway's check value on the notice is verified with ChinaPay's public key.
        /// The stand-in cannot verify it: false unless a test sets AcceptForTest.
        /// </summary>
        public static bool check(string merId, string orderNo, string amount, string currencyCode, string transDate,
            string transType, string status, string checkValue)
        {
            return AcceptForTest && !string.IsNullOrEmpty(checkValue);
        }
    }
}
