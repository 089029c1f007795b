/*
 * Builds a one-page checkout form. On first load it fills the top-level shipping areas, then the
 * sub-areas of the selected top area, then the shipping methods priced for that area, and finally
 * the payment methods. Changing either area list rebinds the lists that depend on it, so shipping
 * prices always follow the chosen area. On submit it checks that the shop is open and that the
 * required receiver fields and choices are set, builds the receiver and buyer details, recomputes
 * the shipping cost, resolves an agent number and stores the order through OrderDB.AddOrder,
 * writing every message straight to the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// QuickCheckout 的摘要说明。
	/// </summary>
	public class QuickCheckout : System.Web.UI.Page
	{
		/// <summary>
		/// This initial value is replaced in Page_Load on every request, so the handlers always see
		/// the shop settings freshly read from ConfigDB.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();//商城信息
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
			//读商城数据
			MeltaRo.Utility.ConfigDB configdb=new MeltaRo.Utility.ConfigDB();
			// This runs on postbacks too, because btnSave_Click reads config.ShopStop and
			// config.ShopStopWords.
			config=configdb.GetSystemConfig();

			if(!IsPostBack)
			{
                this.btnSave.Attributes.Add("onclick", "javascript:PleaseWait('pleaseWaitButtonDiv_PleaseWaitButton1', 'pleaseWaitButtonDiv2_PleaseWaitButton1', '订单处理中,请稍等...');");
				//配送地区
				this.cbxSame.Attributes.Add("onClick","BuyerSame()");//选中同收货地区Js
				ShippingAreaDB shippingAreaDB=new ShippingAreaDB();
				// In each reader row, column 0 is the area ID (used as the item value) and column
				// 1 is its display name.
				SqlDataReader shippingAreaReader=shippingAreaDB.GetTopShippingAreas();
				this.ddlTopAreas.Items.Clear();
				while(shippingAreaReader.Read())
				{
					ListItem item=new ListItem(shippingAreaReader.GetString(1),shippingAreaReader.GetInt32(0).ToString());
					this.ddlTopAreas.Items.Add(item);
				}
				// The reader is closed before BindShippingArea opens further readers.
				shippingAreaReader.Close();
				// Order matters: BindShippingArea reads ddlTopAreas.SelectedItem, so the top list
				// must be filled first, and an empty top list leaves SelectedItem null.
				BindShippingArea();
				
				//支付方式
				BindPayment();
			}
		}

        public string GetResourceString(string str)
        {

            return WebUtils.GetString(str);
        }

		/// <summary>
		/// Returns defaultCss when cssMember is empty or whitespace; a null cssMember throws at
		/// Trim.
		/// </summary>
		public string GetFrameCss(string cssMember, string defaultCss)
		{
			
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
				
		}
		
		/// <summary>
		/// A non-blank picture path gives an img tag with the title as alt text; otherwise the
		/// title is wrapped in a span with class tt.
		/// </summary>
		public string GetTitlePic(string picMember, string title)
		{
			if(picMember.Trim()!="")
				return "<img src=" + picMember + " border=0 alt=" + title + ">";
			else
				return "<span class=tt>"+ title + "</span>";
				
		}
		
		/// <summary>
		/// 配送地区
		/// </summary>
		private void BindShippingArea()
		{
			ShippingAreaDB shippingAreaDB=new ShippingAreaDB();
			// The value is the top-area ID taken from reader column 0 when the list was filled.
			int areaID=int.Parse(this.ddlTopAreas.SelectedItem.Value);
			SqlDataReader shippingAreaReader=shippingAreaDB.GetSubAreas(areaID);
			this.ddlSubAreas.Items.Clear();
			while(shippingAreaReader.Read())
			{
				ListItem item=new ListItem(shippingAreaReader.GetString(1),shippingAreaReader.GetInt32(0).ToString());
				this.ddlSubAreas.Items.Add(item);
			}
			shippingAreaReader.Close();
			
			// Shipping prices depend on the selected area, so the shipping methods are rebound
			// every time the sub-areas change.
			BindShippings();
		}
		
		/// <summary>
		/// 支付方式
		/// </summary>
		private void BindPayment()
		{
			PaymentDB paymentDB=new PaymentDB();
			this.rblPayment.Items.Clear();
			SqlDataReader paymentReader=paymentDB.GetPublicPayments();
			while(paymentReader.Read())
			{
				// The item text is the name from column 1, then a line break and the indented
				// description from column 6, rendered as HTML; the value is the payment ID from
				// column 0.
				ListItem item=new ListItem(paymentReader.GetString(1)+"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+paymentReader.GetString(6),paymentReader.GetInt32(0).ToString());
				this.rblPayment.Items.Add(item);
			}
			paymentReader.Close();
		}
		
		/// <summary>
		/// 配送方式与配送价格
		/// </summary>
		private void BindShippings()
		{
			ShippingDB shippingDB=new ShippingDB();
			this.rblShipping.Items.Clear();
			SqlDataReader shippingReader=shippingDB.GetShippings();
			while(shippingReader.Read())
			{
				// For each method, GetShippingPrice is called with its ID from column 0, so the
				// cart totals are queried once per method; the text shows column 1, the computed
				// price and column 3.
				ListItem item=new ListItem(shippingReader.GetString(1)+"[配送价格：￥<b>"+GetShippingPrice(shippingReader.GetInt32(0))+"</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+shippingReader.GetString(3),shippingReader.GetInt32(0).ToString());
				this.rblShipping.Items.Add(item);
			}
			shippingReader.Close();
		}
		
		/// <summary>
		/// 得到配送方式费用
		/// </summary>
		/// <returns></returns>
		public string GetShippingPrice(int shippingID)
		{
			ShoppingCartDB sc=new ShoppingCartDB();
			string shoppingCartID=sc.GetShoppingCartId();
			int shippingAreaID=0;
			// The sub-area is used when the sub list has items, otherwise the top area, so top
			// areas without sub-areas can still be priced; btnSave_Click applies the same rule.
			if(this.ddlSubAreas.Items.Count>0)
				shippingAreaID=int.Parse(this.ddlSubAreas.SelectedValue);
			else
				shippingAreaID=int.Parse(this.ddlTopAreas.SelectedValue);
				
			ShippingPriceDB shippingPriceDB=new ShippingPriceDB();
			string shippingPriceExpression=shippingPriceDB.GetShippingPriceExpression(shippingAreaID,shippingID);
			// The price expression stored for this area and method is evaluated by CountExpression
			// using the cart's total weight, price and quantity; the resulting string is shown in
			// the list and parsed as a decimal when saving.
			string price=shippingPriceDB.CountExpression(sc.GetTotalWeight(shoppingCartID),sc.GetTotalPrice(shoppingCartID),sc.GetTotalQuantity(shoppingCartID),shippingPriceExpression);
			return price;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent attaches the handlers during Init, which runs before Load, so
			// Page_Load is subscribed in time.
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
			// Clearing and refilling the sub-areas also rebinds the shipping methods, which drops
			// any shipping method already selected.
			BindShippingArea();
		}

		private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only the shipping prices depend on the sub-area, so the sub-area list itself is left
			// unchanged.
			BindShippings();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{			
			// The checks run in this order and only the first failing one is reported; the postal
			// code, remark and buyer fields are not required.
			if(config.ShopStop)
				Response.Write(WebUtils.ShowMsg(config.ShopStopWords));
			else if(this.txtRAddress.Text=="")
				Response.Write(WebUtils.ShowMsg("收货地点必填"));
			else if(this.txtRName.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人姓名必填"));
			else if(this.txtREmail.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人Email必填"));
			else if(this.txtRPhone.Text=="")
				Response.Write(WebUtils.ShowMsg("收货人电话必填"));
			else if(this.rblShipping.SelectedIndex<0)
				Response.Write(WebUtils.ShowMsg("请选择配送方式"));
			else if(this.rblPayment.SelectedIndex<0)
				Response.Write(WebUtils.ShowMsg("请选择支付方式"));
			else
			{
				string subArea="";
				if(this.ddlSubAreas.Items.Count>0)
					subArea=this.ddlSubAreas.SelectedItem.Text+",";
				// For example, top "A", sub "B" and address "x" give "A,B,x"; when there are no
				// sub-areas the result is "A,x".
				string raddress=this.ddlTopAreas.SelectedItem.Text+","+subArea+this.txtRAddress.Text.Trim();//收件地址
				
				string rname=this.txtRName.Text.Trim();//收件人
				string remail=this.txtREmail.Text.Trim();//收件人邮箱
				string rphone=this.txtRPhone.Text.Trim();//收件人电话
				string rpostalcode=this.txtRPostalcode.Text.Trim();//收件人邮编
			
				string baddress=raddress;//付款地址
				string bname=rname;//付款人
				string bemail=remail;//付款人邮箱
				string bphone=rphone;//付款人电话
				string bpostalcode=rpostalcode;//付款人邮编
				// When the checkbox is cleared, the buyer fields come from their own text boxes
				// and are not checked for emptiness.
				if(cbxSame.Checked==false)
				{
					baddress=this.txtBAddress.Text.Trim();
					bname=this.txtBName.Text.Trim();
					bemail=this.txtBEmail.Text.Trim();
					bphone=this.txtBPhone.Text.Trim();
					bpostalcode=this.txtBPostalcode.Text.Trim();
				}
										
				int topAreaID=int.Parse(this.ddlTopAreas.SelectedValue.Trim());//配送地区ID
				if(this.ddlSubAreas.Items.Count!=0)
					topAreaID=int.Parse(this.ddlSubAreas.SelectedValue.Trim());//配送地区ID
				int shippingID=int.Parse(this.rblShipping.SelectedValue);//配送方式Id	
				// The cost is recomputed from the server-side cart using the same area rule as the
				// list, rather than read from the displayed item text.
				decimal shippingCost=decimal.Parse(GetShippingPrice(shippingID));//配送费用
				int paymentID=int.Parse(this.rblPayment.SelectedValue);//支付方式ID
				// Windows line breaks in the remark are stored as HTML br tags.
				string remark=this.txtRemark.Text.Trim().Replace("\r\n","<br/>");//订单备注
				
				decimal expendPoint=0;//消费积分用作减免订单价格
				int point=0;
				int integral=0;
				
				//地区代码
				ShippingAreaDB tempshippingAreaDB=new ShippingAreaDB();
				// The area code always comes from the top-level area, even when a sub-area is
				// selected.
				string areaCode=tempshippingAreaDB.GetShippingAreaDetails(int.Parse(this.ddlTopAreas.SelectedValue.Trim())).Code;
				
				//添加订单
				OrderDB order=new OrderDB();
				
				//新增带有代理号的消息
				string mAgentNo="";
				string commentStr="";
				// The agent lookup runs only when WebUtils.Agent accepts the request URL.
				// Anonymous visitors take the agent number from the "code" cookie; members use the
				// agent number linked to their member ID and fall back to the cookie when that
				// number is empty.
				if(WebUtils.Agent(Request.Url.ToString()))
				{
					if(WebUtils.CurrentUser.Name=="anonymous")
					{
						HttpCookie cooKie=Request.Cookies["code"];//代理商代码
						if(cooKie!=null)
							mAgentNo=cooKie.Value;
					}else
					{
						MeltaRo.Utility.AgentDB tempAgentDB=new MeltaRo.Utility.AgentDB();
						mAgentNo=tempAgentDB.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
						if(mAgentNo=="")
						{
							HttpCookie cooKie=Request.Cookies["code"];//代理商代码
							if(cooKie!=null)
								mAgentNo=cooKie.Value;
						}
					}
					MeltaRo.Utility.AgentDiscountDB tempAgentDiscountDB=new MeltaRo.Utility.AgentDiscountDB();
					// Two resource strings are joined around the AgentLower and AgentDis values
					// that AgentDiscountDB returns for ID 1.
					commentStr=GetResourceString("IFF1")+tempAgentDiscountDB.GetAgentDiscountVulues(1,"AgentLower")+GetResourceString("Yuan")+","+tempAgentDiscountDB.GetAgentDiscountVulues(1,"AgentDis")+GetResourceString("IFF2");
				}
				// Most arguments are fixed zeros, "0", empty strings or false, and both date
				// arguments are the current time; the success message is written after the call
				// returns.
				int orderID=order.AddOrder(0,"0",System.DateTime.Now,System.DateTime.Now.ToString(),bname,bphone,bemail,baddress,bpostalcode,rname,rphone,remail,raddress,rpostalcode,remark,0,0,0,"0",0,0,paymentID,shippingID,integral,expendPoint,point,false,"",false,false,0,0,false,0,areaCode,mAgentNo,0,commentStr,0,1,false);
				Response.Write(WebUtils.ShowMsg("下单已成功！"));
			}
		}
	}
}
