/*
 * Prints the order list. On load it binds dgOrderList to the page of orders matching the condition
 * the list page stored in Session["keys"], and it leaves the grid unbound when none is stored. The
 * public helpers turn ids and amounts from a row into display text (names, amount due, manager,
 * status tags). Each helper looks its record up by parsing a string id, so a non-numeric id
 * throws.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class OrderListPrint : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Session["keys"]!=null)
				bind(Session["keys"].ToString());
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


		public void bind(String keys)
		{
			// The list page opens this page without Page or PageSize, so it prints the first 20
			// matching orders.
			int pageNo = 1,pageSize = 20,totalCount = 0;
			if(Request.QueryString["Page"]!=null)
                pageNo = int.Parse(Request.QueryString["Page"]);
			if(Request.QueryString["PageSize"]!=null)
				pageSize = int.Parse(Request.QueryString["PageSize"]);
			OrderDB odb = new OrderDB();
			DataTable dt=odb.SearchOrdersTable(pageNo, pageSize, keys, ref totalCount);
			dgOrderList.DataSource=dt;
			dgOrderList.DataBind();
		}

		public string GetPay(string total,string advance) 
		{
			// Amount due is total minus advance payment, with two decimals: 100.5 and 20 give
			// 80.50. Both must parse as decimals.
			return string.Format("{0:f}",(decimal.Parse(total)-decimal.Parse(advance)));
		}

		public string GetShippingName(string shippingID)
		{
			ShippingDB sdb = new ShippingDB();
			return sdb.GetShippingDetails(int.Parse(shippingID)).Name;
		}
		public string GetPaymentName(string paymentID)
		{
			PaymentDB pdb = new PaymentDB();
			return pdb.GetPaymentDetails(int.Parse(paymentID)).Name;
		}
		
		public string GetMemberName(string memberID)
		{
			MemberDB mdb = new MemberDB();
			return mdb.GetMemberDetails(int.Parse(memberID)).Name;
		}

		public string GetMember(string orderID)
		{
			// Returned unchanged when parsing or either lookup throws, since the catch swallows
			// every exception.
			string output = "未指定跟单员";
			OrderDB odb = new OrderDB();
			try
			{
				int memberID = odb.GetOrderManagerMemberID(int.Parse(orderID));
				MemberDB mdb = new MemberDB();
				output = mdb.GetMemberNameByMemberID(memberID);
			}
			catch
			{}
			return output;
		}

		public string GetStatus(string orderID)
		{
			OrderDB odb = new OrderDB();
			OrderDetails od = odb.GetOrderDetails(int.Parse(orderID));

			string output = "";
			// PayStatus and ShippingStatus count as done when above 0; each tag is blue when done
			// and red when not.
			output += od.IsConfirmed?"<font color=blue>[" + GetResourceString("OrderConfirmed") +  "]</font>":"<font color=red>[" + GetResourceString("OrderNotConfirmed") +  "]</font>";
			output += od.PayStatus>0?"<font color=blue>[" + GetResourceString("OrderPayed") +  "]</font>":"<font color=red>[" + GetResourceString("OrderNotPayed") +  "]</font>";
			output += od.ShippingStatus>0?"<font color=blue>[" + GetResourceString("OrderShipped") +  "]</font>":"<font color=red>[" + GetResourceString("OrderNotShipped") +  "]</font>";
			output += od.IsFinished?"<font color=blue>[" + GetResourceString("OrderFinished") +  "]</font>":"<font color=red>[" + GetResourceString("OrderNotFinished") +  "]</font>";
			// A cancelled order shows only the cancelled tag, replacing the four tags built above.
			if(od.IsCancelled)
				output = "[" + GetResourceString("OrderCancelled") +  "]";
			return output;
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
	}
}
