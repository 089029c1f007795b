// Stand-in for the TrustPay client's b2c PaymentResult (not on NuGet; a bank's billing service): reads a payment notice; it cannot check the bank's signature, so a notice is unpaid unless a test sets AcceptForTest.
namespace com.hitrust.trustpay.client.b2c
{
    public class PaymentResult : TrxResponse
    {
        /// <summary>
        /// Off by default. Only a test's own code may set it: then a readable notice counts as verified and
        /// its ReturnCode element (default 0000) is the result.
        /// </summary>
        public static bool AcceptForTest;

        /// <summary>
        /// Reads the notice (MSG: XML or Base64 of XML); its values are readable through getValue either way.
        /// </summary>
        public void init(string message)
        {
            if (!LoadValues(message))
            {
                SetResult(StandInCode, "The payment notice could not be read.");
                return;
            }
            if (!AcceptForTest)
            {
                SetResult(StandInCode, "TrustPay stand-in: the bank's signature on the notice cannot be verified.");
                return;
            }
            string code = getValue("ReturnCode");
            SetResult(code.Length > 0 ? code : SuccessCode, getValue("ErrorMessage"));
        }
    }
}
