/*
 * Holds a flat set of public string fields with no methods, constructor or initial values, so
 * every field reads null until the code that fills an instance assigns it.
 */
namespace MeltaRo.Utility
{
	/// <summary>
	/// An instance is shared by reference, so a field set through one holder is seen by every other
	/// holder of the same object.
	/// </summary>
	public class PicItem
	{
		/// <summary>
		/// Nothing here checks or links the fields' values, so any subset of them may be set.
		/// </summary>
		public string PicNavSeparator;
		public string PicMember;
		public string PicSiteInfo;
		public string PicLeftNav;
		public string PicPCommend;
		public string PicPHot;
		public string PicPNew;
		public string PicCatNav;
		public string PicCatOpen;
		public string PicCatClose;
		public string PicSubCatList;
		public string PicProduct;
		public string PicHelpOpen;
		public string PicHelpClose;
		public string PicCartClear;
		public string PicCartChange;
		public string PicCartContinue;
		public string PicCartNext;
		public string PicContent;
		public string PicLeftCart;
		public string PicLeftNews;
		public string PicLeftPoll;
		public string PicPoll;
		public string PicLeftLink;
		public string PicBulletin;
		public string PicChangePW;
		public string PicGuest;
		public string PicLeftHelp;
		public string PicHelp;
		public string PicLinkAdd;
		public string PicLink;
		public string PicProductList;
		public string PicLogin;
		public string PicLeftMemberCenter;
		public string PicMemberCenter;
		public string PicMemberOrder;
		public string PicMemberBalance;
		public string PicMemberFavorite;
		public string PicMemberInfo;
		public string PicMemberChangePassword;
		public string PicMemberLogout;
		public string PicMemberFeedback;
		public string PicLeftMemberFeedback;
		public string PicGetPassword;
		public string PicNews;
		public string PicLeftNewList;
		public string PicNewList;
		public string PicNewDetails;
		public string PicProductSearch;
		public string PicRegister;
	}
}
