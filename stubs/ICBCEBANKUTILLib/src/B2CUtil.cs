// Stand-in for ICBC's e-bank B2C utility COM component (ICBCEBANKUTILLib, not on NuGet; a bank's billing service): loads the certificate and key files, signs with the merchant's key and verifies with the bank's certificate (RSA, SHA-1).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ICBCEBANKUTILLib
{
    public interface B2CUtil
    {
        int init(string bankCertFile, string merchantCertFile, string merchantKeyFile, string keyPassword);
        string signC(string data, int length);
        int verifySignC(string data, int length, string signature, int signatureLength);
        string getCert(int which);
        int getRC();
    }

    public class B2CUtilClass : B2CUtil
    {
        /// <summary>Result code: done.</summary>
        public const int Ok = 0;
        /// <summary>Result code: a certificate or key file is missing.</summary>
        public const int FileMissing = 1;
        /// <summary>Result code: a signature does not verify, or there is no key to sign with.</summary>
        public const int NotVerified = 2;
        /// <summary>Result code: a certificate or key file cannot be read (or the key's password is wrong).</summary>
        public const int FileUnreadable = 3;

        private string bankCertFile;
        private string merchantCertFile;
        private X509Certificate2 bankCert;
        private RSA merchantKey;
        private int rc = Ok;

        /// <summary>
        /// Loads the bank's and the merchant's certificate files (X.509, DER or PEM) and the merchant's key file (PKCS#12, opened
        /// with the password): 0 when all are read.
        /// </summary>
        public int init(string bankCertFile, string merchantCertFile, string merchantKeyFile, string keyPassword)
        {
            this.bankCertFile = bankCertFile;
            this.merchantCertFile = merchantCertFile;
            bankCert = null;
            merchantKey = null;
            if (!File.Exists(bankCertFile) || !File.Exists(merchantCertFile) || !File.Exists(merchantKeyFile))
                return rc = FileMissing;
            try
            {
                bankCert = new X509Certificate2(bankCertFile);
                new X509Certificate2(merchantCertFile);
                merchantKey = (RSA)new X509Certificate2(merchantKeyFile, keyPassword).PrivateKey;
            }
            catch (CryptographicException)
            {
                return rc = FileUnreadable;
            }
            return rc = merchantKey == null ? FileUnreadable : Ok;
        }

        /// <summary>The merchant's signature of the first length characters of the data: Base64 of RSA (PKCS#1, SHA-1) over their bytes.</summary>
        public string signC(string data, int length)
        {
            if (merchantKey == null || data == null)
            {
                rc = NotVerified;
                return string.Empty;
            }
            RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(merchantKey);
            signer.SetHashAlgorithm("SHA1");
            rc = Ok;
            return Convert.ToBase64String(signer.CreateSignature(Hash(data, length)));
        }

        /// <summary>0 when the signature (Base64) of the first length characters of the data verifies with the bank's certificate.</summary>
        public int verifySignC(string data, int length, string signature, int signatureLength)
        {
            rc = NotVerified;
            if (bankCert == null || data == null || string.IsNullOrEmpty(signature))
                return rc;
            byte[] sig;
            try
            {
                sig = Convert.FromBase64String(signature.Substring(0, Math.Min(signatureLength, signature.Length)));
            }
            catch (FormatException)
            {
                return rc;
            }
            RSAPKCS1SignatureDeformatter check = new RSAPKCS1SignatureDeformatter((RSA)bankCert.PublicKey.Key);
            check.SetHashAlgorithm("SHA1");
            if (check.VerifySignature(Hash(data, length), sig))
                rc = Ok;
            return rc;
        }

        private static byte[] Hash(string data, int length)
        {
            using (SHA1 sha1 = SHA1.Create())
                return sha1.ComputeHash(Encoding.Default.GetBytes(data.Substring(0, Math.Min(Math.Max(length, 0), data.Length))));
        }

        /// <summary>Base64 of a loaded certificate file: 1 = the merchant's, 0 = the bank's; "" when not loaded.</summary>
        public string getCert(int which)
        {
            string file = which == 1 ? merchantCertFile : bankCertFile;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                return string.Empty;
            return Convert.ToBase64String(File.ReadAllBytes(file));
        }

        /// <summary>Result code of the last call.</summary>
        public int getRC()
        {
            return rc;
        }
    }
}
