namespace MeltaRo.Utility
{
	/// <summary>
	/// PicItem 的摘要说明:Template的图片配置项
	/// </summary>
	public class PicItem
	{
		/// <summary>
		/// 导航栏目分割图片
		/// </summary>
		public string PicNavSeparator;

        /// <summary>
        /// 前台会员登录区的Div Title小图片
        /// </summary>
        public string PicMember;

        /// <summary>
        /// 前台网站信息区 Div Title小图片
        /// </summary>
        public string PicSiteInfo;

        /// <summary>
        /// 前台左边导航区的 Div Title小图片
        /// </summary>
        public string PicLeftNav;

		/// <summary>
        /// 前台推荐商品区 Div Title小图片
		/// </summary>
        public string PicPCommend;

		/// <summary>
        /// 前台热卖商品区 Div Title小图片
		/// </summary>
        public string PicPHot;

		/// <summary>
        /// 前台最新商品区 Div Title小图片
		/// </summary>
        public string PicPNew;

		/// <summary>
        /// 商品分类导航栏 Div Title小图片
		/// </summary>
        public string PicCatNav;

		/// <summary>
		/// 打开小图片
		/// </summary>
		public string PicCatOpen;

		/// <summary>
		/// 关闭小图片
		/// </summary>
		public string PicCatClose;

		/// <summary>
        /// 子分类列表区的 Div Title小图片
		/// </summary>
        public string PicSubCatList;

		/// <summary>
        /// 商品展示区 Div Title小图片
		/// </summary>
        public string PicProduct;

        /// <summary>
        /// 帮助（展开）小图片
        /// </summary>
        public string PicHelpOpen;

        /// <summary>
        /// 帮助（收缩）小图片
        /// </summary>
        public string PicHelpClose;

		/// <summary>
		/// 购物车：清空小图片
		/// </summary>
		public string PicCartClear;

		/// <summary>
		/// 购物车：改变数量小图片
		/// </summary>
		public string PicCartChange;

		/// <summary>
		/// 购物车：继续购物小图片
		/// </summary>
		public string PicCartContinue;

		/// <summary>
		/// 购物车：下一步小图片
		/// </summary>
		public string PicCartNext;

		/// <summary>
        /// 正文内容区 Div Title小图片
		/// </summary>
        public string PicContent;

		/// <summary>
        /// 左边迷你购物车Div Title小图片
		/// </summary>
        public string PicLeftCart;

		/// <summary>
        /// 左边新闻专区Div Title小图片
		/// </summary>
        public string PicLeftNews;

		/// <summary>
        /// 左边调查投票 Div Title小图片
		/// </summary>
        public string PicLeftPoll;

		/// <summary>
        ///  调查投票 Div Title小图片
		/// </summary>
        public string PicPoll;

        /// <summary>
        /// 左边友情链接 Div Title小图片
        /// </summary>
        public string PicLeftLink;

		/// <summary>
        /// 留言板 div Title小图片
		/// </summary>
        public string PicBulletin;

        /// <summary>
		/// 会员修改密码 div Title小图片
        /// </summary>
		public string PicChangePW;

        /// <summary>
        /// 匿名咨询div Title小图片
        /// </summary>
        public string PicGuest;

		/// <summary>
        /// 左边网站帮助div Title小图片
		/// </summary>
        public string PicLeftHelp;

		/// <summary>
        /// 网站帮助 div Title小图片
		/// </summary>
        public string PicHelp;

        /// <summary>
        /// 申请友情链接 div Title小图片
        /// </summary>
        public string PicLinkAdd;

		/// <summary>
        /// 友情链接 div Title小图片
		/// </summary>
        public string PicLink;

		/// <summary>
        /// 商品列表 div Title小图片
		/// </summary>
        public string PicProductList;

		/// <summary>
        /// 会员登录 div Title小图片
		/// </summary>
        public string PicLogin;

		/// <summary>
        /// 左边会员中心 div Title小图片
		/// </summary>
        public string PicLeftMemberCenter;

		/// <summary>
        /// 会员中心 div Title小图片
		/// </summary>
        public string PicMemberCenter;

		/// <summary>
        /// 我的订单 div Title小图片
		/// </summary>
        public string PicMemberOrder;

        /// <summary>
        /// 我的预存款 div Title小图片
        /// </summary>
        public string PicMemberBalance;

        /// <summary>
        /// 我的收藏夹 div Title小图片
        /// </summary>
        public string PicMemberFavorite;

        /// <summary>
        /// 我的账户 div Title小图片
        /// </summary>
        public string PicMemberInfo;

        /// <summary>
        /// 我的密码 div Title小图片
        /// </summary>
        public string PicMemberChangePassword;

        /// <summary>
        /// 退出 div Title小图片
        /// </summary>
        public string PicMemberLogout;

		/// <summary>
        /// 我的反馈 div Title小图片
		/// </summary>
        public string PicMemberFeedback;

		/// <summary>
        /// 左边我的反馈 div Title小图片
		/// </summary>
        public string PicLeftMemberFeedback;

		/// <summary>
        /// 找回密码 div Title小图片
		/// </summary>
        public string PicGetPassword;

		/// <summary>
        /// 新闻资讯 div Title小图片
		/// </summary>
        public string PicNews;

		/// <summary>
        /// 左边新闻列表 div Title小图片
		/// </summary>
        public string PicLeftNewList;

		/// <summary>
        ///  新闻列表 div Title小图片
		/// </summary>
        public string PicNewList;

		/// <summary>
        /// 新闻详情 div Title小图片
		/// </summary>
        public string PicNewDetails;

		/// <summary>
        /// 商品搜索 div Title小图片
		/// </summary>
        public string PicProductSearch;

		/// <summary>
		/// 会员注册 div Title小图片
		/// </summary>
		public string PicRegister;


	}
}
