namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingPrice 的摘要说明
    /// </summary>
    public class ShippingPriceDetails
    {
        /// <summary>
        /// ShippingPriceID
        /// </summary>
        public int ShippingPriceID;
        /// <summary>
        /// 送货地区ID
        /// </summary>
        public int ShippingAreaID;
        /// <summary>
        /// 任送方式ID
        /// </summary>
        public int ShippingID;
        /// <summary>
        /// 任送方式费用
        /// </summary>
        public string ShippingExpression;
    }
}
