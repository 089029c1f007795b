using System;
namespace MeltaRo.Utility
{
	/// <summary>
	/// TransFile 的摘要说明：文件转移表
	/// </summary>
	public class TransFile
	{
		/// <summary>
		/// default.aspx
		/// </summary>
		public string Default;

		/// <summary>
		/// index.aspx
		/// </summary>
		public string Index;

		/// <summary>
		/// list.aspx
		/// </summary>
		public string List;

		/// <summary>
		/// show.aspx
		/// </summary>
		public string Show;

		/// <summary>
		/// bulletin.aspx
		/// </summary>
		public string Bulletin;

		/// <summary>
		/// changepw.aspx
		/// </summary>
		public string ChangePW;

		/// <summary>
		/// Guest.aspx
		/// </summary>
		public string Guest;

		/// <summary>
		/// Help.aspx
		/// </summary>
		public string HelpList;

		/// <summary>
		/// Links.aspx
		/// </summary>
		public string Links;

		/// <summary>
		/// MemberCenter.aspx
		/// </summary>
		public string MemberCenter;

		/// <summary>
		/// MemberRegister.aspx
		/// </summary>
		public string MemberRegister;

		/// <summary>
		/// MyAdvancePayment.aspx
		/// </summary>
		public string MyAdvancePayment;

		/// <summary>
		/// MyFavorite.aspx
		/// </summary>
		public string MyFavorite;

		/// <summary>
		/// MyInfo.aspx
		/// </summary>
		public string MyInfo;

		/// <summary>
		/// MyOrders.aspx
		/// </summary>
		public string MyOrders;

		/// <summary>
		/// News.aspx
		/// </summary>
		public string News;

		/// <summary>
		/// NewsDetail.aspx
		/// </summary>
		public string NewsDetail;

		/// <summary>
		/// NewsList.aspx
		/// </summary>
		public string NewsList;

		/// <summary>
		/// login.aspx
		/// </summary>
		public string Login;

		/// <summary>
		/// search.aspx
		/// </summary>
		public string Search;

		/// <summary>
		/// LinkAdd.aspx
		/// </summary>
		public string LinkAdd;

		/// <summary>
		/// OrderFeedback.aspx
		/// </summary>
		public string OrderFeedback;

		/// <summary>
		/// MemberLostpass.aspx
		/// </summary>
		public string MemberLostpass;

		/// <summary>
		/// modules/LoginForm.aspx
		/// </summary>
		public string ModulesLoginForm;

		/// <summary>
		/// modules/NewProduct.aspx
		/// </summary>
		public string ModulesNewProduct;

		/// <summary>
		/// modules/Bulletin.aspx
		/// </summary>
		public string ModulesBulletin;

		/// <summary>
		/// modules/CatNav.aspx
		/// </summary>
		public string ModulesCatNav;

		/// <summary>
		/// modules/CommendProduct.aspx
		/// </summary>
		public string ModulesCommendProduct;

		/// <summary>
		/// modules/Header.aspx
		/// </summary>
		public string ModulesHeader;

		/// <summary>
		/// modules/Helper.aspx
		/// </summary>
		public string ModulesHelper;

		/// <summary>
		/// modules/HotProduct.aspx
		/// </summary>
		public string ModulesHotProduct;

		/// <summary>
		/// modules/LeftNav.aspx
		/// </summary>
		public string ModulesLeftNav;

		/// <summary>
		/// modules/Link.aspx
		/// </summary>
		public string ModulesLink;

		/// <summary>
		/// modules/MemberMenu.aspx
		/// </summary>
		public string ModulesMemberMenu;

		/// <summary>
		/// modules/NavBar.aspx
		/// </summary>
		public string ModulesNavBar;

		/// <summary>
		/// modules/NewsList.aspx
		/// </summary>
		public string ModulesNewsList;

		/// <summary>
		/// modules/Poll.aspx
		/// </summary>
		public string ModulesPoll;

		/// <summary>
		/// modules/SmallCart.aspx
		/// </summary>
		public string ModulesSmallCart;
	}
}
