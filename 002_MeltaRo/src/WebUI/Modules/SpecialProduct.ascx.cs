/*
 * Shows a special-offer product box. BindSpecialProductList fills dlSpecialProducts with up to
 * topNum products from the SpecialOffer list, and the item templates call the helpers for a
 * payment button, the default currency sign and a price adjusted for the visitor's member group.
 * Page_Load replaces config with the stored system configuration on each request.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using System.Resources;
	using MeltaRo.Language;

	/// <summary>
	///		SpecialProduct 的摘要说明。
	/// </summary>
	public class SpecialProduct : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlSpecialProducts;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();

		}


		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindSpecialProductList(int topNum)
		{
			MeltaRo.Utility.ProductDB productdb=new MeltaRo.Utility.ProductDB();
			// The reader is consumed by DataBind before it is closed, so the order of these steps
			// must stay as it is.
			System.Data.SqlClient.SqlDataReader dr=productdb.GetTopList("0","SpecialOffer",topNum);
			dlSpecialProducts.DataSource=dr;
			dlSpecialProducts.DataBind();
			dr.Close();
			dlSpecialProducts.Visible=true;
		}

		public string GetTitlePic(string picMember,string title)
		{
			string sReturn="";
			if(picMember.Trim()!="")
			{
				sReturn="<img src="+picMember+" border=0 alt="+title+">";
			}
			else
			{
				sReturn="<span class=tt>"+title+"</span>";
			}
			return sReturn;		
		}
		
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if(cssMember.Trim()=="")
			{
				return defaultCss;
			}
			else
			{
				return cssMember;
			}
		}
		public string GetAliPayButton(string pid)
		{
			// The button appears only when config.AliPayOpen is set; pid is put into the link as
			// given, and the image file name comes from config.AliPayButtonImage.
			if(config.AliPayOpen)
			{
				return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			else
			{
				return "";
			}
		}
		public string GetCurrency()
		{
			MeltaRo.Utility.CurrencyDB currencydb=new MeltaRo.Utility.CurrencyDB();
			return currencydb.GetDefaultCurrencySign();
		}
		public decimal getMemberPrice(string productID)
		{
			MeltaRo.Utility.ProductDB productdb=new MeltaRo.Utility.ProductDB();
			// productID must be numeric text or int.Parse throws. Without braces, the first else
			// pairs with the CurrentUser check and the last else with IsDiscount, so a visitor who
			// is not logged in and a product without discount both get MemberPrice unchanged.
			MeltaRo.Utility.ProductDetails productdetails=productdb.GetProductDetails(int.Parse(productID));
			//判断商品是否允许会员折扣
			if(productdetails.IsDiscount)
                if(WebUtils.CurrentUser!=null)
                {
                    // Group "0" keeps the full price; any other group's Discount is read as a
                    // percentage, so MemberPrice 80.00 with Discount "90" gives 80.00 × 90 / 100 =
                    // 72.00, computed in decimal so no cents are lost.
                    int discount=100;
                    if (WebUtils.CurrentUser.GroupId=="0")  
                        discount=100;  //会员组为0，为初始会员组，折扣是100%
                    else
                    {
						MeltaRo.Utility.MemberGroupDB membergroupdb=new MeltaRo.Utility.MemberGroupDB();
						MeltaRo.Utility.MemberGroupDetails membergroupdetails=membergroupdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                        discount=int.Parse(membergroupdetails.Discount);
                    }
                    return productdetails.MemberPrice*discount/100;
                }
                else
                    return productdetails.MemberPrice;

			//如果不允许会员折扣，价格取会员价
			else
				return productdetails.MemberPrice;

		}



		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			// 设计器支持所需的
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
		public ConfigDetails config=new ConfigDetails();
	}
}
