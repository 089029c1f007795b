// Stand-in for CFCA's certificate kit COM class CryptoAgencyClass (CFCACERTKITAXLib, not on NuGet; used by a bank's billing gateway): the kit's licence cannot be checked here, so it stays uninitialised: it loads no certificate, signs nothing and verifies nothing.
using System;

namespace CFCACERTKITAXLib
{
    public class CryptoAgencyClass
    {
        /// <summary>Result code of a call the uninitialised kit refuses.</summary>
        public const int NotInitialised = -1;

        private bool initialised;

        /// <summary>
        /// Initialises the kit with its licence file. The stand-in cannot validate a CFCA licence, so it refuses.
        /// </summary>
        public int CFCA_Initialize(string licenseFile)
        {
            initialised = false;
            return NotInitialised;
        }

        /// <summary>Adds a signing certificate (.pfx); refused while the kit is not initialised.</summary>
        public int CFCA_AddUseCertByFile(bool forSigning, string certFile, string password)
        {
            return initialised ? 0 : NotInitialised;
        }

        /// <summary>Number of signing certificates added: none while the kit is not initialised.</summary>
        public int CFCA_GetUseCertsCount(bool forSigning)
        {
            return 0;
        }

        /// <summary>Sets the digest algorithm (an OID such as 1.3.14.3.2.26 for SHA-1).</summary>
        public int CFCA_SetAlgorithm(int kind, string algorithmOid)
        {
            return initialised ? 0 : NotInitialised;
        }

        /// <summary>PKCS#7 signature of the plain text: nothing without a certificate.</summary>
        public string CFCA_SignMessage(string plainText)
        {
            return string.Empty;
        }

        /// <summary>
        /// Checks a PKCS#7 signed message and gives its plain text, or "" when it is not verified: "" while the kit is not initialised.
        /// </summary>
        public string CFCA_VerifySignedMessage(string signedMessage)
        {
            return string.Empty;
        }
    }
}
