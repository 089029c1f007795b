using System;
using System.Web;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 文件对照
	/// </summary>
	public class TransFile
	{
		/// <summary>
		/// 文件：Default
		/// </summary>
		public String Default;

		/// <summary>
		/// 文件：Index
		/// </summary>
		public String Index;

		/// <summary>
		/// 文件：List
		/// </summary>
		public String List;

		/// <summary>
		/// 文件：Show
		/// </summary>
		public String Show;

		/// <summary>
		/// 文件：Bulletin
		/// </summary>
		public String Bulletin;

		/// <summary>
		/// 文件：ChangePW
		/// </summary>
		public String ChangePW;

		/// <summary>
		/// 文件：Guest
		/// </summary>
		public String Guest;

		/// <summary>
		/// 文件：HelpList
		/// </summary>
		public String HelpList;

		/// <summary>
		/// 文件：Links
		/// </summary>
		public String Links;

		/// <summary>
		/// 文件：MemberCenter
		/// </summary>
		public String MemberCenter;

		/// <summary>
		/// 文件：MemberRegister
		/// </summary>
		public String MemberRegister;

		/// <summary>
		/// 文件：MyAdvancePayment
		/// </summary>
		public String MyAdvancePayment;

		/// <summary>
		/// 文件：MyFavorite
		/// </summary>
		public String MyFavorite;

		/// <summary>
		/// 文件：MyInfo
		/// </summary>
		public String MyInfo;

		/// <summary>
		/// 文件：MyOrders
		/// </summary>
		public String MyOrders;

		/// <summary>
		/// 文件：News
		/// </summary>
		public String News;

		/// <summary>
		/// 文件：NewsDetail
		/// </summary>
		public String NewsDetail;

		/// <summary>
		/// 文件：NewsList
		/// </summary>
		public String NewsList;

		/// <summary>
		/// 文件：Login
		/// </summary>
		public String Login;

		/// <summary>
		/// 文件：Search
		/// </summary>
		public String Search;

		/// <summary>
		/// 文件：DisplayLinkAdd
		/// </summary>
		public String LinkAdd;

		/// <summary>
		/// 文件：OrderFeedback
		/// </summary>
		public String OrderFeedback;

         /// <summary>
         /// 文件：MemberLostpass
         /// </summary>
         public String MemberLostpass;

         /// <summary>
         /// 文件：ModulesLoginForm
         /// </summary>
         public String ModulesLoginForm;

         /// <summary>
         /// 文件：ModulesNewProduct
         /// </summary>
         public String ModulesNewProduct;

         /// <summary>
         /// 文件：ModulesBulletin
         /// </summary>
         public String ModulesBulletin;

         /// <summary>
         /// 文件：ModulesCatNav
         /// </summary>
         public String ModulesCatNav;

         /// <summary>
         /// 文件：ModulesCommendProduct
         /// </summary>
         public String ModulesCommendProduct;

         /// <summary>
         /// 文件：ModulesHeader
         /// </summary>
         public String ModulesHeader;

         /// <summary>
         /// 文件：ModulesHelper
         /// </summary>
         public String ModulesHelper;

         /// <summary>
         /// 文件：ModulesHotProduct
         /// </summary>
         public String ModulesHotProduct;

         /// <summary>
         /// 文件：ModulesLeftNav
         /// </summary>
         public String ModulesLeftNav;

         /// <summary>
         /// 文件：ModulesLink
         /// </summary>
         public String ModulesLink;

         /// <summary>
         /// 文件：ModulesMemberMenu
         /// </summary>
         public String ModulesMemberMenu;

         /// <summary>
         /// 文件：ModulesNavBar
         /// </summary>
         public String ModulesNavBar;

         /// <summary>
         /// 文件：ModulesNewsList
         /// </summary>
         public String ModulesNewsList;

         /// <summary>
         /// 文件：ModulesPoll
         /// </summary>
         public String ModulesPoll;

         /// <summary>
         /// 文件：ModulesSmallCart
         /// </summary>
         public String ModulesSmallCart;
	}

	/// <summary>
	/// Css编辑项
	/// </summary>
	public class CssItem
	{
		/// <summary>
		/// Every field is a string that starts null. GetTemplateSettings(string) never creates a
		/// CssItem, so TemplateSettings.CssItems from that method is null and readers must allow
		/// for it.
		/// </summary>
		public String CssMember;
		public String CssSiteInfo;
		public String CssLeftNav;
		public String CssPCommend;
		public String CssPHot;
		public String CssPNew;
		public String CssCatNav;
		public String CssSubCatList;
		public String CssProduct;
		public String CssContent;
		public String CssLeftCart;
		public String CssLeftNews;
		public String CssLeftPoll;
		public String CssPoll;
		public String CssLeftLink;
		public String CssBulletin;
		public String CssChangePW;
		public String CssGuest;
		public String CssLeftHelp;
		public String CssHelp;
		public String CssLinkAdd;
		public String CssLink;
		public String CssProductList;
		public String CssLogin;
		public String CssLeftMemberCenter;
		public String CssMemberCenter;
		public String CssMemberOrder;
		public String CssMemberBalance;
		public String CssMemberFavorite;
		public String CssMemberInfo;
		public String CssMemberChangePassword;
		public String CssMemberLogout;
		public String CssMemberFeedback;
		public String CssLeftMemberFeedback;
		public String CssGetPassword;
		public String CssNews;
		public String CssLeftNewList;
		public String CssNewList;
		public String CssNewDetails;
		public String CssProductSearch;
		public String CssRegister;
	}
}
