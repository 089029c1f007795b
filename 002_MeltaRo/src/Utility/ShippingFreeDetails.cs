namespace MeltaRo.Utility
{
    /// <summary>
    /// ShippingFree 的摘要说明
    /// </summary>
    public class ShippingFreeDetails
    {
        /// <summary>
        /// ShippingFreeID
        /// </summary>
        public int ShippingFreeID;
        /// <summary>
        /// 包邮类型:1系统设置,2地区设置,3子订单设置
        /// </summary>
        public int FreeType;
        /// <summary>
        /// 超过该金额包邮
        /// </summary>
        public decimal LeastMoney;
    }
}
