/*
 * Receives a payment result, checks its signature and records the payment. Page_Load finds the
 * order by orderId and takes the key from the settings of that order's payment type. It rebuilds
 * the signed text from the returned fields with KuaiQianPayment.appendParam and compares its MD5
 * with signMsg. It then sets rtnOk and rtnUrl, pointing to BillReceiveShow.aspx with msg success,
 * false or error. Only payResult 10 with a matching signature marks an unpaid order as paid.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 快钱在线支付结果接收
	/// </summary>
	public class BillReceive : System.Web.UI.Page
	{

		#region 定义变量成员

		/// <summary>
		/// This holds the order named by the request. On a postback it stays an empty OrderDetails.
		/// </summary>
		public OrderDetails order=new OrderDetails();
		/// <summary>
		/// rtnOk is 1 only for a verified payResult of 10 and 0 otherwise. rtnUrl stays empty on a
		/// postback.
		/// </summary>
		public int rtnOk=0;
		public string rtnUrl="";

		#endregion

		#region 页面事件
		private void Page_Load(object sender, EventArgs e)
		{
			// 当接收数据时
			if(!IsPostBack)
			{
				OrderDB orderDB=new OrderDB();

				//接收订单返回信息
				int orderID=orderDB.GetOrderID(Request["orderId"].ToString());
				order=orderDB.GetOrderDetails(orderID);

				PaymentDB paymentDB = new PaymentDB();
				PaymentDetails paymentInfo = paymentDB.GetPaymentDetails(order.PaymentType);

				//返回参数组合
				String merchantAcctId  = Request["merchantAcctId"].ToString().Trim(); //人民币账号
				// The key comes from the payment settings of the order, never from the request.
				String key    = paymentInfo.PrivateKey; //人民币账户密钥
				String version = Request["version"].ToString().Trim();                //版本号
				String language = Request["language"].ToString().Trim();              //语言种类（固定1）
				String signType = Request["signType"].ToString().Trim();               //签名类型（固定1）
				String payType = Request["payType"].ToString().Trim();                 //支付方式（固定值：00，10，21，22）
				String bankId = Request["bankId"].ToString().Trim();                   //银行代码
				String orderId = Request["orderId"].ToString().Trim();                //商户订单号 
				String orderTime = Request["orderTime"].ToString().Trim();             //商户订单时间
				String orderAmount = Request["orderAmount"].ToString().Trim();         //商家订单金额
				String dealId = Request["dealId"].ToString().Trim();                   //快钱交易号
				String bankDealId  = Request["bankDealId"].ToString().Trim();          //银行交易号
				String dealTime = Request["dealTime"].ToString().Trim();               //快钱交易时间
				String payAmount = Request["payAmount"].ToString().Trim();             //商家实际支付金额      
				String fee = Request["fee"].ToString().Trim();                         //交易手续费
				String ext1 = Request["ext1"].ToString().Trim();                       //扩展字段1  
				String ext2 = Request["ext2"].ToString().Trim();                       //扩展字段2
				String payResult = Request["payResult"].ToString().Trim();            //处理结果
				String errCode = Request["errCode"].ToString().Trim();                 //错误代码
				String signMsg  = Request["signMsg"].ToString().Trim();                //签名字符串

				String merchantSignMsgVal="";
				KuaiQianPayment kuaiQianPayment = new KuaiQianPayment();
				// The fields are appended in a fixed order ending with key, and that order is part
				// of the signed text. Reordering these calls changes the digest, so every
				// signature check would fail.
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"merchantAcctId",merchantAcctId);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"version",version);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"language",language);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"signType",signType);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"payType",payType);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"bankId",bankId);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"orderId",orderId);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"orderTime",orderTime);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"orderAmount",orderAmount);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"dealId",dealId);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"bankDealId",bankDealId);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"dealTime",dealTime);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"payAmount",payAmount);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"fee",fee);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"ext1",ext1);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"ext2",ext2);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"payResult",payResult);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"errCode",errCode);
				merchantSignMsgVal=kuaiQianPayment.appendParam(merchantSignMsgVal,"key",key);
								
				string md5EncryptStr = kuaiQianPayment.GetMD5(merchantSignMsgVal , "utf-8");

				// Both sides are uppercased, so the comparison ignores case.
				if (signMsg.ToUpper() == md5EncryptStr.ToUpper())
				{
					String orderResult;

					switch (payResult)
					{
						// 10 is the only payResult treated as success. Any other value leads to
						// msg=false even when the signature matches.
						case "10":
							rtnOk = 1;

							rtnUrl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceiveShow.aspx?msg=success";
							//支付成功
							if(order.PayStatus==0)
							{
								// Only an order with pay status 0 is updated. A repeated notice
								// for a paid order leaves the record alone but still reports
								// success.
								orderResult="<font color=red>Modified By 快钱在线支付,本次在线交易号:"+orderId+",完成时间:"+System.DateTime.Now.ToString()+"</font><br>";
								// This stores status 2 together with a note holding the trade
								// number and the server time.
								orderDB.UpdateOrderPayStatus(orderID,2,orderResult);
							}
							break;
							
						default:
							rtnOk = 0 ;

							//支付失败
							rtnUrl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceiveShow.aspx?msg=false";
							break;
					}
				}
				else
				{
					rtnOk = 0 ;

					// A signature mismatch sends the visitor to msg=error, and the order is left
					// unchanged.
					rtnUrl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceiveShow.aspx?msg=error";
				}
			}
		}
		#endregion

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
