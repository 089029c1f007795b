// Stand-in for the TrustPay client's b2c Order (com.hitrust.trustpay.client.b2c; not on NuGet): the order fields a payment request carries.
namespace com.hitrust.trustpay.client.b2c
{
    public class Order
    {
        public string OrderNo = string.Empty;
        public string OrderDesc = string.Empty;
        public string OrderDate = string.Empty;
        public string OrderTime = string.Empty;
        public double OrderAmount;
        public string OrderURL = string.Empty;
        public string BuyIP = string.Empty;
    }
}
