/*
 * Shows a list of commended products and provides public helpers that format price, currency, pay
 * button, title and frame. Prices depend on the signed-in user: a member's group supplies a
 * discount percentage, and guests or group "0" pay 100 percent. The configuration loaded in
 * Page_Load decides whether the AliPay button appears.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	public class CommendProduct : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();
		protected System.Web.UI.WebControls.DataList dlCommendProductts;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		//Bind commend product list 
		public void BindCommendProductList(int topNum)
		{
			ProductDB productdb= new ProductDB();
			// Category "0" and sort "Commend" request the top commended products. The list is made
			// visible only after it has been bound.
			SqlDataReader dr= productdb.GetTopList("0","Commend",topNum);
			dlCommendProductts.DataSource= dr;
			dlCommendProductts.DataBind();
			dr.Close();
			dlCommendProductts.Visible= true;
		}

		public string GetTitlePic(string picMember,string title)
		{
			string titlePic;
			if(picMember.Trim()!="")
				titlePic= "<img src=" + picMember + " border=0 alt=" + title + ">";
			else
				titlePic= "<span class=tt>" + title + "</span>";
			return titlePic;
		}
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			return (cssMember.Trim()==""?defaultCss:cssMember);
		}

		public string GetAliPayButton(string pid)
		{
			// Returns an empty string while AliPay is switched off, so no link renders.
			if (config.AliPayOpen)
			{
				return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			else
				return "";
		}

		public string GetCurrency()
		{
			CurrencyDB currencydb= new CurrencyDB();
			return currencydb.GetDefaultCurrencySign();
		}

		/// <summary>
		/// Returns a percentage: 100 for guests and group "0", otherwise the group's Discount
		/// string parsed as an int, which throws if the string isn't numeric.
		/// </summary>
		public int Discount()
		{
			MemberGroupDB membergroupdb= new MemberGroupDB();
			if(WebUtils.CurrentUser!=null)
				if(WebUtils.CurrentUser.GroupId!="0")
				{
					MemberGroupDetails grpInfo= membergroupdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
					return int.Parse(grpInfo.Discount);
				}
				else
					return 100;
			else
				return 100;
		}

		public decimal getMemberPrice(string productID)
		{
			ProductDB productdb= new ProductDB();
			decimal memberPrice;
			ProductDetails productinfo= productdb.GetProductDetails(int.Parse(productID));
			// The two else branches pair with the nearest if: the first covers a guest and the
			// second a product without discount, and both keep the plain MemberPrice.
			if(productinfo.IsDiscount)
			if(WebUtils.CurrentUser!=null)
			{
				int discount=100;
				if(WebUtils.CurrentUser.GroupId=="0")
					discount= 100;
				else
				{
					MemberGroupDB membergroupdb= new MemberGroupDB();
					MemberGroupDetails grpInfo= membergroupdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
					discount=int.Parse(grpInfo.Discount);
				}
				// Decimal arithmetic keeps fractions, so 199 at 85 percent gives 199*85/100 =
				// 169.15.
				memberPrice= productinfo.MemberPrice*discount/100;
			}
			else
				memberPrice= productinfo.MemberPrice;
			else
				memberPrice= productinfo.MemberPrice;
			return memberPrice;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
