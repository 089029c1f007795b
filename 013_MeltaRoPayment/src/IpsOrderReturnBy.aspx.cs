/*
 * Handles the browser's return from an online payment gateway. It finds the order by the returned
 * bill number and loads the payment settings for that order's payment type. It shows the returned
 * fields HTML-encoded in labels, then checks an MD5 signature built with the stored private key.
 * Only then does it mark an unpaid order as paid, when the gateway reports success and the amounts
 * match.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Payment
{
	/// <summary>
	/// IpsOrderReturnBy 的摘要说明。
	/// </summary>
	public class IspOrderReturnBy : System.Web.UI.Page
	{
	
	        protected string signature1;
			public OrderDetails order=new OrderDetails();

			protected System.Web.UI.HtmlControls.HtmlForm form1;

			protected System.Web.UI.WebControls.Label succ;
			protected System.Web.UI.WebControls.Label billno;
			protected System.Web.UI.WebControls.Label amount;
			protected System.Web.UI.WebControls.Label mydate;
			protected System.Web.UI.WebControls.Label ipsbillno;
			
			protected System.Web.UI.WebControls.Label currency_type;

			protected void Page_Load(object sender, System.EventArgs e)
			{
				// Turns off browser and proxy caching so each return request runs this handler
				// instead of showing a cached page.
				Response.AddHeader("Pragma","No-Cache");
				Response.Buffer = true;
				Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1); 
				Response.Expires=0;
				Response.CacheControl="no-cache";
                
				OrderDB od=new OrderDB();
				int orderid=od.GetOrderID(Request["billno"].ToString());
				order=od.GetOrderDetails(orderid);
                
				PaymentDB pd=new PaymentDB();
				PaymentDetails pmd=pd.GetPaymentDetails(order.PaymentType);
				// The merchant code is the text before the first '|' in UserID; for example
				// "1000|abc" gives "1000".
				String merchantcode=pmd.UserID.Split('|')[0].ToString();
    
				String sMerBillNo = Request["billno"];
				String sAmount = Request["amount"];
				String sDate = Request["date"];
				String sTrueMerbillno = Request["ipsbillno"];
				String sSucceed = Request["succ"];
				String sRetEncodeType = Request["retEncodeType"];
				String currency = Request["currency_type"];
				String sSignature = Request["signature"];
   

				//检验传入的数据是否为空，如果为空，则不能通过签名验证
                billno.Text=Server.HtmlEncode(sMerBillNo);
				amount.Text=Server.HtmlEncode(sAmount);
				mydate.Text=Server.HtmlEncode(sDate);
				ipsbillno.Text=Server.HtmlEncode(sTrueMerbillno);
				succ.Text=sSucceed=="Y"?"支付成功":"支付失败:"+Server.HtmlEncode(Request["msg"]);
				currency_type.Text=Server.HtmlEncode(currency);
   
				// Response.End stops the page here, so a return with any field missing never
				// reaches the signature check or the order update.
				if(sMerBillNo==null||sAmount==null||sDate==null||sTrueMerbillno==null||sSucceed==null||sRetEncodeType==null||currency==null||sSignature==null)
				{
                    Response.Write("支付信息有误 !");
					Response.End();
				}
			
				String md5src;
    
				// The plaintext joins bill number, amount, date, success flag, gateway bill
				// number, currency and private key in that order, with no separators; changing the
				// order changes the hash.
				String key=pmd.PrivateKey.ToString();
				//以下拼凑加密明文
				md5src =  sMerBillNo+ sAmount + sDate + sSucceed + sTrueMerbillno + currency + key ;
				//判断返回签名是否正确（True/False） 
                signature1=FormsAuthentication.HashPasswordForStoringInConfigFile(md5src,"MD5").ToLower();

				// This is an exact, case-sensitive comparison against the lowercased hash.
				if (signature1 != sSignature)
				{
					Response.Write("签名验证不正确 !");
					Response.End();
				}
				// The amount is compared as text with two decimals, so a need-pay of 12.5 must
				// come back as "12.50".
				if (sSucceed == "Y" && sAmount == string.Format("{0:f}", order.NeedPayMoney))
				{
					// Only unpaid orders are updated, so repeated returns for the same bill do not
					// update it again.
					if(order.Status==Status.Unpayed)
					{
						string memo="<font color=red>"+"Modified By 环讯在线支付,"+"本次在线交易号:"+sMerBillNo+",完成时间:"+DateTime.Now.ToString()+"</font><br>";
						od.UpdateOrderPayStatus(orderid,2,memo);
					}
				}
			}

			#region Web 窗体设计器生成的代码
			protected override void OnInit(EventArgs e)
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

			}
			#endregion
	}
}
