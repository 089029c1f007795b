/*
 * Shows an order for printing, identified by the OrderID query value, after checking that it
 * belongs to the signed-in member. The order's product rows are bound to rptOrderItems. The public
 * helpers turn stored IDs and amounts into names, option lists and the amount still owed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// OrderPrint 的摘要说明。
	/// </summary>
	public class OrderPrint_aspx : System.Web.UI.Page
	{
		public MeltaRo.Utility.OrderDetails order = new MeltaRo.Utility.OrderDetails();
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		/// <summary>
		/// Filled only when an order loads, as the status text in square brackets.
		/// </summary>
		public string orderStatus="";
		protected System.Web.UI.WebControls.Repeater rptOrderItems;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				MeltaRo.Utility.ConfigDB ConfigDB = new MeltaRo.Utility.ConfigDB();
				this.config = ConfigDB.GetSystemConfig();
				// Without OrderID nothing is loaded and the empty default order stays.
				if(Request.QueryString["OrderID"]!=null)
				{
					MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
					int orderID=int.Parse(Request.QueryString["OrderID"]);
					this.order=orderDB.GetOrderDetails(orderID);
					//检验下该订单是否属于当前客户
					try
					{
						// The check applies when OrderByMember is "1"; any other value skips it.
						// If the setting is absent, the indexer returns null, ToString throws, and
						// the catch applies the same check unconditionally.
						if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1" && order.MemberID!=WebUtils.CurrentUser.MemberID)
						{
							Response.Write(WebUtils.ShowMsg(this.GetResourceString("MsgPleaseSignInFirst")));
							Response.Write(WebUtils.CloseWindow());
							return;
						}
					}
					catch
					{
						if(order.MemberID!=WebUtils.CurrentUser.MemberID)
						{
							Response.Write(WebUtils.ShowMsg(this.GetResourceString("MsgPleaseSignInFirst")));
							Response.Write(WebUtils.CloseWindow());
							return;
						}
					}
					// The reader is closed only after DataBind has read every row.
					SqlDataReader dr=orderDB.GetOrderItems(orderID,(int)MeltaRo.Utility.ProductSetType.Product,(int)MeltaRo.Utility.GiftGetType.None);
					this.rptOrderItems.DataSource=dr;
					this.rptOrderItems.DataBind();
					dr.Close();

					//标识订单状态
					// 018 的订单只有一个状态字段 Status，状态文字取 GetStatusString（同 OrderDetail）
					orderStatus+="["+orderDB.GetStatusString(order.OrderID,order.PayType,order.PaymentType,order.Status)+"]";
				}
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Each option row adds column 4, plus the CheckOut_AddPay text and the amount when column
		/// 5 is nonzero; no rows gives "".
		/// </summary>
		public string GetItemNames(string orderProductID)
		{
			string strValue="";
			MeltaRo.Utility.OrderDB orderDB=new MeltaRo.Utility.OrderDB();
			SqlDataReader dr=orderDB.GetOrderProductItems(int.Parse(orderProductID));
			if(dr.HasRows)
			{
				strValue="<font color=blue>";
				while(dr.Read())
				{
					strValue+=dr.GetString(4)+(dr.GetDecimal(5)==0?"":"("+GetResourceString("CheckOut_AddPay")+dr.GetDecimal(5).ToString()+" )")+"<br>";
				}
			}
			dr.Close();
			return strValue;
		}


		public string GetMemberName(int memberID)
		{
			MeltaRo.Utility.MemberDB memberDB=new MeltaRo.Utility.MemberDB();
			return memberDB.GetMemberDetails(memberID).Name;
		}


		public string GetShippingName(int shippingID)
		{
			MeltaRo.Utility.ShippingDB shippingDB=new MeltaRo.Utility.ShippingDB();
			return shippingDB.GetShippingDetails(shippingID).Name;
		}

		public string GetPaymentName(int paymentID)
		{
			MeltaRo.Utility.PaymentDB paymentDB=new MeltaRo.Utility.PaymentDB();
			return paymentDB.GetPaymentDetails(paymentID).Name;
		}

		/// <summary>
		/// Only "1" counts as yes.
		/// </summary>
		public string GetIsDiscount(string isDiscount)
		{
			if(isDiscount=="1")
				return GetResourceString("Yes");
			else
				return GetResourceString("No");
		}

		/// <summary>
		/// TotalPrice 200 and AdvancePayment 50 give "150.00".
		/// </summary>
		public string GetPay()
		{
			decimal payment=order.AdvancePayment;
			decimal pay=order.TotalPrice-payment;
			return string.Format("{0:f}",pay);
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
