/*
 * Shows a small cart summary. Each call reads the current cart id from ShoppingCartDB and asks it
 * for that cart's item count or price total, formatted for display, while Page_Load refreshes the
 * system configuration. Two helpers choose between a title image and text, and between a given CSS
 * class and a default.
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
	///		SmallCart 的摘要说明。
	/// </summary>
	public class SmallCart : System.Web.UI.UserControl
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();

		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public string GetTitlePic(string picMember,string title)
		{
			string sReturn="";
			// picMember must not be null because Trim is called on it; a blank or all-whitespace
			// value falls back to the text title.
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
		public string GetTotalQuantity()
		{
			MeltaRo.Utility.ShoppingCartDB shoppingcartdb=new MeltaRo.Utility.ShoppingCartDB();
			// The cart id is fetched again on every call, so the quantity and the total each query
			// the cart separately.
			string sCartID=shoppingcartdb.GetShoppingCartId();
			int iQuantity=shoppingcartdb.GetTotalQuantity(sCartID);
			return iQuantity.ToString();

		}
		public string GetTotal()
		{
			MeltaRo.Utility.ShoppingCartDB shoppingcartdb=new MeltaRo.Utility.ShoppingCartDB();
			string sCartID=shoppingcartdb.GetShoppingCartId();
			decimal dTotal= shoppingcartdb.GetTotalPrice(sCartID);
			// f2 always gives two decimals, so 12.5 shows as 12.50 and 3.456 as 3.46, using the
			// current culture's decimal separator.
			return string.Format("{0:f2}",dTotal);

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
