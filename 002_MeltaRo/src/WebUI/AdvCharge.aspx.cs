/*
 * Renders a member recharge page. It loads the system config, then sends visitors with no current
 * user to the login page with a return URL back here. For the "anonymous" user it writes a sign-in
 * message and a redirect script to the shop home page. A request with type=ajax and
 * Action=BindPaymentByCurrencyID gets back only an HTML fragment of payment rows for the chosen
 * currency. BindCurrency builds the currency option list and marks the default currency as
 * selected.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using System.Data.SqlClient;
	using System.Configuration;

	/// <summary>
	/// AdvCharge 的摘要说明。
	/// </summary>
	public class AdvCharge : System.Web.UI.Page
	{
		public ConfigDetails config = new ConfigDetails();
		public MemberDetails user = new MemberDetails();
		private CurrencyDB currencyDB = new CurrencyDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();			
			config=configDB.GetSystemConfig();
			// 在此处放置用户代码以初始化页面
			if(WebUtils.CurrentUser ==null ){
				// The return URL is built from the ShopFolder app setting, so login comes back to
				// this page under the shop folder.
				string url="Login.aspx?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"]+"AdvCharge.aspx";
				Response.Redirect(url);
			}else{
				if(WebUtils.CurrentUser.Name == "anonymous")
				{
					string link="default.aspx";
					// An empty html setting keeps default.aspx as the target; for example, html
					// "htm" gives index.htm.
					if(config.html!="")
						link="index."+config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write( WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + link) );
				}
				if(Request.QueryString["type"]!=null&&Request.QueryString["type"]=="ajax"){//当用type=ajax参数请求时
					switch(Request.QueryString["Action"])
					{
						case "BindPaymentByCurrencyID":
							Response.Write(BindPaymentByCurrencyID(Request.QueryString["CurrencyID"]));
							break;
					}
					// Response.End stops the page, so the ajax caller gets only the written
					// fragment and not the full page markup.
					Response.End();
				}
			}
		}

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		/// <summary>
		/// 语言项
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		
		public string BindPaymentByCurrencyID(string currencyID)
		{
			//根据当前选中的货币返回支持该货币的支付方式
			string strTmp = "" ;			
			// "0" means no currency was chosen and is replaced by the default currency ID; an
			// empty ID skips the lookup and the method returns an empty string.
			if(currencyID=="0")
				currencyID = currencyDB.GetDefaultCurrencyCurrencyID();
			if(currencyID!=""){
				string Code=currencyDB.GetCurrencyDetails(Int32.Parse(currencyID)).Code;
				PaymentDB paymentDB=new MeltaRo.Utility.PaymentDB();
				SqlDataReader reader=paymentDB.GetPublicPayments(); //得到所有的可用的支付方式
				while(reader.Read()){
					// SupportCoins is a comma-separated list of currency codes, and each entry
					// must equal Code exactly: "USD,EUR" matches EUR, but "USD, EUR" yields " EUR"
					// and does not.
					string[] SupportCoinsArr=reader["SupportCoins"].ToString().Split(new char[]{','});
					foreach(string str in SupportCoinsArr) {
						if(str == Code){
							strTmp += "<tr><td class='name'><input type='radio' name='payment' value='" +reader["PaymentID"]+ "'/>" + reader["Name" ] + "</td><td class='description'>" + reader["Description"] + "</td></tr>" ;						
						}
					}
				}
				reader.Close();
			}
			return strTmp;
		}

		public string BindCurrency()
		{
			string str = "";
			string defaultCurrencyCurrencyID = currencyDB.GetDefaultCurrencyCurrencyID();
			SqlDataReader reader = currencyDB.GetCurrencies();
			while(reader.Read())
			{	
				// The default is found by comparing the string form of each CurrencyID, so only
				// the row whose ID text equals the default ID gets selected='selected'.
				str += "<option value='" + reader["CurrencyID"] + "' " +(defaultCurrencyCurrencyID == reader["CurrencyID"].ToString()?"selected='selected'":"") + " >" + reader["Name"] + "</option>";
			}
			reader.Close();
			return str;
		}
	}
}
