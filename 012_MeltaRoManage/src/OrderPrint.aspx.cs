/*
 * Prepares an order's data for a print page. It reads OrderID, fetches the related tables in one
 * DataSet, and fills public fields that the markup reads: the order, its invoice when one is
 * needed, flags for whether products and gifts exist, and the two repeaters. A missing ID or an
 * error code writes a message and ends the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.Manage
{
	public class OrderPrint : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		/// <summary>
		/// Public fields are read by the page markup; they keep these defaults when the matching
		/// data is absent.
		/// </summary>
		public OrderInfoDetails order = new OrderInfoDetails();
		public string orderStatus="";
		public string  tips="";
		public string payOnline="";
		public bool canCombine=false;
		public bool havePdt=false;
		public bool haveGift=false;
		protected System.Web.UI.WebControls.Repeater rptOrderItems;
		protected System.Web.UI.WebControls.Repeater rptGiftItems;		
		public OrderInvoiceDetails orderInvoice = new OrderInvoiceDetails();
		public DataTable dtSendCoupon;
		#region  加载

		protected void Page_Load(object sender, System.EventArgs e)
		{
			this.CheckManager();
			
			if(!IsPostBack)
			{
				// -1 means the OrderID parameter is missing or not a number.
				int orderID = Utils.ReqIntParams("OrderID",-1);
				if (orderID.Equals(-1))
				{
					Response.Write("订单不存在!");
					Response.End();
				}

				int retCode = 0;
				string retMessage = String.Empty;
				// The returned set must have at least six tables, because a ProductID relation
				// between table 2 and table 5 is added next, before retCode is checked.
				DataSet dataSet = OrderDB.GetOrderRelateInfo(orderID, 0, 2,ref retCode, ref retMessage);
				// 定义编号，方便关联
				dataSet.Relations.Add("relation", dataSet.Tables[2].Columns["ProductID"], dataSet.Tables[5].Columns["ProductID"], false);
				// 判断是否有错误
				if (retCode == 1)
				{
					Response.Write(retMessage);
					Response.End();
				}
				
				// Tables by position: 0 order, 1 invoice, 2 items, 3 gifts, 4 products, 5
				// comments.
				DataTable dtOrderDetails = dataSet.Tables[0];
				DataTable dtOrderInvoice = dataSet.Tables[1];
				DataTable dtOrderItems = dataSet.Tables[2];
				DataTable dtGiftItems = dataSet.Tables[3];
				DataTable dtProducts = dataSet.Tables[4];
				DataTable dtComment = dataSet.Tables[5];

				// 往Order对象填值
				order = OrderDB.GetOrderInfoDetails(dtOrderDetails);

				// 如需发票，往orderInvoice对象填值
				if (order.NeedInvoice)
				{
					// The invoice is filled only when the order needs one; otherwise orderInvoice
					// stays empty.
					orderInvoice = OrderInvoiceDB.GetOrderInvoiceDetails(dtOrderInvoice);
				}

				// 页面绑定	
				if(dtOrderItems.Rows.Count>0) havePdt=true;
				// The repeaters are bound even when empty; havePdt and haveGift let the markup
				// decide which sections to show.
				rptOrderItems.DataSource = dtOrderItems;
				rptOrderItems.DataBind();
				
				if(dtGiftItems.Rows.Count>0) haveGift=true;
				rptGiftItems.DataSource = dtGiftItems;
				rptGiftItems.DataBind();
			}
		}
		#endregion
	}
}
