/*
 * Represents a gift that can be exchanged. It holds the points it costs, stock and exchange
 * counters, a per-member limit, its category, text fields for display, and the product and goods
 * identifiers it is tied to. The first properties wrap private fields, while CatName, Spec,
 * SpecDesc and SkuMap are auto-properties; both kinds are plain get/set with no validation.
 * Counters and IDs start at 0 and strings at null.
 */
namespace MeltaRo.Entity
{
    public class GiftDetail
    {
        private int _GiftID;

        public int GiftID
        {
            set { _GiftID = value; }
            get { return _GiftID; }
        }

        private string _GiftName;

        public string GiftName
        {
            set { _GiftName = value; }
            get { return _GiftName; }
        }

        private int _ProductID;

        public int ProductID
        {
            set { _ProductID = value; }
            get { return _ProductID; }
        }

        /// <summary>
        /// The product is referenced twice, by the int ProductID and by this string, and nothing
        /// keeps the two in step. GoodsID and GoodsNo below work the same way.
        /// </summary>
        private string _productno;
        public string ProductNo
        {
            set { _productno = value; }
            get { return _productno; }
        }


        private int _GoodsID;

        public int GoodsID
        {
            set { _GoodsID = value; }
            get { return _GoodsID; }
        }

        private string _GoodsNo;

        public string GoodsNo
        {
            set { _GoodsNo = value; }
            get { return _GoodsNo; }
        }

        private int _Score;

        /// <summary>
        /// 所需积分
        /// </summary>
        public int Score
        {
            set { _Score = value; }
            get { return _Score; }
        }

        /// <summary>
        /// Storage and AlreadyExchaged are separate counters, and neither setter changes the other.
        /// Any figure that combines them must be worked out, and kept consistent, by the code that
        /// uses this object.
        /// </summary>
        private int _Storage;

        /// <summary>
        /// 库存数量
        /// </summary>
        public int Storage
        {
            set { _Storage = value; }
            get { return _Storage; }
        }

        private int _AlreadyExchaged;

        /// <summary>
        /// 已兑换数量
        /// </summary>
        public int AlreadyExchaged
        {
            set { _AlreadyExchaged = value; }
            get { return _AlreadyExchaged; }
        }

        /// <summary>
        /// Typed as string here, while FloorDetail.CatID is an int, so gift and floor category
        /// values can't be compared directly without a conversion.
        /// </summary>
        private string _CatID;

        /// <summary>
        /// 礼品分类
        /// </summary>
        public string CatID
        {
            set { _CatID = value; }
            get { return _CatID; }
        }

        /// <summary>
        /// The setter accepts any int, including 0 and negative values. What 0 means for the limit
        /// is decided by the code that reads it.
        /// </summary>
        private int _LimitedNumber;

        /// <summary>
        /// 会员兑换数量限制
        /// </summary>
        public int LimitedNumber
        {
            set { _LimitedNumber = value; }
            get { return _LimitedNumber; }
        }

        private int _ExchagedMembers;

        /// <summary>
        /// 已兑换会员数
        /// </summary>
        public int ExchagedMembers
        {
            set { _ExchagedMembers = value; }
            get { return _ExchagedMembers; }
        }

        private string _Description;

        /// <summary>
        /// 礼品描述
        /// </summary>
        public string Description
        {
            set { _Description = value; }
            get { return _Description; }
        }

        private string _PackingList;

        /// <summary>
        /// 包装清单
        /// </summary>
        public string PackingList
        {
            set { _PackingList = value; }
            get { return _PackingList; }
        }

        private string _AfterService;

        /// <summary>
        /// 售后服务
        /// </summary>
        public string AfterService
        {
            set { _AfterService = value; }
            get { return _AfterService; }
        }

        ///<summary>
        ///礼品分类名称
        ///</summary>
        public string CatName { get; set; }
        ///<summary>
        ///商品规格
        ///</summary>
        public string Spec { get; set; }
        ///<summary>
        ///商品规格描述
        ///</summary>
        public string SpecDesc { get; set; }
        ///<summary>
        ///规格模型
        ///</summary>
        public string SkuMap { get; set; }
    }
}
