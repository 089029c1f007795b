/*
 * Cart checkout that needs no sign-in: the first request binds the top areas, their sub areas with
 * shipping prices, and the public payment methods. Shipping prices come from the cart's total
 * weight, price and quantity under the selected area's price expression. btnSave_Click validates
 * the form and records an unpaid order built from the current cart with member ID 0. It then shows
 * a success message on the same page.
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
	/// QuickCheckout 的摘要说明。
	/// </summary>
	public class QuickCheckout : System.Web.UI.Page
	{
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.TextBox txtRAddress;
		protected System.Web.UI.WebControls.TextBox txtRName;
		protected System.Web.UI.WebControls.TextBox txtREmail;
		protected System.Web.UI.WebControls.TextBox txtRPhone;
		protected System.Web.UI.WebControls.TextBox txtRPostalcode;
		protected System.Web.UI.WebControls.CheckBox cbxSame;
		protected System.Web.UI.WebControls.TextBox txtBAddress;
		protected System.Web.UI.WebControls.TextBox txtBName;
		protected System.Web.UI.WebControls.TextBox txtBEmail;
		protected System.Web.UI.WebControls.TextBox txtBPhone;
		protected System.Web.UI.WebControls.TextBox txtBPostalcode;
		protected System.Web.UI.WebControls.RadioButtonList rblShipping;
		protected System.Web.UI.WebControls.RadioButtonList rblPayment;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSave;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB ConfigDB = new MeltaRo.Utility.ConfigDB();
			// Loaded on every request because btnSave_Click reads ShopStop on postbacks.
			this.config = ConfigDB.GetSystemConfig();
			if(!IsPostBack)
			{
				this.btnSave.Attributes.Add("onclick", "javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', '订单处理中,请稍等...');");
				this.cbxSame.Attributes.Add("onClick","BuyerSame()");
				
				//绑定省市区州
				MeltaRo.Utility.ShippingAreaDB sa=new MeltaRo.Utility.ShippingAreaDB();
				SqlDataReader dr=sa.GetTopShippingAreas();
				this.ddlTopAreas.Items.Clear();
				while(dr.Read())
				{
					ListItem li=new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
					this.ddlTopAreas.Items.Add(li);
				}
				dr.Close();
				// Must follow the top list, since it reads the selected top area, here the first
				// item.
				BindShippingArea();
				BindPayment();
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Falls back to defaultCss when the member value is blank after trimming.
		/// </summary>
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}
		/// <summary>
		/// A blank picture gives the title as styled text; otherwise "a.gif" with title "News"
		/// gives an img tag with src a.gif and alt News.
		/// </summary>
		public string GetTitlePic(string picMember,string title)
		{
			if(picMember.Trim()=="")
			{

				return "<span class=tt>"+title+"</span>";
			}
			else
			{
				return "<img src="+picMember+" border=0 alt="+title+">";
			}
		}

		/// <summary>
		/// Rebuilds the sub areas of the selected top area, leaving the first current, then rebinds
		/// shipping because prices depend on the area.
		/// </summary>
		private void BindShippingArea()
		{
			MeltaRo.Utility.ShippingAreaDB shippingArea=new MeltaRo.Utility.ShippingAreaDB();
			int topAreaID=int.Parse(this.ddlTopAreas.SelectedItem.Value);
			SqlDataReader dr=shippingArea.GetSubAreas(topAreaID);
			this.ddlSubAreas.Items.Clear();
			while(dr.Read())
			{
				ListItem li=new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(li);
			}
			dr.Close();
			
			BindShippings();
		}

		/// <summary>
		/// Nothing is preselected, so the buyer must pick one or btnSave_Click stops at the payment
		/// check.
		/// </summary>
		private void BindPayment()
		{
			MeltaRo.Utility.PaymentDB paymentDB = new MeltaRo.Utility.PaymentDB();
			this.rblPayment.Items.Clear();
			SqlDataReader dr = paymentDB.GetPublicPayments();
			while(dr.Read())
			{
				ListItem li = new ListItem(dr.GetString(1)+"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(6),dr.GetInt32(0).ToString());
				this.rblPayment.Items.Add(li);
			}
			dr.Close();
		}

		/// <summary>
		/// Must run after both area lists are bound, since every price reads the current selection.
		/// </summary>
		private void BindShippings()
		{
			MeltaRo.Utility.ShippingDB shippingDB = new MeltaRo.Utility.ShippingDB();
			this.rblShipping.Items.Clear();
			SqlDataReader dr = shippingDB.GetShippings();
			while(dr.Read())
			{
				ListItem li=new ListItem(dr.GetString(1)+"[配送价格：￥<b>"+GetShippingPrice(dr.GetInt32(0))+"</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(3),dr.GetInt32(0).ToString());
				this.rblShipping.Items.Add(li);
			}
			dr.Close();
		}

		//获取运费
		public string GetShippingPrice(int shippingID)
		{
			// Sub area wins over top area when there are any. A cart of 3 items weighing 2.5 in
			// total is priced with weight 2.5, the cart's total price and quantity 3.
			MeltaRo.Utility.ShoppingCartDB shoppingCartDB=new MeltaRo.Utility.ShoppingCartDB();
			string cartID=shoppingCartDB.GetShoppingCartId();
			int countryID;
			if(this.ddlSubAreas.Items.Count>0)
				countryID=int.Parse(this.ddlSubAreas.SelectedValue);
			else
				countryID=int.Parse(this.ddlTopAreas.SelectedValue);
			MeltaRo.Utility.ShippingPriceDB shippingPriceDB=new MeltaRo.Utility.ShippingPriceDB();
			string express=shippingPriceDB.GetShippingPriceExpression(countryID,shippingID);
			decimal weight=shoppingCartDB.GetTotalWeight(cartID);
			decimal price=shoppingCartDB.GetTotalPrice(cartID);
			int quantity=shoppingCartDB.GetTotalQuantity(cartID);
			return shippingPriceDB.CountExpression(weight,price,quantity,express);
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
			this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
			this.ddlSubAreas.SelectedIndexChanged += new System.EventHandler(this.ddlSubAreas_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippingArea();
		}

		private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippings();
		}

		/// <summary>
		/// Each check writes a message and returns before anything is saved.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			//检验商店是否开门营业
			if(this.config.ShopStop)
			{
				Response.Write(WebUtils.ShowMsg(this.config.ShopStopWords));
				return;
			}
			//检验必填文本框
			if(this.txtRAddress.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("收货地点必填"));
				return;
			}
			if(this.txtRName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("收货人姓名必填"));
				return;
			}
			if(this.txtREmail.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("收货人Email必填"));
				return;
			}
			if(this.txtRPhone.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("收货人电话必填"));
				return;
			}
			if(this.rblShipping.SelectedIndex<0)
			{
				Response.Write(WebUtils.ShowMsg("请选择配送方式"));
				return;
			}
			if(this.rblPayment.SelectedIndex<0)
			{
				Response.Write(WebUtils.ShowMsg("请选择支付方式"));
				return;
			}
			string country;	
			if(this.ddlSubAreas.Items.Count>0)
				country=this.ddlSubAreas.SelectedItem.Text+",";
			else
				country="";
			// Stored as "top,sub,street" or "top,street".
			string receiverAddress=this.ddlTopAreas.SelectedItem.Text+","+country+this.txtRAddress.Text.Trim();
			string receiverName=this.txtRName.Text.Trim();
			string receiverEmail=this.txtREmail.Text.Trim();
			string receiverPhone=this.txtRPhone.Text.Trim();
			string receiverPostalcode=this.txtRPostalcode.Text.Trim();
			string buyerAddress=receiverAddress;
			string buyerName=receiverName;
			string buyerEmail=receiverEmail;
			string buyerPhone=receiverPhone;
			string buyerPostalcode=receiverPostalcode;
			// Buyer fields replace the receiver defaults only when cbxSame is unchecked.
			if(!this.cbxSame.Checked)
			{
				buyerAddress=this.txtBAddress.Text.Trim();
				buyerName=this.txtBName.Text.Trim();
				buyerEmail=this.txtBEmail.Text.Trim();
				buyerPhone=this.txtBPhone.Text.Trim();
				buyerPostalcode=this.txtBPostalcode.Text.Trim();
			}
			int topAreaID=int.Parse(this.ddlTopAreas.SelectedValue.Trim());

			if(this.ddlSubAreas.Items.Count==0)
			{
			}
			else
			{
				int SubAreaID=int.Parse(this.ddlSubAreas.SelectedValue.Trim());
			}
			int shippingID=int.Parse(this.rblShipping.SelectedValue);
			decimal shippingPrice=decimal.Parse(GetShippingPrice(shippingID));
			int paymentID=int.Parse(this.rblPayment.SelectedValue);
			// Typed line breaks are stored as HTML breaks.
			string remark=this.txtRemark.Text.Trim().Replace("\r\n","<br/>");
			decimal weight = 0;
			int quantity = 0;

			MeltaRo.Utility.ShippingAreaDB shippingArea=new MeltaRo.Utility.ShippingAreaDB();
			// The top area's Code is stored as the order's zip code.
			string zipCode=shippingArea.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;
			
			MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
			// 018 的 AddOrder：按购物车（CartType.Shop）生成订单并写入订单商品
			int payType=new MeltaRo.Utility.PaymentDB().GetPaymentDetails(paymentID).PayType;
			// Passes member ID 0, the current cart ID with CartType.Shop, and the chosen payment
			// method's own PayType.
			orderDB.AddOrder(0,new MeltaRo.Utility.ShoppingCartDB().GetShoppingCartId(),DateTime.Now,DateTime.Now.ToString(),buyerName,buyerPhone,buyerEmail,buyerAddress,buyerPostalcode,receiverName,receiverPhone,receiverEmail,receiverAddress,receiverPostalcode,remark,0,
				0,0,"0",0,0,paymentID,shippingID,quantity,weight,quantity,false,0,0,payType,(int)MeltaRo.Utility.ORDER_STATUS.NOT_PAY,"","",(int)MeltaRo.Utility.CartType.Shop,zipCode,"",0,"",0,(int)MeltaRo.Utility.OrderType.Product,"","","",false,0,false,(int)MeltaRo.Utility.AddMethodType.Directly,0,"",0,0);
			// No redirect follows; the same page redisplays with the message.
			Response.Write(WebUtils.ShowMsg("下单已成功！"));
		}

	}
}
