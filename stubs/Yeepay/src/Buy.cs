// Stand-in for Yeepay's com.yeepay.Buy (not on NuGet; the gateway is a billing service): checks a pay callback's hmac, the HMAC-MD5 of its fields under the merchant key; it calls no server and pays nothing itself.
using System;
using System.Security.Cryptography;
using System.Text;

namespace com.yeepay
{
    public class Buy
    {
        /// <summary>
        /// True when svrHmac is the HMAC-MD5 (hex, either case), under the merchant key keyValue, of the merchant id
        /// and the callback's fields in the order given (r0_Cmd .. r9_BType; a missing field counts as empty).
        /// </summary>
        public static bool VerifyCallback(string merchantId, string keyValue, string sCmd, string sErrorCode,
            string sTrxId, string amount, string cur, string productId, string orderId, string userId,
            string mp, string bType, string svrHmac)
        {
            if (string.IsNullOrEmpty(keyValue) || string.IsNullOrEmpty(svrHmac))
                return false;
            string data = merchantId + sCmd + sErrorCode + sTrxId + amount + cur + productId + orderId + userId + mp + bType;
            using (HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(keyValue)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return string.Equals(sb.ToString(), svrHmac.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
