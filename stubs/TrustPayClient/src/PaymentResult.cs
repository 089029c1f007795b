// Stand-in for the TrustPay client's b2c PaymentResult (not on NuGet; a bank's billing service): reads a payment notice and checks the bank's RSA signature on it with the bank's certificate (appSetting TrustPayCertFile).
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace com.hitrust.trustpay.client.b2c
{
    public class PaymentResult : TrxResponse
    {
        /// <summary>
        /// Reads the notice (MSG: XML or Base64 of XML) and checks it: the text from &lt;Message&gt; to &lt;/Message&gt; is signed by the bank,
        /// and the Signature element holds Base64 of its RSA (PKCS#1, SHA-1) signature of that text's UTF-8 bytes, verified with the
        /// certificate the appSetting TrustPayCertFile names (a path in the site's folder, or a full path). Verified: the Message's
        /// ReturnCode (default 0000) is the result. The values are readable through getValue either way.
        /// </summary>
        public void init(string message)
        {
            if (!LoadValues(message))
            {
                SetResult(StandInCode, "The payment notice could not be read.");
                return;
            }
            if (!Verify(Text(message)))
            {
                SetResult(StandInCode, "TrustPay stand-in: the bank's signature on the notice does not verify.");
                return;
            }
            string code = getValue("ReturnCode");
            SetResult(code.Length > 0 ? code : SuccessCode, getValue("ErrorMessage"));
        }

        private static string Text(string message)
        {
            string xml = message.Trim();
            return xml.StartsWith("<") ? xml : Encoding.UTF8.GetString(Convert.FromBase64String(xml));
        }

        private bool Verify(string xml)
        {
            int start = xml.IndexOf("<Message>", StringComparison.Ordinal);
            int end = xml.IndexOf("</Message>", StringComparison.Ordinal);
            string certFile = ConfigurationManager.AppSettings["TrustPayCertFile"];
            if (start < 0 || end < start || string.IsNullOrEmpty(certFile))
                return false;
            certFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, certFile);
            byte[] signature;
            X509Certificate2 cert;
            try
            {
                signature = Convert.FromBase64String(getValue("Signature"));
                cert = new X509Certificate2(certFile);
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException || ex is IOException)
            {
                return false;
            }
            RSAPKCS1SignatureDeformatter check = new RSAPKCS1SignatureDeformatter((RSA)cert.PublicKey.Key);
            check.SetHashAlgorithm("SHA1");
            using (SHA1 sha1 = SHA1.Create())
                return signature.Length > 0 && check.VerifySignature(sha1.ComputeHash(Encoding.UTF8.GetBytes(xml.Substring(start, end + 10 - start))), signature);
        }
    }
}
