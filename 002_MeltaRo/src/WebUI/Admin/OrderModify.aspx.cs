/*
 * Edits a single order. Page_Load checks the "OrderManage" right and loads the order and its items
 * for OrderID on every request, postbacks included, and builds the orderStatus tags. On first load
 * it also fills the checkboxes and text boxes and enables each checkbox by its OrderManage1 to
 * OrderManage5 right. btnSave_Click compares the stored order with the checkboxes to adjust member
 * score and stock. It then writes the edited fields and each item line from posted form fields,
 * checks stock warning levels, and redirects back here.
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
	public class OrderModify : AdminBase
	{
		protected System.Web.UI.WebControls.Repeater rptOrderItems;
		/// <summary>
		/// Loaded in Page_Load on every request with an OrderID, so BindTextBox, GetPay and
		/// btnSave_Click read the current stored order. It stays a new empty OrderDetails when
		/// OrderID is absent.
		/// </summary>
		public OrderDetails order = new OrderDetails();
		/// <summary>
		/// Status tags built in Page_Load with the same colour and cancel rules as the print page.
		/// </summary>
		public string orderStatus = "";
		private MemberDB memberDB = new MemberDB();
		private ShippingDB shippingDB = new ShippingDB();
		private PaymentDB paymentDB = new PaymentDB();
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.CheckBox cb1;
		protected System.Web.UI.WebControls.CheckBox cb2;
		protected System.Web.UI.WebControls.CheckBox cb3;
		protected System.Web.UI.WebControls.CheckBox cb4;
		protected System.Web.UI.WebControls.CheckBox cb5;
		protected System.Web.UI.WebControls.TextBox txtMessage;
		protected System.Web.UI.WebControls.TextBox txtDistributionmode;
		protected System.Web.UI.WebControls.TextBox txtPaymentmode;
		protected System.Web.UI.WebControls.TextBox txtProductPrice;
		protected System.Web.UI.WebControls.TextBox txtCustomItemPrice;
		protected System.Web.UI.WebControls.TextBox txtShipPrice;
		protected System.Web.UI.WebControls.TextBox txtTotalPrice;
		protected System.Web.UI.WebControls.TextBox txtAdvancePayment;
		protected System.Web.UI.WebControls.TextBox txtPaymentMoney;
		protected System.Web.UI.WebControls.TextBox txtBuyerName;
		protected System.Web.UI.WebControls.TextBox txtMemberName;
		protected System.Web.UI.WebControls.TextBox txtBuyerPhone;
		protected System.Web.UI.WebControls.TextBox txtBuyerEmail;
		protected System.Web.UI.WebControls.TextBox txtBuyerAddress;
		protected System.Web.UI.WebControls.TextBox txtBuyerPostalcode;
		protected System.Web.UI.WebControls.TextBox txtReceiverName;
		protected System.Web.UI.WebControls.TextBox txtReceiverPhone;
		protected System.Web.UI.WebControls.TextBox txtReceiverEmail;
		protected System.Web.UI.WebControls.TextBox txtReceiverAddress;
		protected System.Web.UI.WebControls.TextBox txtReceiverPostalcode;
		protected System.Web.UI.WebControls.TextBox txtRemark;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adb = new AdminDB();
			string power = adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power;
			// A plain substring test, so any power string containing "OrderManage" passes.
			if(power.IndexOf("OrderManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			
			if(Request.QueryString["OrderID"]!=null)
			{				
				OrderDB odb = new OrderDB();
				// OrderID must parse as an int; int.Parse throws otherwise.
				int orderID = int.Parse(Request.QueryString["OrderID"]);
				
				order = odb.GetOrderDetails(orderID);
                //绑定订单产品
				System.Data.SqlClient.SqlDataReader mySqlDataReader;
				mySqlDataReader = odb.GetOrderItems(orderID);
				rptOrderItems.DataSource=mySqlDataReader;
				rptOrderItems.DataBind();
				// DataBind reads every row, so the reader can be closed right after.
				mySqlDataReader.Close();

				orderStatus += order.IsConfirmed?"<font color=blue>[" + GetResourceString("OrderConfirmed") + "]</font>":"<font color=red>[" + GetResourceString("OrderNotConfirmed") + "]</font>";
				orderStatus += order.PayStatus>0?"<font color=blue>[" + GetResourceString("OrderPayed") + "]</font>":"<font color=red>[" + GetResourceString("OrderNotPayed") + "]</font>";
				orderStatus += order.ShippingStatus>0?"<font color=blue>[" + GetResourceString("OrderShipped") + "]</font>":"<font color=red>[" + GetResourceString("OrderNotShipped") + "]</font>";
				orderStatus += order.IsFinished?"<font color=blue>[" + GetResourceString("OrderFinished") + "]</font>":"<font color=red>[" + GetResourceString("OrderNotFinished") + "]</font>";
				if(order.IsCancelled)
					orderStatus = "[" + GetResourceString("OrderCancelled") + "]";
				
			}
		
			// Runs only on first load, so on postback the posted checkbox and text values reach
			// btnSave_Click instead of being reset from order.
			if(!this.IsPostBack)
			{
				cb1.Checked = order.IsConfirmed;
				cb2.Checked = order.PayStatus>0?true:false;
				cb3.Checked = order.ShippingStatus>0?true:false;
				cb4.Checked = order.IsFinished;
				cb5.Checked = order.IsCancelled;

				// Each checkbox is enabled only when its OrderManage1 to OrderManage5 name is
				// found in the power string; otherwise its Enabled state is left as it is.
				if(power.IndexOf("OrderManage1")>0)
					cb1.Enabled = true;
				if(power.IndexOf("OrderManage2")>0)
					cb2.Enabled = true;
				if(power.IndexOf("OrderManage3")>0)
					cb3.Enabled = true;
				if(power.IndexOf("OrderManage4")>0)
					cb4.Enabled = true;
				if(power.IndexOf("OrderManage5")>0)
					cb5.Enabled = true;

				// An order already marked shipped gets its shipping box disabled, so it cannot be
				// changed from this page.
				if(cb3.Checked)
					cb3.Enabled = false;

				BindTextBox();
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion


		public void BindTextBox()
		{
			// ShippingType and PaymentType are ids shown as names; btnSave_Click maps the edited
			// names back to ids.
			txtDistributionmode.Text = GetShippingName(order.ShippingType);
			txtPaymentmode.Text = GetPaymentName(order.PaymentType);

			txtProductPrice.Text = string.Format("{0:f}",order.ProductPrice);
			txtCustomItemPrice.Text = order.CustomItemPrice.ToString();
			txtShipPrice.Text = string.Format("{0:f}",order.ShipPrice);
			txtTotalPrice.Text = string.Format("{0:f}",order.TotalPrice);
			txtAdvancePayment.Text=string.Format("{0:f}",order.AdvancePayment);
			txtPaymentMoney.Text = GetPay();

			txtBuyerName.Text = order.BuyerName;
			txtMemberName.Text = GetMemberName(order.MemberID);
			txtBuyerPhone.Text = order.BuyerPhone;
			txtBuyerEmail.Text = order.BuyerEmail;
			txtBuyerAddress.Text = order.BuyerAddress;
			txtBuyerPostalcode.Text = order.BuyerPostalcode;


			txtReceiverName.Text = order.ReceiverName;
			txtReceiverPhone.Text = order.ReceiverPhone;
			txtReceiverEmail.Text = order.ReceiverEmail;
			txtReceiverAddress.Text = order.ReceiverAddress;
			txtReceiverPostalcode.Text = order.ReceiverPostalcode;
			txtRemark.Text=order.Remark;
		}

		public string bShow(object lee) 
		{
			return WebUtils.bShow(lee);
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public string GetProductNo(string id)
		{
			// Looks up the product by its parsed id and returns its product number.
			ProductDB odb = new ProductDB();
			ProductDetails pd = odb.GetProductDetails(int.Parse(id));
			return pd.ProductNo;
		}

		//return the item names
		public string GetItemNames(string orderProductID)
		{
			//select and bind all the items
			string output = "";
			OrderDB odb = new OrderDB();
			System.Data.SqlClient.SqlDataReader mySqlDataReader;
			mySqlDataReader = odb.GetOrderProductItems(int.Parse(orderProductID));
			// Builds one blue line per item. Column 4 is the item name, and a non-zero column 5 is
			// appended as an extra charge; no rows gives an empty string.
			if(mySqlDataReader.HasRows)
			{
				output = "<font color=blue>";
				while(mySqlDataReader.Read())
					output = output + mySqlDataReader.GetString(4) + (mySqlDataReader.GetDecimal(5)==0?"":"(加收 " +mySqlDataReader.GetDecimal(5).ToString()+ " 元)") + "<br>";
			}
			mySqlDataReader.Close();

			return output;
		}


		//return the member name
		public string GetMemberName(int memberID)
		{
			MemberDB mdb = new MemberDB();				
			return mdb.GetMemberDetails(memberID).Name;
		}

		//return the shipping name
		public string GetShippingName(int shippingID)
		{			
			ShippingDB sdb = new ShippingDB();
			return sdb.GetShippingDetails(shippingID).Name;
		}

		//return the payment name
		public string GetPaymentName(int paymentID)
		{
			PaymentDB pdb = new PaymentDB();
			string output = "";
			// Payment id 0 gets fixed text instead of a lookup.
			if(paymentID==0)
			{
				output = "预付款";
			}
			else
			{
				output = pdb.GetPaymentDetails(paymentID).Name;
			}
			return output;
		}

		public string GetIsDiscount(string isDiscount)
		{
			// Only the exact text "True" gives 是; anything else, null included, gives 否.
			if(isDiscount=="True")
				return "是";
			else
				return "否";
		}

		public string GetPay() 
		{
			// Amount due: total 150 and advance 50 give 100.00.
			decimal pay = order.TotalPrice-order.AdvancePayment;
			return (string.Format("{0:f}",pay));
		}

		public string GetManageHistory()
		{
			// Without an OrderID, fixed text is returned instead of the history.
			if(Request.QueryString["OrderID"]!=null)
			{				
				int orderID = int.Parse(Request.QueryString["OrderID"].ToString());
				OrderDB odb = new OrderDB();
				return odb.GetOrderManageHistory(orderID);
			}
			return "无订单处理记录";
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//save the order
			int orderID = int.Parse(Request.QueryString["OrderID"]);

			OrderDB odb = new OrderDB();
			// The stored order before this save; its flags are compared with the checkboxes to
			// decide score and stock changes.
			OrderDetails oldorder = odb.GetOrderDetails(orderID);

			//管理员
			AdminDB adb = new AdminDB();
			AdminDetails adetail = adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);

			//更改原有会员积分
			MemberDB mdb = new MemberDB();
			ProductDB pdb = new ProductDB();

			// Score is added when the order becomes finished and taken back when it becomes
			// unfinished; nothing changes when the box matches the stored state.
			if(oldorder.IsFinished==false && cb4.Checked==true)	mdb.UpdateMemberScore(order.MemberID,order.Score);
			if(oldorder.IsFinished==true && cb4.Checked==false)	mdb.UpdateMemberScore(order.MemberID,-order.Score);
			
			//已发货且未退货，改变库存
			if(oldorder.ShippingStatus != 2 && cb3.Checked == true)
			{				
				// Runs when the shipping box is ticked and the stored ShippingStatus is not 2.
				// Saving sets the status to 2, so a later save does not deduct stock again. For
				// each item whose ProductNo resolves to a product, storage drops by the quantity,
				// a storage record is added with -1 and the new stock level, and the sale count
				// rises.
				System.Data.SqlClient.SqlDataReader mySqlDataReader;
				mySqlDataReader = odb.GetOrderItems(orderID);
				while(mySqlDataReader.Read())
				{
					if(pdb.GetProductIDByNo(mySqlDataReader["ProductNo"].ToString())>0 )
					{
						//更新库存
						pdb.UpdateStorage(int.Parse(mySqlDataReader["ProductID"].ToString()),-int.Parse(mySqlDataReader["Quantity"].ToString()));
						//录进入库记录
						StorageDB sdb = new StorageDB();
                        string prodNo=pdb.GetProductNoByID(int.Parse(mySqlDataReader["ProductID"].ToString()));                        
						sdb.AddStorage(prodNo,int.Parse(mySqlDataReader["Quantity"].ToString()),-1,pdb.GetStorage(prodNo),WebUtils.CurrentUser.MemberID,
							System.DateTime.Now,"已发货");

						//更新销售数量
						pdb.UpdateSaleNum(int.Parse(mySqlDataReader["ProductID"].ToString()),int.Parse(mySqlDataReader["Quantity"].ToString()));
					}
				}
				mySqlDataReader.Close();
			}
			//未发货，退货，库存回退
			if(oldorder.ShippingStatus == 2 && cb3.Checked == false)
			{				
				// Runs when a stored ShippingStatus of 2 is unticked: storage and sale count move
				// back by each item's quantity, and no storage record is written.
				System.Data.SqlClient.SqlDataReader mySqlDataReader;
				mySqlDataReader = odb.GetOrderItems(orderID);
				while(mySqlDataReader.Read())
				{
					if(pdb.GetProductIDByNo(mySqlDataReader["ProductNo"].ToString())>0 )
					{
						//更新库存
						pdb.UpdateStorage(int.Parse(mySqlDataReader["ProductID"].ToString()), int.Parse(mySqlDataReader["Quantity"].ToString()));
						//更新销售数量
						pdb.UpdateSaleNum(int.Parse(mySqlDataReader["ProductID"].ToString()),-int.Parse(mySqlDataReader["Quantity"].ToString()));
					}
				}
				mySqlDataReader.Close();
			}

			// Member, payment and shipping are stored as ids found from the names typed in the
			// boxes. Pay and shipping states are written as 2 or 0, and the message is prefixed
			// with the editor's name and the time.
			odb.UpdateOrder(WebUtils.CurrentUser.MemberID,
				int.Parse(Request.QueryString["OrderID"]),
				mdb.GetMemberIDByName(txtMemberName.Text.Trim()),
				txtBuyerName.Text,txtBuyerPhone.Text, txtBuyerEmail.Text,txtBuyerAddress.Text, txtBuyerPostalcode.Text,
				txtReceiverName.Text,txtReceiverPhone.Text, txtReceiverEmail.Text,txtReceiverAddress.Text, txtReceiverPostalcode.Text,
				txtRemark.Text,
				decimal.Parse(txtTotalPrice.Text.Trim()),decimal.Parse(txtProductPrice.Text.Trim()),decimal.Parse(txtShipPrice.Text.Trim()),
				decimal.Parse(txtAdvancePayment.Text.Trim()),
				paymentDB.GetPayPaymentIDByName(txtPaymentmode.Text.Trim()),shippingDB.GetShippingIDByName(txtDistributionmode.Text.Trim()),
				cb5.Checked,cb1.Checked,(cb2.Checked?2:0),(cb3.Checked?2:0),
				cb4.Checked,
				"<font color=red>Modified By " + WebUtils.CurrentUser.Name +  "(" + System.DateTime.Now.ToString() +  ")</font><br>" + txtMessage.Text.Trim());
					
			// Form fields are numbered from 1 per repeater row (item1, quantity1, unitPrice1,
			// itemsPrice1). The line total is quantity times unit price plus items price: 3 ×
			// 10.00 + 2.00 = 32.00. A row whose fields fail to parse is skipped.
			for(int i = 0; i < rptOrderItems.Items.Count; i++)
			{
				try
				{
					decimal myTotalPrice = (int.Parse(Request.Form["quantity" + (i+1).ToString()]) * decimal.Parse(Request.Form["unitPrice" + (i+1).ToString()])) + decimal.Parse(Request.Form["itemsPrice" + (i+1).ToString()]);
					odb.UpdateOrderProduct(int.Parse(Request.Form["item" + (i+1).ToString()]),
						int.Parse(Request.Form["quantity" + (i+1).ToString()]),
						decimal.Parse(Request.Form["unitPrice" + (i+1).ToString()]),
						decimal.Parse(Request.Form["itemsPrice" + (i+1).ToString()]),myTotalPrice);
				}
				catch{}
			}

			//检查商品库存警戒
			System.Data.SqlClient.SqlDataReader mySqlDataReader2;
			// Re-reads the items after saving and emails config.Email when a product's Storage is
			// at or below MiniNum; MiniNum -1 turns the warning off. The body comes from email
			// details id 4, with [ProductName], [ProductID] and [Storage] filled in. Any failure
			// for one product is ignored.
			MeltaRo.Utility.ProductDetails pd;
			mySqlDataReader2 = odb.GetOrderItems(orderID);
			while(mySqlDataReader2.Read())
			{
				try
				{
					pd = pdb.GetProductDetails(int.Parse(mySqlDataReader2["ProductID"].ToString()));
					if(pd.MiniNum!=-1 && pd.Storage<=pd.MiniNum)
					{

						MeltaRo.Utility.EmailDB edb = new MeltaRo.Utility.EmailDB();
						MeltaRo.Utility.EmailDetails ed=edb.GetEmailDetails(4);

						WebUtils.SendEMail(config.Email,"商品库存警告",ed.Centent.Replace("[ProductName]",pd.Name)
							.Replace("[ProductID]",pd.ProductID.ToString())
							.Replace("[Storage]",pd.Storage.ToString()));
					}
				}
				catch{}
			}
			mySqlDataReader2.Close();

			Response.Write(WebUtils.ShowMsg("保存成功"));
			// Redirects back to this order with from=list, so the page reloads the saved values.
			Response.Write(WebUtils.Redirect("OrderModify.aspx?OrderID="+Request.QueryString["OrderID"]+"&from=list"));
		}
	}
}
