/*
 * Sells one product, chosen by the pid query value, through an online payment order instead of the
 * shopping cart. Page_Load reloads settings, config and the product on every request, because the
 * shipping-price and order code in later handlers reads them. On the first request it also fills
 * the buyer and receiver boxes from the signed-in member's last address and binds the area,
 * shipping and payment lists. Changing an area list rebinds the lists below it. btnSave_Click
 * validates the form, records an unpaid order of quantity 1, then sends the browser to the URL
 * built by GetAliPayUrl.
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
	/// AliPay 的摘要说明。
	/// </summary>
	public class AliPay : System.Web.UI.Page
	{
		public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
		public MeltaRo.Utility.TemplateSettings settings = new MeltaRo.Utility.TemplateSettings();
		public MeltaRo.Utility.MemberDetails member = new MeltaRo.Utility.MemberDetails();
		MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
		/// <summary>
		/// Replaced on every request; GetShippingPrice, GetDiscountTotal and btnSave_Click price
		/// and describe the order from its Weight, MemberPrice, Score and ProductName.
		/// </summary>
		public MeltaRo.Utility.ProductDetails product = new MeltaRo.Utility.ProductDetails();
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
		protected System.Web.UI.WebControls.Repeater rptShoppingCart;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			MeltaRo.Utility.TemplateSettingDB Settings=new MeltaRo.Utility.TemplateSettingDB();
			this.settings=Settings.GetTemplateSettings(); 
			MeltaRo.Utility.ConfigDB ConfigDB = new MeltaRo.Utility.ConfigDB();
			this.config = ConfigDB.GetSystemConfig();
			// Without pid there is nothing to sell, so a script message and redirect are written
			// and no list is bound.
			if(Request.QueryString["pid"]==null)
			{
				Response.Write(WebUtils.ShowMsg("请选择需要购买的商品"));
				Response.Write(WebUtils.Redirect("Default.aspx"));
				return;
			}
			MeltaRo.Utility.ProductDB productDB = new MeltaRo.Utility.ProductDB();
			// Spaces are trimmed first; a pid that is not an integer makes int.Parse throw.
			this.product = productDB.GetProductDetails(int.Parse(Request.QueryString["pid"].Trim()));
			// Status -1 and IsForSale false both count as missing, so the buyer is sent away
			// before any order can be placed.
			if (this.product.Status==-1 || this.product.IsForSale==false)
			{
				Response.Write(WebUtils.ShowMsg("该商品不存在"));
				Response.Write(WebUtils.Redirect("Default.aspx"));
				return;
			}
			// Only the first request fills the boxes and lists; on postbacks the controls keep the
			// posted values, which btnSave_Click reads.
			if (!IsPostBack)
			{
				this.btnSave.Attributes.Add("onclick", "javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', '订单处理中,请稍等...');");
				
				this.cbxSame.Attributes.Add("onClick","BuyerSame()");   //客户地址与收货地址相同
				string[] AddressArray = new string[2];
				if(WebUtils.CurrentUser!=null)
				{
					this.member = WebUtils.CurrentUser;
					//默认最近使用的地址
					MeltaRo.Utility.MemberLastAddress mla = memberDB.GetMemberLastAddress(WebUtils.CurrentUser.MemberID);
					//买家资料在前，收货人在后
					this.txtBName.Text = mla.BuyerName;
					this.txtBEmail.Text = mla.BuyerEmail;
					this.txtBPhone.Text = mla.BuyerPhone;
					this.txtBPostalcode.Text = mla.BuyerPostalcode;
					this.txtBAddress.Text = mla.BuyerAddress;
					this.txtRName.Text = mla.ReceiverName;
					this.txtREmail.Text = mla.ReceiverEmail;
					this.txtRPhone.Text = mla.ReceiverPhone;
					this.txtRPostalcode.Text = mla.ReceiverPostalcode;
					// The stored address has the shape btnSave_Click writes: for "A,B,No. 5 Road"
					// the pieces are A, B and No. 5 Road, and only the last piece goes into the
					// street box.
					AddressArray = mla.ReceiverAddress.Split(new char[]{','});
					this.txtRAddress.Text = AddressArray[AddressArray.Length-1];
				}
				//绑定省市区州
				MeltaRo.Utility.ShippingAreaDB sa=new MeltaRo.Utility.ShippingAreaDB();
				SqlDataReader dr=sa.GetTopShippingAreas();
				this.ddlTopAreas.Items.Clear();
				while(dr.Read())
				{
					ListItem li=new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
					this.ddlTopAreas.Items.Add(li);
					//默认最近使用的地址
					if(WebUtils.CurrentUser!=null && dr.GetString(2).Trim()==AddressArray[0])
					{
						// The top area whose trimmed name equals the first address piece is
						// preselected; with no match the drop-down keeps its first item current.
						li.Selected=true;
					}
				}
				dr.Close();
				// The second piece, if any, preselects the sub area; this must follow the top list
				// because BindShippingArea reads its selection.
				BindShippingArea(AddressArray.Length>1?AddressArray[1]:"");
				BindPayment();
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Every payment item is marked selected as it is added, so a choice is already made when
		/// the page first shows.
		/// </summary>
		private void BindPayment()
		{
			MeltaRo.Utility.PaymentDB paymentDB = new MeltaRo.Utility.PaymentDB();
			this.rblPayment.Items.Clear();
			SqlDataReader dr = paymentDB.GetAliPayPayments();
			while(dr.Read())
			{
				ListItem li = new ListItem(dr.GetString(1)+"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(6),dr.GetInt32(0).ToString());
				this.rblPayment.Items.Add(li);
				li.Selected=true;
			}
			dr.Close();
		}

		private void BindShoppingCart()
		{
			MeltaRo.Utility.ShoppingCartDB shoppingCartDB=new MeltaRo.Utility.ShoppingCartDB();
			string cartId=shoppingCartDB.GetShoppingCartId();
			SqlDataReader dr=shoppingCartDB.GetItems(cartId);
			this.rptShoppingCart.DataSource=dr;
			this.rptShoppingCart.DataBind();
			dr.Close();
		}

		/// <summary>
		/// Preselects the sub area whose trimmed name equals oldAddress; an empty string matches
		/// none, leaving the first item current. It ends with BindShippings because every shipping
		/// price depends on the area now selected.
		/// </summary>
		private void BindShippingArea(string oldAddress)
		{
			MeltaRo.Utility.ShippingAreaDB shippingArea=new MeltaRo.Utility.ShippingAreaDB();
			int topAreaID=int.Parse(this.ddlTopAreas.SelectedItem.Value);
			SqlDataReader dr=shippingArea.GetSubAreas(topAreaID);
			this.ddlSubAreas.Items.Clear();
			while(dr.Read())
			{
				ListItem li=new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(li);
				if(dr.GetString(2).Trim()==oldAddress)
				{
					li.Selected=true;
				}
			}
			dr.Close();
			
			BindShippings();
		}


		/// <summary>
		/// Takes text and value from the reader's Name and ShippingAreaID columns, then recomputes
		/// shipping for the new area.
		/// </summary>
		private void BindShippingArea()
		{
			MeltaRo.Utility.ShippingAreaDB shippingArea=new MeltaRo.Utility.ShippingAreaDB();
			int topAreaID=int.Parse(this.ddlTopAreas.SelectedItem.Value);
			SqlDataReader dr=shippingArea.GetSubAreas(topAreaID);
			this.ddlSubAreas.DataSource=dr;
			this.ddlSubAreas.DataTextField="Name";
			this.ddlSubAreas.DataValueField="ShippingAreaID";
			this.ddlSubAreas.DataBind();

			dr.Close();
			
			BindShippings();
		}

		/// <summary>
		/// Must run after both area lists are bound, since each price reads the current area;
		/// column 0 is the shipping ID and the list value.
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
			// The expression is looked up for the sub area when the top area has any, otherwise
			// for the top area, and evaluated with the product's weight, its MemberPrice before
			// any group discount, and quantity 1. The string result is parsed back with
			// decimal.Parse in btnSave_Click.
			MeltaRo.Utility.ShoppingCartDB shoppingCartDB=new MeltaRo.Utility.ShoppingCartDB();
			int countryID;
			if(this.ddlSubAreas.Items.Count>0)
				countryID=int.Parse(this.ddlSubAreas.SelectedValue);
			else
				countryID=int.Parse(this.ddlTopAreas.SelectedValue);
			MeltaRo.Utility.ShippingPriceDB shippingPriceDB=new MeltaRo.Utility.ShippingPriceDB();
			string express=shippingPriceDB.GetShippingPriceExpression(countryID,shippingID);
			return shippingPriceDB.CountExpression(product.Weight,product.MemberPrice,1,express);
		}

		/// <summary>
		/// Each option row adds column 4 and, when column 5 is nonzero, a note with that extra
		/// charge; an empty items string or no rows yields "".
		/// </summary>
		public string GetItemNames(string items)
		{
			string strValue="";
			if(items.Length>0)
			{
				MeltaRo.Utility.ProductDB productDB=new MeltaRo.Utility.ProductDB();
				SqlDataReader dr=productDB.GetProductFieldItems(items);
				if(dr.HasRows)
				{
					strValue="<font color=blue>";
					while(dr.Read())
					{
						strValue+=dr.GetString(4)+(dr.GetDecimal(5)==0?"":"(加收 "+dr.GetDecimal(5).ToString()+" 元)")+"<br>";
					}
				}
				dr.Close();
			}
			return strValue;
		}
		
		//获取总的附属价格
		public decimal GetFieldItemPrice(string items)
		{
			MeltaRo.Utility.ShoppingCartDB cartDB = new MeltaRo.Utility.ShoppingCartDB();
			return cartDB.GetRecordItemPrice(items);
		}

		/// <summary>
		/// Returns a percent string passed on to AddOrder; "100" means full price, used for guests
		/// and for GroupId 0.
		/// </summary>
		public string GetDiscount()
		{
			if(WebUtils.CurrentUser==null)
				return "100";
			if(WebUtils.CurrentUser.GroupId==0)
			{
				return "100";
			}
			else
			{
				MeltaRo.Utility.MemberGroupDB memberGroupDB=new MeltaRo.Utility.MemberGroupDB();
				MeltaRo.Utility.MemberGroupDetails memberGroupDetails=memberGroupDB.GetMemberGroupDetails(WebUtils.CurrentUser.GroupId);
				return memberGroupDetails.Discount;
			}
		}

		/// <summary>
		/// With MemberPrice 200 and group discount "95", 200 * 95 / 100 = 190.
		/// </summary>
		public decimal GetDiscountTotal()
		{
			decimal discount=100;
			if(WebUtils.CurrentUser!=null && WebUtils.CurrentUser.GroupId!=0)
			{
				MeltaRo.Utility.MemberGroupDB memberGroupDB=new MeltaRo.Utility.MemberGroupDB();
				MeltaRo.Utility.MemberGroupDetails memberGroupDetails=memberGroupDB.GetMemberGroupDetails(WebUtils.CurrentUser.GroupId);
				discount=decimal.Parse(memberGroupDetails.Discount);
			}
			return this.product.MemberPrice*discount/100;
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

		/// <summary>
		/// A new top area changes both the sub areas and the shipping prices, so both are rebuilt.
		/// </summary>
		private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippingArea();
		}

		private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			BindShippings();
		}

		/// <summary>
		/// Each check below writes a script message and returns before anything is saved. Required
		/// boxes are tested for an exactly empty string, so a value of only spaces passes and is
		/// trimmed to empty later.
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
			// Stored as "top,sub,street" or "top,street", the form Page_Load splits to prefill the
			// next order.
			string receiverAddress=this.ddlTopAreas.SelectedItem.Text+","+country+this.txtRAddress.Text.Trim();
			string receiverName=this.txtRName.Text.Trim();
			string receiverEmail=this.txtREmail.Text.Trim();
			string receiverPhone=this.txtRPhone.Text.Trim();
			string receiverPostalcode=this.txtRPostalcode.Text.Trim();
			// Buyer details default to the receiver's and are replaced only when cbxSame is
			// unchecked.
			string buyerAddress=receiverAddress;
			string buyerName=receiverName;
			string buyerEmail=receiverEmail;
			string buyerPhone=receiverPhone;
			string buyerPostalcode=receiverPostalcode;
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
			// Recomputed from the chosen shipping ID with the area selected at click time, not
			// read from the list label.
			decimal shippingPrice=decimal.Parse(GetShippingPrice(shippingID));
			int paymentID=int.Parse(this.rblPayment.SelectedValue);
			string remark=this.txtRemark.Text.Trim();
			decimal discountTotal=GetDiscountTotal();
			// For example 190 + 10 = 200.
			decimal totalPrice=shippingPrice+discountTotal;

			decimal weight = this.product.Weight;
			int quantity = 1;
			// Points are credited only when MarkUnit is 1.
			int mark=this.config.MarkUnit==1?this.product.Score:0;

			MeltaRo.Utility.ShippingAreaDB shippingArea=new MeltaRo.Utility.ShippingAreaDB();
			// The top area's Code is stored as the zip code, whatever was typed in the postal code
			// box.
			string zipCode=shippingArea.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;

			int memberID;
			if(WebUtils.CurrentUser!=null)
				memberID=WebUtils.CurrentUser.MemberID;
			else
				memberID=0;
			MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
			// 018 的 AddOrder：CartType.Wholesale 时 cartID 为商品编号，按该商品生成一项订单商品
			int orderID=orderDB.AddOrder(memberID,this.product.ProductID.ToString(),DateTime.Now,DateTime.Now.ToString(),buyerName,buyerPhone,buyerEmail,buyerAddress,buyerPostalcode,receiverName,receiverPhone,receiverEmail,receiverAddress,receiverPostalcode,remark,totalPrice,
				discountTotal,0,GetDiscount(),shippingPrice,0,paymentID,shippingID,mark,weight,quantity,false,0,0,(int)MeltaRo.Utility.PAY_TYPE.ONLINE,(int)MeltaRo.Utility.ORDER_STATUS.NOT_PAY,"","",(int)MeltaRo.Utility.CartType.Wholesale,zipCode,"",0,"",0,(int)MeltaRo.Utility.OrderType.Product,"","","",false,0,false,(int)MeltaRo.Utility.AddMethodType.Directly,0,"",0,0);
			
			//将订单转换为支付宝订单,只能转给支付宝,否则无法完成回调
			MeltaRo.Utility.PaymentDB paymentDB=new MeltaRo.Utility.PaymentDB();
			MeltaRo.Utility.PaymentDetails paymentDetails=paymentDB.GetPaymentDetails(paymentID);
			MeltaRo.Utility.OnlinePayments onlinePayments = new MeltaRo.Utility.OnlinePayments();
			string aliPayUrl;
	 
			//成功支付宝顾客应得到的网址
			string AliPay_ID=paymentDetails.UserID;//支付宝商铺ID
			string AliPay_Key=paymentDetails.PrivateKey;//支付宝商铺密钥串
			string ShohoCho_ID="0001";//商户网站唯一订单号
			// The URL gets the order number, the discounted goods price, "0.00" and the shipping
			// price as two-decimal strings, and orderID last; Response.Redirect then ends the
			// request.
			string ShohoCho_Product=product.ProductName;//商品名称
			//标识订单所购的物品价格,运费价格并不包含在内
			aliPayUrl=onlinePayments.GetAliPayUrl(AliPay_ID,AliPay_Key,ShohoCho_ID,ShohoCho_Product,"订单："+orderDB.GetOrderNo(orderID)+"的费用："+"<br>商品价格："+discountTotal.ToString("0.00")+"<br>配送价格："+shippingPrice.ToString("0.00")+"<br>订单备注："+remark,orderDB.GetOrderNo(orderID).ToString(),discountTotal.ToString("0.00"),"0.00",shippingPrice.ToString("0.00"),orderID);
			//跳转至支付宝等待回调再将订单的状态更改为确认订单
			Response.Redirect(aliPayUrl);
		}
	}
}
