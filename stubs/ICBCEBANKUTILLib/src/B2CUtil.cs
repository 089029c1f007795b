// Stand-in for ICBC's e-bank B2C utility COM component (ICBCEBANKUTILLib, not on NuGet; a bank's billing service): loads the certificate files, makes no bank signature, and verifies a signature only when a test sets AcceptForTest.
using System;
using System.IO;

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
        /// <summary>Result code: the stand-in cannot make or check an ICBC signature.</summary>
        public const int NotVerified = 2;

        /// <summary>
        /// Off by default. Only a test's own code may set it: then verifySignC accepts a non-empty signature.
        /// </summary>
        public static bool AcceptForTest;

        private string bankCertFile;
        private string merchantCertFile;
        private int rc = Ok;

        /// <summary>Loads the bank's and the merchant's certificate files and the merchant's key file: 0 when all are there.</summary>
        public int init(string bankCertFile, string merchantCertFile, string merchantKeyFile, string keyPassword)
        {
            this.bankCertFile = bankCertFile;
            this.merchantCertFile = merchantCertFile;
            if (!File.Exists(bankCertFile) || !File.Exists(merchantCertFile) || !File.Exists(merchantKeyFile))
                rc = FileMissing;
            else
                rc = Ok;
            return rc;
        }

        /// <summary>The merchant's signature of the data: the key format is the bank's own, so the stand-in gives none.</summary>
        public string signC(string data, int length)
        {
            rc = NotVerified;
            return string.Empty;
        }

        /// <summary>0 when the signature of the data is verified; the stand-in verifies only when a test sets AcceptForTest.</summary>
        public int verifySignC(string data, int length, string signature, int signatureLength)
        {
            rc = AcceptForTest && !string.IsNullOrEmpty(signature) ? Ok : NotVerified;
            return rc;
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
