/*
 * Member dashboard page. A visitor with no current user is redirected to the login page with a
 * ReturnUrl pointing back here. A signed-in member's details are loaded into the public user
 * field. A member named "anonymous" instead gets a sign-in message and a script redirect to the
 * home page. The public helpers return counts, totals and order status text, and bind the order
 * and unreviewed-product grids. All of them read CurrentUser.MemberID, so they rely on Page_Load
 * having already redirected visitors with no user.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Interface;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// Summary description for MemberCenter.
	/// </summary>
	public class MemberCenter : WebUIBase
	{
		#region 定义控件
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.UserControl MemberBulletin1;
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.DataGrid dgPdtNotReview;
		#endregion

        /// <summary>
        /// This starts as an empty MemberDetails so that reads before loading do not hit null. It
        /// is filled only on the first, non-postback request.
        /// </summary>
        public MemberDetails user = new MemberDetails();

		#region 装载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect ends the request, so the code below only runs when a user is
			// present.
			if(CurrentUser == null)
			{
				// With a ShopFolder of "shop/", the target is
				// "Login.aspx?ReturnUrl=/shop/MemberCenter.aspx".
				string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MemberCenter.aspx";
				Response.Redirect(url);
			}
			if(!IsPostBack)
			{
                
				if (CurrentUser!=null)
				{
					user = ((new MemberDB()).GetMemberDetails(CurrentUser.MemberID));
					
					// A stored member named "anonymous" is treated as not signed in, even though a
					// user object exists.
					if(user.Name == "anonymous")
					{
						string returnUrl = "default.aspx";

						// When config.Static is set, the home page is "index." plus the configured
						// extension instead of default.aspx.
						if(config.Static)
							returnUrl = "index." + config.html;

						Response.Write(GetResourceString("MsgPleaseSignInFirst"));
						Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + returnUrl));
						// Ends the response so the dashboard is not rendered for the anonymous
						// member.
						Response.End();
					}
				}
			}
		}
		#endregion

		#region WEB 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
        #region 新留言
        /// <summary>
        /// 新留言数
        /// </summary>
        /// <returns></returns>
		public int GetNewMessageCount()
		{
			MessageDB messageDB = new MessageDB();

			// The count is taken for the current member on every call; it is not cached.
			return messageDB.GetNewMsgCount(CurrentUser.MemberID);
		}
		#endregion

		#region 取回复留言数
		//投诉回复数量
		public int GetComplaintReplyCount()
		{
			ComplaintDB complaintDB = new ComplaintDB();
			return complaintDB.GetComplaintReplyCount(CurrentUser.MemberID);
		}
		#endregion

		#region 未完成订单数
		public int GetNotFinishedOrderCount()
		{
			// The false flag asks for unfinished orders; GetFinishedOrderCount passes true for
			// finished ones.
			return ((new MemberDB()).GetMemberOrderCount(CurrentUser.MemberID, false));
		}
		#endregion

		#region 取回完成的订单数
		public int GetFinishedOrderCount()
		{
			return ((new MemberDB()).GetMemberOrderCount(CurrentUser.MemberID, true));
		}
		#endregion			
			
		#region	 取消费总额
		//时间单位为年
		public decimal GetYearBuyTotal(int yearcount)
		{
			return	((new MemberDB()).GetMemberYearBuyTotal(CurrentUser.MemberID, yearcount));
		}
		#endregion
		
		#region 绑定订单
		public void BindOrders(int topNum)
		{
			OrderDB orderDB = new OrderDB();
			dgOrderList.DataSource = orderDB.GetOrdersTable(CurrentUser.MemberID,topNum);
			dgOrderList.DataBind();
		}
		#endregion

		#region 取订单状态
		public string GetStatus(string orderID)
		{
			OrderDB orderDB = new OrderDB();
			// orderID arrives as text and is converted with int.Parse, so a non-numeric value
			// throws a FormatException.
			OrderDetails orderOne = orderDB.GetOrderDetails(int.Parse(orderID));
			// The status text is wrapped in square brackets; a status text S becomes "[S]".
			string status = "[" + orderDB.GetStatusString(orderOne.OrderID,orderOne.PayType,orderOne.PaymentType,orderOne.Status) + "]";

			return status;
		}
		#endregion

		#region 绑定未评论的产品
		public void BindNoReviewPdts()
		{
			ProductReviewDB productReviewDB = new ProductReviewDB();
			// Lists the current member's products that have no review yet, for the dgPdtNotReview
			// grid.
			DataTable dt = productReviewDB.GetNotReviewProduct(CurrentUser.MemberID);
			dgPdtNotReview.DataSource = dt;
			dgPdtNotReview.DataBind();
		}
		#endregion
	}
}
