// PayMethod and Status: the names the payment notices use for these numbers; not in the files.
namespace MeltaRo.Payment
{
    /// <summary>
    /// 付款方式（PayNotify.PayMethod）：1 在线支付，as the other notices set it.
    /// </summary>
    public enum PayMethod
    {
        PayOnline = 1
    }

    /// <summary>
    /// 状态：订单 0 未付款 (OrderDetails.Status, ORDER_STATUS.NOT_PAY)；通知 1 正常 (PayNotify.Status, as the other notices set it).
    /// Int constants, because IpsOrderReturnBy compares them with the int OrderDetails.Status.
    /// </summary>
    public static class Status
    {
        public const int Unpayed = 0;
        public const int Normal = 1;
    }
}
