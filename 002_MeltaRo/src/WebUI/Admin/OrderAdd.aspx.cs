/*
 * Admin page for entering an order on behalf of a member. On a GET with an "ajax" query value, it
 * answers with a JSON lookup for a member or a product and ends the response. A plain GET fills
 * the area list, loads free-shipping rule 1 and binds the payment methods. On submit, the posted
 * product ids and quantities go into a new cart under a fresh Guid. Discount, shipping,
 * free-shipping and totals are then computed from that cart, and the order is stored with
 * OrderDB.AddOrder. The cart id is the state shared by these helpers, so items must be added
 * before any total is read.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.BaseConfig;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using System.Data;
using System.Text;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// orderAdd 的摘要说明。
	/// </summary>
	public class OrderAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtMemberName;
		protected System.Web.UI.WebControls.TextBox txtRName;
		protected System.Web.UI.WebControls.TextBox txtRPhone;
		protected System.Web.UI.WebControls.TextBox txtRMobile;
		protected System.Web.UI.WebControls.TextBox txtRAddress;
		protected System.Web.UI.WebControls.TextBox txtRPostalcode;
		protected System.Web.UI.WebControls.TextBox txtREmail;
		protected System.Web.UI.WebControls.Repeater rptpayment;
		protected System.Web.UI.WebControls.TextBox txt_Date;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.CheckBox chkInvoice;
		protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeGeneral;
		protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeVAT;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadPerson;
		protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadCompany;
		protected System.Web.UI.WebControls.TextBox txtCompanyName;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.RadioButtonList rblPayment;
		public MemberDetails member = new MemberDetails();
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		public ShippingFreeDetails shipfree = new ShippingFreeDetails();
		protected void Page_Load(object sender, EventArgs e)
		{
			if(!this.IsPostBack)
			{
				// Lookup mode: Response.End keeps the page HTML out of the JSON. An unknown ajax
				// value writes an empty response.
				if(Request.QueryString["ajax"]!=null)
				{
					switch(Request.QueryString["ajax"])
					{
						case "GetMemberInfo":
							GetMemberInfo();
							break;
						case "GetProInfo":
							this.GetProInfo();
							break;
					}
					Response.End();
				}else{
					
					MeltaRo.Utility.ShippingAreaDB area = new MeltaRo.Utility.ShippingAreaDB();
					System.Data.SqlClient.SqlDataReader dr = area.GetTopShippingAreas();
					this.ddlTopAreas.Items.Clear();
					// Placeholder with value "0"; the submit path treats a top area of 0 as no
					// area chosen.
					ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
					while(dr.Read())
					{
						ListItem item = new ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
						ddlTopAreas.Items.Add(item);
					}
					dr.Close();
					
					// Rule record 1 is the one used here; btnSubmit_Click reads the same record
					// again.
					this.shipfree = (new MeltaRo.Utility.ShippingFreeDB()).GetShippingFreeDetails(1);
					this.BindPayment();
				}
			}
		}
		private void BindPayment()
		{
			MeltaRo.Utility.PaymentDB payment = new MeltaRo.Utility.PaymentDB();
			this.rblPayment.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr = payment.GetPublicPayments();
			while(dr.Read())
			{
				// The item text is column 1, then a line break and column 6; the value is the
				// payment id in column 0.
				ListItem item = new ListItem(dr.GetString(1) +"<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;"+dr.GetString(6),dr.GetInt32(0).ToString());
				rblPayment.Items.Add(item);
			}
			dr.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		#region 获得会员资料

			private void GetMemberInfo()
			{
				MemberDB memberDB = new MemberDB();
				// The member is resolved by name. A member with Status -1 is answered as not
				// existing.
				int MemberID = memberDB.GetMemberIDByName(Request.QueryString["MemberName"]);
				MemberDetails md = memberDB.GetMemberDetails(MemberID);

				MemberGroupDB mgDB = new MemberGroupDB();
				
				string json = "{\"Exist\":\"false\"}";
					
				if(md.MemberID>0&&md.Status!=-1)//会员存在，并非被禁用会员
				{				
					MemberGroupDetails mg = mgDB.GetMemberGroupDetails(int.Parse(md.GroupId));

					string memInfo = "{";
					memInfo+="\"MemberID\":\""+md.MemberID+"\"";
					memInfo+=",\"MemberName\":\""+md.Name.Replace("\"","\\\"")+"\"";
					memInfo+=",\"GroupId\":\""+md.GroupId+"\"";
					// Backslashes are escaped before quotes, so the backslash added for a quote is
					// not doubled. A missing group name falls back to a fixed default, and a
					// missing Discount falls back to "100".
					memInfo+=",\"GroupName\":\""+(mg.GroupName!=null?mg.GroupName.Replace("\\","\\\\").Replace("\"","\\\""):"普通会员组")+"\"";
					memInfo+=",\"Discount\":\""+(mg.Discount!=null?mg.Discount:"100")+"\"";
					memInfo+=",\"AdvancePayment\":\""+md.AdvancePayment+"\"";
					memInfo+=",\"Score\":\""+md.Score+"\"";
					memInfo+="}";
					// Example reply:
					// {"Exist":"true","MemberInfo":{"MemberID":"5",...,"Discount":"100",...}}.
					json = "{\"Exist\":\"true\",\"MemberInfo\":"+memInfo+"}";
				}
                Response.Write(json);
			}

			private void GetProInfo()
			{
				string jsonMain = "";
				ProductDB pDB = new ProductDB();
				string productNo = Request.QueryString["ProductNo"];
				int ProductID = pDB.GetProductIDByNo(productNo);
				// A product id of 0 means no product has that number, and the reply is
				// {"Exist":"false"}.
				if(ProductID!=0)
				{
					ProductDetails pd = pDB.GetProductDetails(ProductID);
					string json = "{";
					json+="\"ProductID\":\""+ProductID+"\"";
					// Same escape order as the member lookup; for example, a"b\ becomes a\"b\\. A
					// null Name becomes an empty string.
					json+=",\"Name\":\""+(pd.Name ?? "").Replace("\\","\\\\").Replace("\"","\\\"")+"\"";
					json+=",\"ProductNo\":\""+pd.ProductNo.Replace("\\","\\\\").Replace("\"","\\\"")+"\"";
					json+=",\"MemberPrice\":\""+pd.MemberPrice+"\"";
					json+=",\"IsDiscount\":\""+pd.IsDiscount+"\"";
					json+=",\"Min\":\""+pd.Min+"\"";
					json+=",\"Storage\":\""+pd.Storage+"\"";
					json+=",\"Status\":\""+pd.Status+"\"";
					json+=",\"IsForSale\":\""+pd.IsForSale+"\"";

                    System.Data.DataTable dtCustom = pd.CustomFieldValues;
                    dtCustom.TableName = "CustomField";
                    string customField = MeltaRoJson.DtToJSON(dtCustom);
                    // DtToJSON output is wrapped in braces. Trimming them leaves bare member
                    // pairs, which are appended inside the product object below.
                    string tempCustomField = customField.TrimStart('{').TrimEnd('}');

                    DataTable dtCustomChoice = pd.CustomChoice;
                    dtCustomChoice.TableName = "CustomChoice";
                    string customChoice = MeltaRoJson.DtToJSON(dtCustomChoice);
                    string tempCustomChoice = customChoice.TrimStart('{').TrimEnd('}');

                    json += "," + tempCustomField;
                    json += "," + tempCustomChoice;

					json+="}";

					// Line breaks are turned into spaces so the whole reply is a single line.
					jsonMain = "{\"Exist\":\"true\",\"Product\":"+json.Replace("\r\n"," ").Replace("\n"," ")+"}";//兼容IE7
				}
				else
				{
					jsonMain = "{\"Exist\":\"false\"}";
				}
                Response.Write(jsonMain);
			}
		#endregion


		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			// PID is a comma-separated list of product ids. The i-th id is paired with the posted
			// quantity_i and PCustom_i fields.
			if(Request.Form["PID"]!=null&&Request.Form["PID"]!="")
			{
				// A fresh Guid keeps this order's items apart from any other cart.
				string CartId=System.Guid.NewGuid().ToString();
				ShoppingCartDB cartdb = new ShoppingCartDB();
				string cartpid = Request.Form["PID"];
				string[] pids = cartpid.Split(',');
				MemberDB mdb = new MemberDB();

				// The member is resolved from the posted name; the resulting GroupId drives the
				// discount below.
				member = mdb.GetMemberDetails(mdb.GetMemberIDByName(Request.Form["txtMemberName"].Trim()));
				//添加到购物车
				for(int i=0; i<pids.Length;i++)
				{
					cartdb.AddCartProduct(CartId,int.Parse(Request.Form["quantity_"+i]),int.Parse(pids[i]),"",System.DateTime.Now,Request.Form["PCustom_"+i]);
				}

				int invoiceshead = int.Parse(Request.Form["ddlTopAreas"]);
				int invoicesbody = int.Parse(Request.Form["ddlTopAreas"]);

                string invoiceAddress = txtRAddress.Text.Trim();
                string invoiceDeliver = txtRName.Text.Trim();
                string invoiceMail = txtREmail.Text.Trim();
                string invoicePhone = txtRPhone.Text.Trim();
                string invoicePost = txtRPostalcode.Text.Trim();
			    // Becomes "area,area" when a top area above 0 is chosen, and empty otherwise. An
			    // empty value skips the area-based free-shipping rule.
			    string Invoices = invoiceshead > 0 ? invoiceshead + "," + invoicesbody : "";

                string consigneePost = txtRPostalcode.Text.Trim();
                string consigneeAddress = txtRAddress.Text.Trim();
                string consigneeDeliver = txtRName.Text.Trim();
                string consigneeMail = txtREmail.Text.Trim();
                string consigneePhone = txtRPhone.Text.Trim();

                // Group "0" gets "100"; float.Parse below turns the string into the rate passed to
                // the cart.
                string discount = GetDiscount(member.GroupId);
                
				int shipid = int.Parse(Request.Form["rblShipping"]);
				// The shipping price is computed first and may be zeroed by the free-shipping
				// rules that follow.
				decimal shipprice = decimal.Parse(GetShippingPrice(CartId,shipid,invoiceshead));
				int paymentid = int.Parse(rblPayment.SelectedValue);
				decimal discountTotal = GetDiscountTotal(CartId,float.Parse(discount));
                MeltaRo.Utility.ShippingAreaDB areaDB = new MeltaRo.Utility.ShippingAreaDB();
				//判断是否免运费
                MeltaRo.Utility.ShippingFreeDB shippFreeDB = new MeltaRo.Utility.ShippingFreeDB();
                MeltaRo.Utility.ShippingFreeDetails shippingFree = shippFreeDB.GetShippingFreeDetails(1);
                int shipIsFree = 0;
                // FreeType 0 never waives shipping. FreeType 1 waives it when the discounted total
                // reaches LeastMoney; for example, a total of 250 against 200 sets shipprice 0 and
                // shipIsFree 1. Any other type uses the area's own minimum, taken from the
                // sub-area when it is not "0" and from the top area otherwise.
                if (shippingFree.FreeType == 0)
                {
                    //do nothing
                }
                else if (shippingFree.FreeType == 1)
                {
                    if (discountTotal >= shippingFree.LeastMoney)
                    {
                        shipprice = 0;
                        shipIsFree = 1;
                    }
                }
                else if (Invoices != "")
                {
                    string[] areaidStr = Invoices.Split(',');
                    string p = areaidStr[0];
                    string c = areaidStr[1];
                    if (c != "0")
                    {
                        if (discountTotal >= areaDB.GetShippingAreaLeast(int.Parse(c)))
                        {
                            shipprice = 0;
                            shipIsFree = 1;
                        }
                    }
                    else
                    {
                        if (discountTotal >= areaDB.GetShippingAreaLeast(int.Parse(p)))
                        {
                            shipprice = 0;
                            shipIsFree = 1;
                        }
                    }

                }
				//读取订单总金额
				decimal orderTotal = discountTotal;
				// The order total is the discounted goods plus shipping; for example, 180 + 12 =
				// 192, or 180 when shipping is waived.
				orderTotal+=shipprice;
				//读取订单总重量
				decimal totalweight = cartdb.GetTotalWeight(CartId);
				//读取订单总数量
				int totalQuantity = cartdb.GetTotalQuantity(CartId);
				// Score for the cart items, computed with the configured config.MarkUnit.
				int cartscore = cartdb.GetCartScore(CartId,config.MarkUnit);
                //获得收货区域
                MeltaRo.Utility.ShippingAreaDB shippArea = new MeltaRo.Utility.ShippingAreaDB();
                // The consignee region is the stored Code of the chosen area.
                string consigneeRegion = shippArea.GetShippingAreaDetails(invoicesbody).Code;
				//添加订单信息
				MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
                // Stores the order with a fixed note marking it as entered by an admin. The
                // status-like argument is 2 when paymentid is 0 and 0 otherwise.
                int count = orderDB.AddOrder(member.MemberID, CartId, System.DateTime.Now, "", consigneeDeliver, consigneePhone, consigneeMail, consigneeAddress, consigneePost, invoiceDeliver, invoicePhone, invoiceMail, invoiceAddress, invoicePost, "管理员手工添加订单", orderTotal, discountTotal, 0, discount, shipprice, 0, paymentid, shipid, cartscore, totalweight, totalQuantity, false, "", false, false, paymentid==0?2:0, 0, false, 1, consigneeRegion, "", 0, "", shipIsFree, 1, false);
				// The success message and the redirect back to this page for the next entry appear
				// only when AddOrder returns a positive count.
				if (count > 0)
				{
					Response.Write(WebUtils.ShowMsg("已成功添加订单"));
                    Response.Write(WebUtils.Redirect("OrderAdd.aspx"));
				}
			}
		}

		/// <summary>
		/// 获得折扣后的金额
		/// </summary>
		/// <param name="discount">会员折扣</param>
		/// <returns></returns>
		public decimal GetDiscountTotal(string cartID,float discount)
		{
			MeltaRo.Utility.ShoppingCartDB cartDB = new MeltaRo.Utility.ShoppingCartDB();
			// Adds GetDiscountTotalPrice called with the member discount to the overload called
			// without it. Both sums are taken over the same cart.
			decimal discountTotal = cartDB.GetDiscountTotalPrice(cartID,discount) + cartDB.GetDiscountTotalPrice(cartID);
			return discountTotal;
		}

		/// <summary>
		/// 获得运费
		/// </summary>
		/// <param name="cartID">购物车ID</param>
		/// <param name="shippingID">配送方式ID</param>
		/// <param name="areaID">地区ID</param>
		/// <returns></returns>
		public string GetShippingPrice(string cartID,int shippingID,int areaID)
		{
			// Looks up the shipping formula for the area and shipping method, then evaluates it
			// with the cart's weight, price and quantity. The result is returned as a string,
			// which the caller parses as a decimal.
			MeltaRo.Utility.ShoppingCartDB cartDB = new MeltaRo.Utility.ShoppingCartDB();
			MeltaRo.Utility.ShippingPriceDB priceDB = new MeltaRo.Utility.ShippingPriceDB();
			//获得运费公式
			string shppingPriceExpression = priceDB.GetShippingPriceExpression(areaID,shippingID);
			//根据运费公式，计算出运费值
			return priceDB.CountExpression(cartDB.GetTotalWeight(cartID),cartDB.GetTotalPrice(cartID),cartDB.GetTotalQuantity(cartID),shppingPriceExpression);
		}

		/// <summary>
		/// 获得会员所在组的折扣值
		/// </summary>
		/// <param name="groupID">会员组ID</param>
		/// <returns></returns>
		public string GetDiscount(string groupID)
		{
			// Group "0" means no group and gives the full rate "100"; any other id returns that
			// group's stored Discount string.
			if(groupID == "0")
				return "100";
			else
				return new MeltaRo.Utility.MemberGroupDB().GetMemberGroupDetails(int.Parse(groupID)).Discount;
		}

		private string GetTotal(string cartID)
		{
			MeltaRo.Utility.ShoppingCartDB cartDB = new MeltaRo.Utility.ShoppingCartDB();
			// The "f" format gives two decimals; for example, 12.5 becomes "12.50".
			return String.Format("{0:f}",cartDB.GetTotalPrice(cartID));
		}

		public string GetResourceString(string str)
		{
			// Resource text lookup through WebUtils.GetString, used here for the area placeholder.
			return WebUtils.GetString(str);
		}
	}
}
