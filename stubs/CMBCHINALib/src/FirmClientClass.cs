// Stand-in for China Merchants Bank's FirmClient COM class (CMBCHINALib, not on NuGet; a bank's billing service): makes a local merchant code and fails the bank-signature check unless a test sets AcceptForTest.
using System;
using System.Security.Cryptography;
using System.Text;

namespace CMBCHINALib
{
    public class FirmClientClass
    {
        /// <summary>Code exCheckInfoFromBank gives when it cannot verify the bank's signature.</summary>
        public const short NotVerified = -1;

        /// <summary>
        /// Off by default. Only a test's own code may set it: then exCheckInfoFromBank accepts the notice.
        /// </summary>
        public static bool AcceptForTest;

        /// <summary>
        /// Merchant check code for the pay form: here an HMAC-SHA1 (hex) of the order fields under the merchant key,
        /// made locally (the bank's own algorithm is in its component, which is not here).
        /// </summary>
        public string exGenMerchantCode(string key, string date, string branchId, string coNo, string billNo,
            string amount, string merchantPara, string merchantUrl, string payerId, string payeeId,
            string clientIp, string goodsType, string reserved)
        {
            string data = string.Join("|", new string[] { date, branchId, coNo, billNo, amount, merchantPara,
                merchantUrl, payerId, payeeId, clientIp, goodsType, reserved });
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key ?? string.Empty)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Checks the bank's signature on a returned notice with the bank's public key file: 0 when verified.
        /// The stand-in has no bank key to check against, so it answers NotVerified unless a test sets AcceptForTest.
        /// </summary>
        public short exCheckInfoFromBank(string bankPublicKeyFile, string responseInfo)
        {
            if (AcceptForTest && !string.IsNullOrEmpty(responseInfo))
                return 0;
            return NotVerified;
        }

        /// <summary>Text of an error code from exCheckInfoFromBank.</summary>
        public string exGetLastErr(short code)
        {
            if (code == 0)
                return string.Empty;
            if (code == NotVerified)
                return "CMB FirmClient stand-in: the bank's signature cannot be verified.";
            return "CMB FirmClient stand-in: error " + code;
        }
    }
}
