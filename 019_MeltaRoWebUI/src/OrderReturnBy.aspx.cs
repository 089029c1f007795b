/*
 * Handles the payment gateway's return request for an order. Page_Load finds the order by the
 * returned bill number and loads the payment settings for that order's payment type. It then
 * rebuilds an MD5 signature from the merchant ID, bill number, amount, remark, success flag and
 * shared key, and compares it with the posted Sign. A matching, successful return whose amount
 * equals the order's formatted amount due moves an order from status 0 to status 2. Afterwards the
 * same query string is sent to the gateway's confirmation address.
 */
using System;
using MeltaRo.Utility;
using System.IO;
using System.Net;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// OrderReturn->IPS 的摘要说明。
	/// </summary>
	public partial class OrderReturnBy : System.Web.UI.Page
	{
    protected string signature1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    
    public OrderDetails order=new OrderDetails();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			Response.AddHeader("Pragma", "No-Cache");
			// These headers stop browsers and proxies from caching the result page, so a repeated
			// return reaches the server again.
			Response.Buffer = true;
			Response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
			Response.Expires = 0;
			Response.CacheControl = "no-cache";

			OrderDB order1=new OrderDB();
			// The order's payment type chooses which merchant ID and private key are used for the
			// signature check.
			int orderid=order1.GetOrderID(Request["billno"].ToString());
			order = order1.GetOrderDetails(orderid);
      PaymentDB paydb=new PaymentDB();
      PaymentDetails paydetail=paydb.GetPaymentDetails(order.PaymentType);
			//配置文件的数据信息     
      string UserID=paydetail.UserID;
			//订单的信息获取            
			string UserID1=UserID.Split('|')[0].ToString();				
			// The signature string joins these values with no separator, so they must be
			// concatenated in the order given in the comment below.
			string BillNo=Request["BillNo"];
			string Amount=Request["Amount"];	
			string Success=Request["Success"];
			string Remark=Request["Remark"];
			string VerificationSign=Request["Sign"];
			string Privatekey=paydetail.PrivateKey.ToString();	
			//签名原串 = 商户编号 + 订单编号 + 支付金额 + 备注栏备注 + 支付是否成功标志 + 双方约定的密钥；
			string signature=UserID1+BillNo+Amount+Remark+Success+Privatekey;	
			//动态生成签名
			string stringsign=FormsAuthentication.HashPasswordForStoringInConfigFile(signature,"MD5").ToLower();	
			//判断返回订单的信息是否被更改过 
			if (VerificationSign!=stringsign)
			{
				Response.Write("数据被篡改，接受失败！");
			}
			else if (Success=="Y" && Amount==string.Format("{0:f}", order.NeedPayMoney))
			{
				//对返回的订单表单做更新工作
				string eRemark="<font color=red>Modified By IPS易捷支付,本次在线交易号:"+Request["billno"].ToString()+",完成时间:"+System.DateTime.Now.ToString()+"</font><br>";
                // This branch needs Amount to equal NeedPayMoney formatted with two decimals, so
                // 12.5 must arrive as "12.50". Only a status 0 order is updated, so a repeated
                // return does not write the remark again, but the success message is written
                // either way.
                if (order.Status == 0)
                {
                    order1.UpdateOrderPayStatus(orderid, 2, eRemark);
                }
				Response.Write("支付成功！");
			}
			else
			{
                Response.Write("支付失败！");
			}
      // This runs in every branch, including a failed signature check. It sends the original query
      // string back to the gateway, and the response body is read into lineResult.
      Uri reqUri = new Uri("http://express.ips.com.cn/merchant/confirm.asp?"+Request.QueryString);
      HttpWebRequest req = (HttpWebRequest) WebRequest.Create(reqUri);
     
      req.Method="GET";
      req.KeepAlive=false;
      req.Timeout=10000;
      HttpWebResponse rep=(HttpWebResponse)req.GetResponse();

      StreamReader sr = new StreamReader(rep.GetResponseStream(), System.Text.Encoding.Default);
     
      string lineResult =sr.ReadToEnd();
      sr.Close();
		}
		#region Web 窗体设计器生成的代码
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

		}
		#endregion

	}
}
