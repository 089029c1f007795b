// Stand-in for Yeepay's com.yeepay.Buy (not on NuGet; a billing service): the pay-callback check fails unless a test sets AcceptForTest.
namespace com.yeepay
{
    public class Buy
    {
        /// <summary>
        /// Off by default. Only a test's own code may set it: then a callback that reports success (r1_Code 1) with an hmac is accepted.
        /// </summary>
        public static bool AcceptForTest;

        /// <summary>
        /// Checks a pay callback's hmac against the merchant key. The stand-in cannot vouch for a Yeepay callback,
        /// so it answers false unless a test sets AcceptForTest.
        /// </summary>
        public static bool VerifyCallback(string merchantId, string keyValue, string sCmd, string sErrorCode,
            string sTrxId, string amount, string cur, string productId, string orderId, string userId,
            string mp, string bType, string svrHmac)
        {
            if (!AcceptForTest)
                return false;
            return sErrorCode == "1" && !string.IsNullOrEmpty(svrHmac);
        }
    }
}
