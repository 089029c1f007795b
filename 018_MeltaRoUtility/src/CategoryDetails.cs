using System;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Plain field holder for one product category's settings and tree position; it holds no logic,
    /// so callers must keep Depth, Child, ChildIDs and ParentPath consistent.
    /// </summary>
    public class CategoryDetails
    {
        /// <summary>
        /// 类别ID
        /// </summary>
        public int CategoryID;
        /// <summary>
        /// 类别编码
        /// </summary>
        public decimal CategoryNo;
        /// <summary>
        /// 类别名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 类别类型ID
        /// </summary>
        public int TypeID;
        /// <summary>
        /// 父类别编码
        /// </summary>
        public decimal ParentNo;
        /// <summary>
        /// 商品类别是否可用
        /// </summary>
        public bool CanAdd;
        /// <summary>
        /// 类别下的产品数量
        /// </summary>
        public int ProductNum;
        /// <summary>
        /// 类别下产品前台每页显示数量
        /// </summary>
        public int ProductPageSize;
        /// <summary>
        /// 是否放在推荐类第一导航条
        /// </summary>
        public bool InBar;
        /// <summary>
        /// 是否放在推荐类第二导航条
        /// </summary>
        public bool InNav;
        /// <summary>
        /// 图片CSS
        /// </summary>
        public string PicsAndCSS;
        /// <summary>
        /// 类别图片
        /// </summary>
        public string Logo;
        /// <summary>
        /// 类别产品图片
        /// </summary>
        public string ProductAd;
        /// <summary>
        /// 产品页面头部文件
        /// </summary>
        public string HeadAd;
        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public DateTime LastUpdate;
        /// <summary>
        /// 分类树（用于排序）
        /// </summary>
        public string ParentPath;
        /// <summary>
        /// 子类ID
        /// </summary>
        public string ChildIDs;
        /// <summary>
        /// 深度
        /// </summary>
        public int Depth;
        /// <summary>
        /// 子类个数
        /// </summary>
        public int Child;
        /// <summary>
        /// 排序值
        /// </summary>
        public int Sort;
        /// <summary>
        /// 是否已被删除
        /// </summary>
        public bool IsDeleted;
        /// <summary>
        /// 是否在首页显示
        /// </summary>
        public bool IsShow;
        /// <summary>
        /// 点击量
        /// </summary>
        public int Hit;
        /// <summary>
        /// 所属新闻类别ID
        /// </summary>
        public int NewsCatID;
        /// <summary>
        /// 返点金额比例
        /// </summary>
        public double ScoreRate;
        /// <summary>
        /// 品牌ID列表
        /// </summary>
        public string BrandIDs;
        /// <summary>
        /// 返现比例
        /// </summary>
        public double BPRate;
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsActive;
    }
}
