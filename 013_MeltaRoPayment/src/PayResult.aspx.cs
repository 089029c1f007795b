/*
 * Shows the result that a payment gateway returns in the query string and marks the matching order
 * as paid. On the first request it derives the order id from the first seven characters of the
 * zero-padded sp_billno. It sets the TenPayment key from that order's payment settings, and only
 * then lets TenPayment parse the query string. The parsed result fills the labels. A result of 0
 * sets status to 1 and updates the order.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.Payment
{
      /// <summary>
      /// PayResult 页面功能。处理财付通返回数据
      /// 使用的类： TenPayment
      /// </summary>
      public class PayResult : PaymentBase
      {
           protected System.Web.UI.HtmlControls.HtmlForm Form1;
           protected System.Web.UI.WebControls.Label Label1;
           protected System.Web.UI.WebControls.Label Label2;
           protected System.Web.UI.WebControls.Label labTransid;
           protected System.Web.UI.WebControls.Label Label3;
           protected System.Web.UI.WebControls.Label labBillno;
           protected System.Web.UI.WebControls.Label Label4;
           protected System.Web.UI.WebControls.Label labTotalFee;
           protected System.Web.UI.WebControls.Label Label7;
		   protected System.Web.UI.WebControls.Label labAttach;
			protected System.Web.UI.WebControls.Label Label5;
           protected System.Web.UI.WebControls.Label labResult;
           protected System.Web.UI.WebControls.Label labErrmsg;


          
        
    
	    
	    /// <summary>
	    /// Starts as "0" and becomes "1" only when the parsed result is 0.
	    /// </summary>
	    public string status="0";


      protected void Page_Load(object sender, System.EventArgs e)
           {
			// Everything runs only on the first request. A postback of this page neither parses
			// nor updates anything.
			if(!IsPostBack)
			{
				OrderDB od=new OrderDB();
                string strErrors="";
                TenPayment tenpayApi=new TenPayment();
                //验证签名用的商户密钥：订单（sp_billno 的前七位）所用支付方式的私钥，与 OrderPay 签名时相同
                string billno=GetOrderNo(Request.QueryString["sp_billno"]??"");
                // The key must be in place before GetPayValueFromUrl runs. int.Parse throws if the
                // first seven characters are not all digits.
                tenpayApi.Key=new PaymentDB().GetPaymentDetails(od.GetOrderDetails(int.Parse(billno.Substring(0,7))).PaymentType).PrivateKey;

                //解析数据,解析成功则尝试保存数据。注意数据包将只被解析一次,所以取得结果后在支付结果中保存即可。
              
                if (!tenpayApi.GetPayValueFromUrl(Request.QueryString,out strErrors))
                {
                    labErrmsg.Text = Server.HtmlEncode(strErrors);
                    return;
                }
                //因为财付通传回的billno在数据库的id是临时id所以从第七位开始算i才能得到订单的orderid,这个是一个临时解决方案
				int orderid=int.Parse(GetOrderNo(tenpayApi.Sp_billno.ToString()).Substring(0,7));
				labTransid.Text=Server.HtmlEncode(tenpayApi.Transaction_id);
			     
				//对商铺号加html编码后输出，防止phishing(paypal)
				labAttach.Text=Server.HtmlEncode(tenpayApi.Attach);
				labBillno.Text=od.GetOrderNo(orderid);
				labTotalFee.Text=GetTotal(tenpayApi.Total_fee.ToString());
          
                //如果成功则显示支付结果
                labResult.Text = tenpayApi.PayResultStr;
                // Result 3 appends the encoded error text to the label. Other non-zero results
                // show only PayResultStr.
                if (tenpayApi.PayResult == 3)
                {
                    labResult.Text=labResult.Text+Server.HtmlEncode(tenpayApi.PayErrMsg);
                }
                   
                // Only result 0 updates the order, moving it to status 2 with a memo that records
                // the transaction id and the current time.
                if (tenpayApi.PayResult == 0)
                {
					status="1";
					string memo="<font color=red>"+"Modified By 财付通,"+"本次在线交易号:"+tenpayApi.Transaction_id+",完成时间:"+DateTime.Now.ToString()+"</font><br>";
					od.UpdateOrderPayStatus(orderid,2,memo);
                }
               
			}
          }
        //financial_ec_orderdb的orderid有补零,所以需要补零
		public string GetOrderNo(string oldno)
		{
			// Adds one leading zero when the text is shorter than ten characters. For example,
			// 123456789 becomes 0123456789, whose first seven characters, 0123456, are the order
			// id. Only one zero is ever added, so the callers' Substring(0,7) needs input of at
			// least six characters. An empty input gives "0", which is too short.
			string newno=oldno;
			if(newno.Length<10)
			{
				return "0"+newno;
			}
			else
			{
				return newno;
			}
		}
		//获取金额，将总金额除以100
		public string GetTotal(string oldtotal)
		{
			// decimal.Parse uses the current culture and throws on non-numeric text. The value is
			// divided by 100 and formatted with two decimals, so 1250 becomes 12.50.
			decimal Tot=decimal.Parse(oldtotal);
			Tot=Tot/100;
			return String.Format("{0:f}",Tot);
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
