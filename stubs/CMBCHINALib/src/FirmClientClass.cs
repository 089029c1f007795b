// Stand-in for China Merchants Bank's FirmClient COM class (CMBCHINALib, not on NuGet; a bank's billing service): makes a local merchant code and checks the bank's RSA signature on a notice with the bank's certificate file.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace CMBCHINALib
{
    public class FirmClientClass
    {
        /// <summary>Code exCheckInfoFromBank gives when the bank's signature does not verify.</summary>
        public const short NotVerified = -1;
        /// <summary>Code exCheckInfoFromBank gives when the bank's key file is missing or unreadable.</summary>
        public const short KeyFileError = -2;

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
        /// Checks the bank's signature on a returned notice with the bank's public key file (an X.509 certificate, DER or PEM): 0 when verified.
        /// The notice is "name=value&amp;..." ending in "&amp;signature=" and the hex of the bank's RSA (PKCS#1, SHA-1) signature of the UTF-8 text before it.
        /// </summary>
        public short exCheckInfoFromBank(string bankPublicKeyFile, string responseInfo)
        {
            int at = (responseInfo ?? string.Empty).LastIndexOf("&signature=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return NotVerified;
            byte[] signature;
            try
            {
                string hex = responseInfo.Substring(at + 11).Trim();
                signature = new byte[hex.Length / 2];
                for (int i = 0; i < signature.Length; i++)
                    signature[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            catch (FormatException)
            {
                return NotVerified;
            }
            X509Certificate2 cert;
            try
            {
                cert = new X509Certificate2(bankPublicKeyFile);
            }
            catch (Exception ex) when (ex is CryptographicException || ex is System.IO.IOException)
            {
                return KeyFileError;
            }
            RSA rsa = (RSA)cert.PublicKey.Key;
            RSAPKCS1SignatureDeformatter check = new RSAPKCS1SignatureDeformatter(rsa);
            check.SetHashAlgorithm("SHA1");
            byte[] hash;
            using (SHA1 sha1 = SHA1.Create())
                hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(responseInfo.Substring(0, at)));
            return signature.Length > 0 && check.VerifySignature(hash, signature) ? (short)0 : NotVerified;
        }

        /// <summary>Text of an error code from exCheckInfoFromBank.</summary>
        public string exGetLastErr(short code)
        {
            if (code == 0)
                return string.Empty;
            if (code == NotVerified)
                return "CMB FirmClient stand-in: the bank's signature does not verify.";
            if (code == KeyFileError)
                return "CMB FirmClient stand-in: the bank's key file is missing or unreadable.";
            return "CMB FirmClient stand-in: error " + code;
        }
    }
}
