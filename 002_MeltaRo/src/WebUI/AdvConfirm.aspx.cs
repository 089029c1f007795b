/*
 * Handles the submitted recharge form after the same config load and login checks as the charge
 * page. When the currency, amount and payment fields are all posted, it loads the chosen payment's
 * details and passes the parsed amount to CreatePayment. A visitor with no current user is sent to
 * login with a return URL to the charge form.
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
	/// AdvConfirm 的摘要说明。
	/// </summary>
	public class AdvConfirm : System.Web.UI.Page
	{

		public ConfigDetails config = new ConfigDetails();
		
		PaymentDB paymentDB = new MeltaRo.Utility.PaymentDB();
		
		/// <summary>
		/// Holds the details of the posted payment method; it remains an empty PaymentDetails when
		/// no complete form was posted.
		/// </summary>
		public PaymentDetails payment = new PaymentDetails();
		protected System.Web.UI.WebControls.Literal ltrPayment;
		protected System.Web.UI.WebControls.Literal ltrPayment1;
		protected System.Web.UI.WebControls.Label lbHidden;
		public string payOnline = "";
		
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();			
			config=configDB.GetSystemConfig();
			// 在此处放置用户代码以初始化页面
			if(WebUtils.CurrentUser==null){
				// ReturnUrl points to AdvCharge.aspx, so after login the user returns to the
				// charge form and not to this page.
				string url="Login.aspx?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"]+"AdvCharge.aspx";
				Response.Redirect(url);
			}else{
				if(WebUtils.CurrentUser.Name == "anonymous")
				{
					string link="default.aspx";
					if(config.html!="")
						link="index."+config.html;
					// Unlike the charge page, the message is wrapped by WebUtils.ShowMsg before it
					// is written.
					Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
					Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + link));
				}				
				
				//当使用者提交完了表单后根据表单中提交的数据创建会员充值
				else if(Request.Form["ddlCurrecy"] != null && Request.Form["ddlCurrecy"] != "" && 
					Request.Form["txtMoney"] != null && Request.Form["txtMoney"] != "" && 
					Request.Form["payment"] != null)
				{				
					// This branch runs only when ddlCurrecy and txtMoney are non-empty and payment
					// is present. The ID is parsed with Int32.Parse and the amount with
					// decimal.Parse, so non-numeric input throws FormatException, and the currency
					// field is checked here but not read.
					payment=paymentDB.GetPaymentDetails(Int32.Parse(Request.Form["payment"]));
					CreatePayment(decimal.Parse(Request.Form["txtMoney"]));										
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
		
		private void CreatePayment(decimal money)
		{
		}
	}
}
