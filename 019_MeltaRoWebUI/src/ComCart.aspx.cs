/*
 * Shows the logged-in member's shopping cart, split into ordinary products and gifts. Page_Load
 * sends anonymous visitors to the login page with a return URL; for a logged-in member it binds
 * both repeaters through BindComCart. Every cart query is scoped by the member ID and the order-ID
 * list that GetOrderIDs builds from the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	///  购物车
	/// </summary>
	public class ComCart : WebUIBase
	{ 
		/// <summary>
		/// Replaced with CurrentUser once the login check passes; until then it is an empty
		/// MemberDetails.
		/// </summary>
		public MemberDetails member=new MemberDetails();
		/// <summary>
		/// Product and gift quantities; both stay 0 until BindComCart runs.
		/// </summary>
		public int pnum=0;
		public int giftNum = 0;
		
		protected System.Web.UI.WebControls.Repeater rptShoppingCart;
		protected System.Web.UI.WebControls.Repeater rptGift;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// 需要登录才能查看购物车				
				if(CurrentUser != null && CurrentUser.Name != "anonymous")
				{
					member = CurrentUser;
				}
				else
				{
					string productUrl = "ComCart.aspx";
					if(!config.Static)
					{
						productUrl = "ComCart."+ config.html;
					}
					// Only the query string is URL-encoded, so the original parameters travel as
					// one value inside ReturnUrl. Response.Redirect ends the request.
					Response.Redirect("/" + ShopFolder+"Login.aspx?ReturnUrl=/"+ ShopFolder + productUrl + "?" + Server.UrlEncode(Request.QueryString.ToString()) );
					return;
				}
				
				BindComCart();
			}
		}
		#region 绑定购物车
		private void BindComCart()
		{
			OrderDB orderdb=new OrderDB();
			pnum = orderdb.GetQtyByPtype(CurrentUser.MemberID,GetOrderIDs(),(int)ProductSetType.Product);
			giftNum = orderdb.GetQtyByPtype(CurrentUser.MemberID,GetOrderIDs(),(int)ProductSetType.Gift);
			// Each repeater is bound only when its quantity is positive, so an empty section gets
			// no data source.
			if(pnum > 0)
			{
				rptShoppingCart.DataSource = new OrderDB().GetComCart(CurrentUser.MemberID,GetOrderIDs(),(int)ProductSetType.Product);
				rptShoppingCart.DataBind();
			}
			if(giftNum >0)
			{
				rptGift.DataSource = new OrderDB().GetComCart(CurrentUser.MemberID,GetOrderIDs(),(int)ProductSetType.Gift);
				rptGift.DataBind();
			}

		}

		private string GetOrderIDs()
		{
			string OrderIDs = "";
			// The two parameters are joined with a comma; for example, OrderID=3 and
			// chk_orders=5,6 give "3,5,6". With neither parameter present, the list is empty.
			if(Request.QueryString["OrderID"] != null)
			{
				OrderIDs += Request.QueryString["OrderID"];
			}
			if(Request.QueryString["chk_orders"]!=null&&Request.QueryString["chk_orders"]!="")
			{
				OrderIDs += "," + Request.QueryString["chk_orders"];
			}
			return OrderIDs;
		}

		public DataTable GetPresent(string productID)
		{
			return new OrderDB().GetComOrderPresents(CurrentUser.MemberID,GetOrderIDs(),productID);
		}

		#endregion		
	}
}
