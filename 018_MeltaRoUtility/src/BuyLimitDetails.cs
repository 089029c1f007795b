using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 限时抢购详细类
    /// </summary>
    public class BuyLimitDetails
    {
        /// <summary>
        /// 限时抢购id
        /// </summary>
        public int BuyLimitID;
        /// <summary>
        /// 商品ID
        /// </summary>
        public int ProductID;
        /// <summary>
        /// 限时抢购促销价
        /// </summary>
        public decimal LimitPrice = 0;
        /// <summary>
        /// 开始展示时间
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// 结束展示时间
        /// </summary>
        public DateTime EndTime;
        /// <summary>
        /// 抢购数量
        /// </summary>
        public int Quantity = 0;
        /// <summary>
        /// 分类ID
        /// </summary>
        public int CategoryID = 0;
        /// <summary>
        /// 分类号
        /// </summary>
        public decimal CategoryNo = 0;

    }
}
