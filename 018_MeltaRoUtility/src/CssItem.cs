namespace MeltaRo.Utility
{
	/// <summary>
	/// CssItem 的摘要说明:Template的CSS样式配置项
	/// </summary>
	public class CssItem
	{
		/// <summary>
		/// 前台会员登录区的Div Css
		/// </summary>
		public string CssMember;

		/// <summary>
		/// 前台网站信息区 Div Css
		/// </summary>
		public string CssSiteInfo;

		/// <summary>
		/// 前台左边导航区的 Div Css
		/// </summary>
		public string CssLeftNav;

		/// <summary>
		/// 前台推荐商品区 Div Css
		/// </summary>
		public string CssPCommend;

		/// <summary>
		/// 前台热卖商品区 Div Css
		/// </summary>
		public string CssPHot;

		/// <summary>
		/// 前台最新商品区 Div Css
		/// </summary>
		public string CssPNew;

		/// <summary>
		/// 商品分类导航栏 Div Css
		/// </summary>
		public string CssCatNav;

		/// <summary>
		/// 子分类列表区的 Div Css
		/// </summary>
		public string CssSubCatList;

		/// <summary>
		/// 商品展示区 Div Css
		/// </summary>
		public string CssProduct;

		/// <summary>
		/// 正文内容区 Div Css
		/// </summary>
		public string CssContent;

		/// <summary>
		/// 左边迷你购物车Div css
		/// </summary>
		public string CssLeftCart;

		/// <summary>
		/// 左边新闻专区Div css
		/// </summary>
		public string CssLeftNews;

		/// <summary>
		/// 左边调查投票 Div css
		/// </summary>
		public string CssLeftPoll;

		/// <summary>
		///  调查投票 Div css
		/// </summary>
		public string CssPoll;

		/// <summary>
		/// 左边友情链接 Div css
		/// </summary>
		public string CssLeftLink;

		/// <summary>
		/// 留言板 div css
		/// </summary>
		public string CssBulletin;

		/// <summary>
		/// 会员修改密码 div css
		/// </summary>
		public string CssChangePW;

		/// <summary>
		/// 匿名咨询div css
		/// </summary>
		public string CssGuest;

		/// <summary>
		/// 左边网站帮助div css
		/// </summary>
		public string CssLeftHelp;

		/// <summary>
		/// 网站帮助 div css
		/// </summary>
		public string CssHelp;

		/// <summary>
		/// 申请友情链接 div css
		/// </summary>
		public string CssLinkAdd;

		/// <summary>
		/// 友情链接 div css
		/// </summary>
		public string CssLink;

		/// <summary>
		/// 商品列表 div css
		/// </summary>
		public string CssProductList;

		/// <summary>
		/// 会员登录 div css
		/// </summary>
		public string CssLogin;

		/// <summary>
		/// 左边会员中心 div css
		/// </summary>
		public string CssLeftMemberCenter;

		/// <summary>
		/// 会员中心 div css
		/// </summary>
		public string CssMemberCenter;

		/// <summary>
		/// 我的订单 div css
		/// </summary>
		public string CssMemberOrder;

		/// <summary>
		/// 我的预存款 div css
		/// </summary>
		public string CssMemberBalance;

		/// <summary>
		/// 我的收藏夹 div css
		/// </summary>
		public string CssMemberFavorite;

		/// <summary>
		/// 我的账户 div css
		/// </summary>
		public string CssMemberInfo;

		/// <summary>
		/// 我的密码 div css
		/// </summary>
		public string CssMemberChangePassword;

		/// <summary>
		/// 退出 div css
		/// </summary>
		public string CssMemberLogout;

		/// <summary>
		/// 我的反馈 div css
		/// </summary>
		public string CssMemberFeedback;

		/// <summary>
		/// 左边我的反馈 div css
		/// </summary>
		public string CssLeftMemberFeedback;

		/// <summary>
		/// 找回密码 div css
		/// </summary>
		public string CssGetPassword;

		/// <summary>
		/// 新闻资讯 div css
		/// </summary>
		public string CssNews;

		/// <summary>
		/// 左边新闻列表 div css
		/// </summary>
		public string CssLeftNewList;

		/// <summary>
		///  新闻列表 div css
		/// </summary>
		public string CssNewList;

		/// <summary>
		/// 新闻详情 div css
		/// </summary>
		public string CssNewDetails;

		/// <summary>
		/// 商品搜索 div css
		/// </summary>
		public string CssProductSearch;

		/// <summary>
		/// 会员注册
		/// </summary>
		public string CssRegister;






	}
}
