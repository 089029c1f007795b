/*
 * Admin page for viewing and changing the status of one order, chosen by the OrderID query string.
 * Page_Load checks the OrderManage power, loads the system config and the order, binds the order
 * lines, builds a status text and, on the first request only, copies the order flags into five
 * checkboxes. The public helpers turn stored IDs and values into display text. btnSave_Click
 * compares the stored order with the checkboxes to adjust member score and stock, saves the flags
 * with a log note, then mails a stock warning for low products.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// OrderModify 生成的类。
	/// </summary>
	public class OrderModify : Page
	{
		protected Repeater	rptOrderItems;
		protected Button	btnSave;
		/// <summary>
		/// cb1 to cb5 stand for confirmed, paid, shipped, archived and cancelled, in that order,
		/// both when filled in Page_Load and when read in btnSave_Click.
		/// </summary>
		protected CheckBox	cb1;
		protected CheckBox	cb2;
		protected CheckBox	cb3;
		protected CheckBox	cb4;
		protected CheckBox	cb5;
		protected TextBox	txtMessage;

		/// <summary>
		/// Default instances give GetPay and the page markup an object to read when no OrderID is
		/// given; Page_Load replaces them with the loaded data.
		/// </summary>
		public OrderDetails		order		= new OrderDetails();
		public ConfigDetails	config		= new ConfigDetails();
		/// <summary>
		/// Built in Page_Load from four flags: a confirmed, unpaid, unshipped, unarchived order
		/// gives [已确认][未付款][未发货][未归档], and a cancelled order shows only [已取消].
		/// </summary>
		public string			orderStatus = "";

		private void Page_Load(object sender, EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB ad=new AdminDB();
			//验证权限
			if( ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("OrderManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Ends the request so nothing below runs for a user without the OrderManage power.
				Response.End();
			}

			ConfigDB cDB=new ConfigDB();
			config=cDB.GetSystemConfig();

			if(Request.QueryString["OrderID"]!=null)
			{
				OrderDB oDB=new OrderDB();
				// int.Parse throws on a non-numeric OrderID.
				int orderID=int.Parse(Request.QueryString["OrderID"]);
				order = oDB.GetOrderDetails(orderID);

				SqlDataReader items = oDB.GetOrderItems(orderID);
				rptOrderItems.DataSource = items;
				rptOrderItems.DataBind();
				// The reader can be closed here because DataBind has already built the repeater
				// items from its rows.
				items.Close();

				orderStatus += (order.IsConfirmed)?"[已确认]":"[未确认]";
				// Payment and shipping count as done for any status above zero.
				orderStatus += ((order.PayStatus) > 0)?"[已付款]":"[未付款]";
				orderStatus += ((order.ShippingStatus) > 0)?"[已发货]":"[未发货]";
				orderStatus += (order.IsFinished)?"[已归档]":"[未归档]";
				if(order.IsCancelled) orderStatus = "[已取消]";
			}

			// Set only on the first request so that a postback keeps the admin's edits for
			// btnSave_Click to read.
			if (!IsPostBack)
			{
				cb1.Checked = order.IsConfirmed;
				cb2.Checked = ((order.PayStatus) > 0)?true:false;
				cb3.Checked = ((order.ShippingStatus) > 0)?true:false;
				cb4.Checked = order.IsFinished;
				cb5.Checked = order.IsCancelled;
			}
		}

		/// <summary>
		/// Takes an OrderProductID as text and lists that line's options in blue HTML, one per row
		/// from column 4; a non-zero amount in column 5, such as 2.50, adds (加收 2.50 元). With no
		/// rows it returns an empty string.
		/// </summary>
		public string GetItemNames(string orderProductID)
		{
			string itemNames="";

			OrderDB oDB=new OrderDB();
			SqlDataReader rd = oDB.GetOrderProductItems(int.Parse(orderProductID));
			if(rd.HasRows)
			{
				itemNames="<font color=blue>";
				while(rd.Read())	itemNames += rd.GetString(4) + ((rd.GetDecimal(5)==0)?"":"(加收 "+rd.GetDecimal(5).ToString()+" 元)") + "<br>";
			}
			rd.Close();
			return itemNames;
		}

		public string GetMemberName(int memberID)
		{
			MemberDB mDB =new MemberDB();
			return mDB.GetMemberDetails(memberID).Name;
		}

		public string GetShippingName(int shippingID)
		{
			ShippingDB sDB=new ShippingDB();
			return sDB.GetShippingDetails(shippingID).Name;
		}

		public string GetPaymentName(int paymentID)
		{
			PaymentDB pDB=new PaymentDB();
			return pDB.GetPaymentDetails(paymentID).Name;
		}

		public string GetIsDiscount(string isDiscount)
		{
			if(isDiscount == "True")
				return "是";
			else
				return "否";
		}
		
		public string GetPay()
		{
			// Amount still owed, shown with two decimals: a total of 120.5 with 20 paid in advance
			// gives 100.50.
			decimal pay = order.TotalPrice - order.AdvancePayment;
			return string.Format("{0:f}", pay);

		}

		/// <summary>
		/// Returns the stored handling log for the order, or a fixed no-records text when no
		/// OrderID is given.
		/// </summary>
		public string GetManageHistory()
		{
			if(Request.QueryString["OrderID"] != null)
			{
				int orderID = int.Parse(Request.QueryString["OrderID"].ToString());
				OrderDB oDB=new OrderDB();
				return oDB.GetOrderManageHistory(orderID);
			}
			return "无订单处理记录";
		}		
		
		#region Web 窗体设计器生成的代码

		protected override void OnInit(EventArgs e)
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
			this.btnSave.Click += new EventHandler(this.btnSave_Click);
			this.Load += new EventHandler(this.Page_Load);
		}

		#endregion

		private void btnSave_Click(object sender, EventArgs e)
		{
			int orderID = int.Parse(Request.QueryString["OrderID"]);
			OrderDB oDB=new OrderDB();
			// The stored order is read again so that score and stock change only when a checkbox
			// differs from the saved state.
			OrderDetails oOrder = oDB.GetOrderDetails(orderID);

			AdminDB ad=new AdminDB();
			AdminDetails adDetail=ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			//验证订单管理员权限
			if(adDetail.Flag==1)
			{
				if(oDB.GetOrderManagerMemberID(orderID)!=adDetail.MemberID)
				{
					Response.Write(WebUtils.ShowMsg("你没有管理此订单的权限"));
					return;
				}
			}

			MemberDB mDB=new MemberDB();
			ProductDB pDB=new ProductDB();

			// Uses the order loaded in Page_Load, which runs before this handler. The score is
			// added when the order becomes archived and taken back when it stops being archived.
			if(!oOrder.IsFinished && cb4.Checked)	mDB.UpdateMemberScore(order.MemberID,order.Score);	//如果修改为已完成,则更新会员积分
			if(oOrder.IsFinished && !cb4.Checked)	mDB.UpdateMemberScore(order.MemberID,-order.Score);	//如果修改为未完成,则归还会员积分

			// Shipped is stored as 2. Stock drops by each line's quantity only when an order
			// becomes shipped, and returns only when it stops being shipped; 3 units of a product
			// lower its storage by 3.
			if(oOrder.ShippingStatus!=2 && cb3.Checked)
			{	//如果设置为已发货，则扣减库存
				SqlDataReader rd = oDB.GetOrderItems(orderID);
				while(rd.Read())	pDB.UpdateStorage(int.Parse(rd["ProductID"].ToString()),-int.Parse(rd["Quantity"].ToString()));
				rd.Close();
			}
			if(oOrder.ShippingStatus==2 && !cb3.Checked)
			{	//如果撤消已发货，则恢复库存
				SqlDataReader rd = oDB.GetOrderItems(orderID);
				while(rd.Read())	pDB.UpdateStorage(int.Parse(rd["ProductID"].ToString()),int.Parse(rd["Quantity"].ToString()));
				rd.Close();
			}

			// Paid and shipped are saved as 2 or 0. The note starts with a red line that holds the
			// admin's name and the current time, followed by the typed message.
			oDB.UpdateOrder(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["OrderID"]),cb1.Checked,(cb2.Checked)?2:0,(cb3.Checked)?2:0,cb4.Checked,cb5.Checked,"<font color=red>Modified By " + WebUtils.CurrentUser.Name + "(" + System.DateTime.Now.ToString()+ ")</font><br>" + txtMessage.Text.Trim());
			//检查库存省及报警
			SqlDataReader reader=oDB.GetOrderItems(orderID);
			// Runs after the stock update, so the storage read here already includes the
			// deduction.
			while(reader.Read())
			{
				// If reading one product or sending its mail fails, the error is ignored and the
				// loop moves to the next line.
				try
				{
					ProductDetails d =  pDB.GetProductDetails(int.Parse(reader["ProductID"].ToString()));
					// A MiniNum of -1 turns the warning off. Otherwise a storage of 5 with a
					// MiniNum of 5 triggers a mail.
					if((d.MiniNum!=-1)&&(d.Storage<=d.MiniNum))
					{
						// The template's [ProductName], [ProductID] and [Storage] placeholders are
						// filled from the product and sent to the address in the system config.
						EmailDB eDB=new EmailDB();
						EmailDetails em=eDB.GetEmailDetails(4);	//管理员预设的警告邮件格式
						//发送邮件
						WebUtils.SendEMail(config.Email,"商品库存警告",em.Centent.Replace("[ProductName]",d.Name).Replace("[ProductID]",d.ProductID.ToString()).Replace("[Storage]",d.Storage.ToString()));
					}
				}
				catch{};
			}
			reader.Close();

			Response.Write(WebUtils.ShowMsg("保存成功"));
			// Reloads this order so the page shows the saved state.
			Response.Write(WebUtils.Redirect("OrderModify.aspx?OrderID="+Request.QueryString["OrderID"]));
		}
	}
}
