// Stand-in for the CFCA kit's SignerAlgorithmType enumeration (CFCACERTKITAXLib, not on NuGet): only SIGNER_SHA1withRSA, which ChinaCiticBankReturn passes to CiticUtils.CerRSAVerifySignature.
namespace CFCACERTKITAXLib
{
    public enum SignerAlgorithmType
    {
        /// <summary>RSA with SHA-1. CiticUtils.CerRSAVerifySignature takes 1 as MD5 and any other value as SHA-1.</summary>
        SIGNER_SHA1withRSA = 2
    }
}
