/*
 * Shows a best-seller box. It works out the current category from the query string and binds the
 * top-selling products for it into dlTopSaleProductts. GetCategoryName returns that category's
 * name, and the remaining helpers supply the payment button and the currency sign for the item
 * templates.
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
	///		TopSaleProduct 的摘要说明。
	/// </summary>
	public class TopSaleProduct : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataList dlTopSaleProductts;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		//获取列表
		public void BindTopSaleProductList(int topNum)
		{
			MeltaRo.Utility.OrderDB orderdb=new MeltaRo.Utility.OrderDB();
			
			// CatID takes precedence over cid, and cid over PID, so ?cid=5&PID=9 uses 5; with PID
			// alone, the product's first category is looked up, and with none of them the id stays
			// 0.
			int CurrentCatID=0;
			if(Request.QueryString["CatID"]!=null)
				CurrentCatID=int.Parse(Request.QueryString["CatID"]);
			else if(Request.QueryString["cid"]!=null)
				CurrentCatID=int.Parse(Request.QueryString["cid"]);
			else if(Request.QueryString["PID"]!=null)
			{
				MeltaRo.Utility.CatProductDB  catproductdb=new MeltaRo.Utility.CatProductDB();
				CurrentCatID=catproductdb.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"]));
			}
			// Any error from the query or the binding is swallowed, which leaves the list unbound
			// for this request.
			try
			{
				DataSet DS = orderdb.GetMaxSaleProduct(topNum,CurrentCatID);
				dlTopSaleProductts.DataSource=DS;
				dlTopSaleProductts.DataBind();
			}
			catch{}
		}
		//获取当前类别名称
		public string GetCategoryName()
		{
			string CategoryName="";

			// Unlike BindTopSaleProductList, this does not look at PID, so a page reached only by
			// PID gets an empty name; an id of 0 or no matching row also returns an empty string.
			int CurrentCategoryID=0;
			if(Request.QueryString["CatID"]!=null)
			{
				CurrentCategoryID=int.Parse(Request.QueryString["CatID"]);
			}
			else if(Request.QueryString["cid"]!=null)
				CurrentCategoryID=int.Parse(Request.QueryString["cid"]);
			
			if(CurrentCategoryID!=0)
			{
				MeltaRo.Utility.CategoryDB categorydb=new MeltaRo.Utility.CategoryDB();
				DataTable dt = categorydb.GetCategories(CurrentCategoryID);
				if(dt.Rows.Count>0)
					CategoryName=dt.Rows[0]["Name"].ToString();
			}
			return CategoryName;

		}

		//获取支付宝标志
		public string GetAliPayButton(string pid)
		{
			if(config.AliPayOpen)
			{
				return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			else
			{
				return "";
			}
		}
		//获取货币符号
		public string GetCurrency()
		{
			MeltaRo.Utility.CurrencyDB currencydb=new MeltaRo.Utility.CurrencyDB();
			return currencydb.GetDefaultCurrencySign();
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

		//定义全局变量-配置变量
		public ConfigDetails config=new ConfigDetails();

	}
}
