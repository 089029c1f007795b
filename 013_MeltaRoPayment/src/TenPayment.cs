// TenPayment / TenPayment_med: the names OrderPay and PayResult use for Tenpay's pay request classes (tenpaymd5.Md5Pay and tenpaymd5_med.Md5Pay_med, as 019_MeltaRoWebUI calls them); the classes were not in the files.
namespace MeltaRo.Payment
{
    /// <summary>
    /// 财付通支付（沿用 tenpayment 的名字，与以前的接口兼容）
    /// </summary>
    public class TenPayment : tenpaymd5.Md5Pay
    {
    }

    /// <summary>
    /// 财付通中介担保支付
    /// </summary>
    public class TenPayment_med : tenpaymd5_med.Md5Pay_med
    {
    }
}
