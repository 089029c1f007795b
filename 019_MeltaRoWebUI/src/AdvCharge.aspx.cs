/*
 * Backs the member page for funding an account: only signed-in, non-anonymous members get through.
 * For script calls with type=ajax it writes the payment-method table rows for a chosen currency
 * and ends the response, so the normal page is not rendered. BindCurrency builds the currency
 * options for the page markup; both builders read through the one shared currencyDB.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// AdvCharge 的摘要说明。
	/// </summary>
	public class AdvCharge : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		public MemberDetails user = new MemberDetails();
		
		/// <summary>
		/// One CurrencyDB per page instance, used by both binding methods.
		/// </summary>
		private CurrencyDB currencyDB=new CurrencyDB();

		public AdvCharge()
		{}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(CurrentUser==null)
			{
				// The return path includes ShopFolder so login brings the member back to this
				// page.
				String rawUrl="Login.aspx?ReturnUrl=/"+ShopFolder+"AdvCharge.aspx";
				Response.Redirect(rawUrl);
			}
			else
			{
				// A member named "anonymous" counts as not signed in: a message and a script
				// redirect to the index page are written, then Response.End stops processing.
				if(CurrentUser.Name=="anonymous")
				{
					String curl="default.aspx";
					// The first value of curl is overwritten; the target is "index." followed by
					// config.html.
					curl="index."+config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/"+ShopFolder+curl));
					Response.End();
				}

				#region ajax Bind Payment
				// Only Action=BindPaymentByCurrencyID writes anything; any other action gives an
				// empty body, and Response.End runs in both cases.
				if((Request.QueryString["type"]!=null)&&(Request.QueryString["type"]=="ajax"))
				{
					string action=Request.QueryString["Action"];
					switch(action)
					{
						case "BindPaymentByCurrencyID":
							Response.Write(BindPaymentByCurrencyID(Request.QueryString["CurrencyID"]));
							break;
					}
					Response.End();
				}
				#endregion
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}

		private void InitializeComponent()
		{    

		}
		#endregion 

		#region Custom PROC

		/// <summary>
		/// "0" means the default currency, and an empty ID returns an empty string. Each public
		/// payment's SupportCoins is a comma list of codes; a payment gets one radio row per exact,
		/// case-sensitive match with the currency's code, so "USD,EUR" matches "EUR" but "USD, EUR"
		/// does not. A non-numeric ID throws from int.Parse.
		/// </summary>
		public string BindPaymentByCurrencyID(string currencyID)
		{
			string paymentString="";

			if(currencyID=="0")
			{
				currencyID=currencyDB.GetDefaultCurrencyCurrencyID();
			}

			if(currencyID!="")
			{
				string curcode =currencyDB.GetCurrencyDetails(int.Parse(currencyID)).Code;

				PaymentDB paydb = new PaymentDB();
				SqlDataReader r=paydb.GetPublicPayments();
				while(r.Read())
				{
					string[] arrCode=r["SupportCoins"].ToString().Split(',');
					foreach(string code in arrCode)
					{
						if(code==curcode)
						{
							paymentString+="<tr><td class='name'><input type='radio' name='payment' value='"+r["PaymentID"]+"'/>" +
								""+r["Name"]+"</td><td class='description'>"+r["Description"]+"</td></tr>";
						}
					}
				
				}
				r.Close();

			}
			return paymentString;
            
		}

		/// <summary>
		/// Builds an option tag per currency, marking as selected the one whose ID, compared as a
		/// string, equals the default currency ID.
		/// </summary>
		public string BindCurrency()
		{
			string currencyString="";
			string defaultCurrencyID=currencyDB.GetDefaultCurrencyCurrencyID();
			
			SqlDataReader r=currencyDB.GetCurrencies();
			while(r.Read())
			{
				currencyString+="<option value='"+r["CurrencyID"]+"' "+(defaultCurrencyID==r["CurrencyID"].ToString()?"selected='selected'":"")+" >"+r["Name"]+"</option>";
			}
			r.Close();
			return currencyString;
		}
		#endregion
	}
}
