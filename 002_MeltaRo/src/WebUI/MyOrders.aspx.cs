/*
 * Lists the visitor's orders in a grid. When the OrderByMember setting is "1" or missing, a login
 * is required and the member's own orders are shown. Otherwise a visitor with no session can look
 * up one order by the OrderNo query value. Page_Load chooses between BindOrderList and
 * BindAnonymousOrderList on first display. The public helpers turn raw IDs and amounts from each
 * grid row into display text.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// MyOrders 的摘要说明。
	/// </summary>
	public class MyOrders : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.DropDownList ddlID;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSent;
        /// <summary>
        /// Loaded in Page_Load and read only for its html extension when building the home page
        /// URL.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Set to the session member object itself rather than reloaded from the database.
        /// </summary>
        public MemberDetails user = new MemberDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
		    ConfigDB configDB = new ConfigDB();
		    config = configDB.GetSystemConfig();
			// Carries the OrderNo query value into the login ReturnUrl so the member comes back to
			// the same order.
			string w = ( Request.QueryString["OrderNo"] == null ? "" : "?OrderNo=" + Request.QueryString["OrderNo"] );
			try 
			{
                // A missing OrderByMember setting makes ToString throw, and the catch then
                // requires a login regardless of the setting.
                if (ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1" && WebUtils.CurrentUser == null)
				{
                    string url = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyOrders.aspx" + w;
					Response.Redirect(url);
					return;
				}
			}
			catch 
			{
                if (WebUtils.CurrentUser == null)
				{
                    string url = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyOrders.aspx" + w;
					Response.Redirect(url);
					return;
				}
			}
			if ( WebUtils.CurrentUser != null )
			{
				user = WebUtils.CurrentUser;
				if (WebUtils.CurrentUser.Name == "anonymous")
				{
					string url1 = "default.aspx";
					if ( config.html != "" ) 
						url1 = "index." + config.html;
					Response.Write( GetResourceString("MsgPleaseSignInFirst") );
                    Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + url1));
				}
			}
			
			if(!IsPostBack)
			{
				BindAttributes();
				try
				{
                    // The same setting picks the binding: member-only mode always binds the member
                    // list, while open mode binds the anonymous lookup when no one is signed in. A
                    // missing setting falls to the catch and binds the member list.
                    if (ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1")
						BindOrderList();
					else
					{
                        if (WebUtils.CurrentUser != null)
							BindOrderList();
						else
							BindAnonymousOrderList();
					}
				}
				catch
				{
					BindOrderList();
				}
			}
		}
		private void BindAttributes()
		{
			// Assumes the grid defines at least six columns in this order.
			dgOrderList.Columns[0].HeaderText = GetResourceString("OrderNo");
			dgOrderList.Columns[1].HeaderText = GetResourceString("OrderTime");
			dgOrderList.Columns[2].HeaderText = GetResourceString("TotalPrice");
			dgOrderList.Columns[3].HeaderText = GetResourceString("TotalPay");
			dgOrderList.Columns[4].HeaderText = GetResourceString("OrderStatus");
			dgOrderList.Columns[5].HeaderText = GetResourceString("Handle");
		}
		private void BindOrderList()
		{
		    OrderDB _OrderDB  = new OrderDB(); 	
            DataTable dt = _OrderDB.GetOrdersTable(WebUtils.CurrentUser.MemberID);
			// With an OrderNo in the query, the member's full list is replaced by just the
			// matching order.
			if ( Request.QueryString["OrderNo"]!=null )
                dt = _OrderDB.GetOrdersTable(WebUtils.CurrentUser.MemberID, Request.QueryString["OrderNo"]);
			dgOrderList.DataSource = dt;
			dgOrderList.DataBind();
		}
		private void BindAnonymousOrderList()
		{
		    OrderDB _OrderDB = new OrderDB(); 	
			// With no order number, the grid is bound to an empty table and shows no rows.
			DataTable dt = new DataTable();
			if(Request.QueryString["OrderNo"]!=null&&Request.QueryString["OrderNo"].Trim()!="")
				dt = _OrderDB.GetOrdersTable( Request.QueryString["OrderNo"] );
			dgOrderList.DataSource = dt;
			dgOrderList.DataBind();
			for ( int i = 0; i<dgOrderList.Items.Count; i++ )
			{
				dgOrderList.Items[i].Attributes.Add( "onMouseOver", "this.style.backgroundColor='#EDF6FF'" );
				dgOrderList.Items[i].Attributes.Add( "onMouseOut", "this.style.backgroundColor='#ffffff'" );
			}
		
		}
		public string GetResourceString(string str)
		{
            return WebUtils.GetString(str);
		}
		public string GetShippingName(string shippingID)
		{
			ShippingDB _ShippingDB = new ShippingDB();
			return _ShippingDB.GetShippingDetails( int.Parse(shippingID) ).Name;
		}
		public string GetPaymentName(string paymentID)
		{
			PaymentDB _PaymentDB = new PaymentDB();
			string pay = "";
			// Payment ID "0" stands for paying from the advance balance rather than a stored
			// payment method.
			if ( paymentID == "0" )
				pay = GetResourceString("AdvancePayment");
			else
				pay = _PaymentDB.GetPaymentDetails( int.Parse(paymentID) ).Name;
			return pay;
		}
		public string GetPay( string total, string advance )
		{
			// Outstanding amount with two decimals, e.g. total "100" and advance "30.5" give
			// "69.50".
			return string.Format("{0:f}",decimal.Parse(total) - decimal.Parse(advance));
		}
		public string GetStatus(string orderID)
		{
			OrderDB _OrderDB = new OrderDB();
			OrderDetails _OrderDetails = _OrderDB.GetOrderDetails( int.Parse(orderID) );
			string status = "";
			// Builds four bracketed tags for confirmation, payment, shipping and completion. A
			// cancelled order discards them all and shows only the cancelled tag.
			status += _OrderDetails.IsConfirmed ? "["+GetResourceString("OrderConfirmed")+"]" : "["+GetResourceString("OrderNotConfirmed")+"]";
			status += _OrderDetails.PayStatus > 0 ? "["+GetResourceString("OrderPayed")+"]" : "["+GetResourceString("OrderNotPayed")+"]";
			status += _OrderDetails.ShippingStatus > 0 ?  "["+GetResourceString("OrderShipped")+"]" : "["+GetResourceString("OrderNotShipped")+"]";
			status += _OrderDetails.IsFinished ? "["+GetResourceString("OrderFinished")+"]" : "["+GetResourceString("OrderNotFinished")+"]";
			if ( _OrderDetails.IsCancelled )
				status = "["+GetResourceString("OrderCancelled")+"]";
			return status;
		}
		public string GetFeedback()
		{
			try
			{
				string str_feedback = "<table>";

				OrderReviewDB _OrderReviewDB = new OrderReviewDB();
				// Column 1 supplies the order link and number, and column 3 supplies the
				// HTML-encoded text. Any exception, including having no signed-in member, makes
				// the method return an empty string.
				System.Data.SqlClient.SqlDataReader dr = _OrderReviewDB.GetOrderReviewsReply( WebUtils.CurrentUser.MemberID );
				while ( dr.Read() )
				{
					string s = "<tr><td>○<a href='OrderFeedback.aspx?OrderID=" + dr[1] +"'>"+Server.HtmlEncode(dr[3].ToString())+ " ("+GetResourceString("OrderNo")+":"+dr[1]+")</a></td></tr>";
					str_feedback = str_feedback + s;
				}
				dr.Close();
				
				str_feedback = str_feedback + "<tr><td align=right><a href='OrderFeedback.aspx'>"+GetResourceString("More")+"</a></td></tr></table>";
				return str_feedback;
			}
			catch
			{
				return "";
			}
		}
        public string GetItemPic(string picMember, string title)
        {
            if (picMember.Trim() != "")
            {
                return "<img src=" + picMember +" border=0 alt=" +title+">";
            }
            else
            {
                return "<img src=images/items.gif border=0>";
            }
        }

		#region Web 窗体设计器生成的代码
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
	}
}
