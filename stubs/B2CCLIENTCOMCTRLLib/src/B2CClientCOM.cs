// Stand-in for Bank of Communications' B2C client COM control (B2CCLIENTCOMCTRLLib, not on NuGet; a bank's billing service): reads the merchant settings file, signs with the merchant's key and verifies the bank's signature with its certificate (RSA, SHA-1, Base64).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace B2CCLIENTCOMCTRLLib
{
    public class B2CClientCOM
    {
        /// <summary>Result code: done.</summary>
        public const int Ok = 0;
        /// <summary>Result code: the settings file is missing or unreadable.</summary>
        public const int SettingsError = -1;
        /// <summary>Result code: no key to sign with, or the bank's signature does not verify.</summary>
        public const int NotVerified = -2;

        private string merchantId = string.Empty;
        private string orderReqUrl = string.Empty;
        private string lastError = string.Empty;
        private RSA merchantKey;
        private X509Certificate2 bankCert;

        /// <summary>
        /// Reads the merchant settings (B2CMerchant.xml): the merchant number and the order request address are taken
        /// from the first elements named merchantID and orderURL (any case); the merchant's key from merchantCertFile (PKCS#12,
        /// opened with merchantCertPassword) and the bank's certificate from bankCertFile (X.509), files beside the settings file.
        /// 0 when the file and the files it names are read.
        /// </summary>
        public int Initialize(string settingsFile)
        {
            if (string.IsNullOrEmpty(settingsFile) || !File.Exists(settingsFile))
            {
                lastError = "B2C client stand-in: settings file not found: " + settingsFile;
                return SettingsError;
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(settingsFile);
                merchantId = FindValue(doc, "merchantID");
                orderReqUrl = FindValue(doc, "orderURL");
                string dir = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
                merchantKey = (RSA)new X509Certificate2(Path.Combine(dir, FindValue(doc, "merchantCertFile")), FindValue(doc, "merchantCertPassword")).PrivateKey;
                bankCert = new X509Certificate2(Path.Combine(dir, FindValue(doc, "bankCertFile")));
                lastError = string.Empty;
                return Ok;
            }
            catch (Exception ex) when (ex is XmlException || ex is CryptographicException || ex is IOException || ex is UnauthorizedAccessException)
            {
                lastError = "B2C client stand-in: settings file or the files it names unreadable: " + ex.Message;
                return SettingsError;
            }
        }

        private static string FindValue(XmlDocument doc, string name)
        {
            foreach (XmlNode node in doc.SelectNodes("//*"))
            {
                if (string.Equals(node.LocalName, name, StringComparison.OrdinalIgnoreCase))
                    return node.InnerText.Trim();
            }
            return string.Empty;
        }

        public string GetMerchantID()
        {
            return merchantId;
        }

        public string GetOrderReqURL()
        {
            return orderReqUrl;
        }

        /// <summary>Detached signature of the data with the merchant's key: Base64 of RSA (PKCS#1, SHA-1) over its UTF-8 bytes.</summary>
        public string Sign_detachsign(string data)
        {
            if (merchantKey == null)
            {
                lastError = "B2C client stand-in: no merchant key to sign with.";
                return string.Empty;
            }
            RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(merchantKey);
            signer.SetHashAlgorithm("SHA1");
            lastError = string.Empty;
            return Convert.ToBase64String(signer.CreateSignature(Hash(data)));
        }

        /// <summary>0 when the bank's detached signature (Base64) on the data verifies with the bank's certificate.</summary>
        public int Sign_detachverify(string data, string signature)
        {
            lastError = "B2C client stand-in: the bank's signature does not verify.";
            if (bankCert == null || string.IsNullOrEmpty(signature))
                return NotVerified;
            byte[] sig;
            try
            {
                sig = Convert.FromBase64String(signature);
            }
            catch (FormatException)
            {
                return NotVerified;
            }
            RSAPKCS1SignatureDeformatter check = new RSAPKCS1SignatureDeformatter((RSA)bankCert.PublicKey.Key);
            check.SetHashAlgorithm("SHA1");
            if (!check.VerifySignature(Hash(data), sig))
                return NotVerified;
            lastError = string.Empty;
            return Ok;
        }

        private static byte[] Hash(string data)
        {
            using (SHA1 sha1 = SHA1.Create())
                return sha1.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty));
        }

        public string GetLastErr()
        {
            return lastError;
        }

        public string GetErrorMessage()
        {
            return lastError;
        }
    }

    /// <summary>The COM class name under which the control is also created.</summary>
    public class B2CClientCOMClass : B2CClientCOM
    {
    }
}
