// Stand-in for the TrustPay client's b2c PaymentRequest (not on NuGet; a bank's billing service): it contacts no bank, so every request answers unsuccessful.
namespace com.hitrust.trustpay.client.b2c
{
    public class PaymentRequest
    {
        public Order Order;
        public string ProductType = string.Empty;
        public string PaymentType = string.Empty;
        public string NotifyType = string.Empty;
        public string ResultNotifyURL = string.Empty;
        public string MerchantRemarks = string.Empty;
        public string PayLinkType = string.Empty;

        /// <summary>
        /// The real client posts the request to the bank and returns its reply (with PaymentURL); the stand-in has no bank to ask.
        /// </summary>
        public TrxResponse postRequest()
        {
            if (Order == null)
                return new TrxResponse(TrxResponse.StandInCode, "No order was set on the payment request.");
            return new TrxResponse(TrxResponse.StandInCode, "TrustPay stand-in: no bank payment server is reachable; order " + Order.OrderNo + " was not sent.");
        }
    }
}
