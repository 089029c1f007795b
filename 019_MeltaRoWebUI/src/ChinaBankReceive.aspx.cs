/*
 * Handles the payment gateway's return for one order. It loads the order named by the OrderID
 * query value and that order's payment settings, then reads the posted v_* fields. It checks them
 * against an MD5 of v_oid, v_pstatus, v_amount, v_moneytype and the merchant private key. The
 * outcome sets status_msg, and a success on an order still at status 0 marks the order paid with
 * status 2.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using cn.com.chinabank.CBSecurity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// ChinaBankReceive 的摘要说明。
	/// </summary>
	public class ChinaBankReceive : System.Web.UI.Page
	{
		#region 字段值
		protected string v_oid=null;
		protected string v_pstatus=null;
		protected string v_pstring=null;
		protected string v_pmode=null;
		protected string v_md5str=null;
		protected string v_amount=null;
		protected string v_moneytype=null;
		protected string remark1=null;
		protected string remark2=null;
		protected string status_msg=null;


		public OrderDetails order=new OrderDetails();
		#endregion 

		protected void Page_Load(object sender, System.EventArgs e)
		{
			OrderDB db =new OrderDB();
			int orderID=int.Parse(Request.QueryString["OrderID"]);
			order=db.GetOrderDetails(orderID);
			PaymentDB paydb=new PaymentDB();
			PaymentDetails paydetail = paydb.GetPaymentDetails(order.PaymentType);
			// The key belongs to the payment method stored on the order, so the signature is
			// checked with that method's key.
			string key=paydetail.PrivateKey;


			v_oid =Request["v_oid"];
			v_pstatus = Request["v_pstatus"];
			v_pstring = Request["v_pstring"];
			v_pmode = Request["v_pmode"];
			v_md5str = Request["v_md5str"];
			v_amount = Request["v_amount"];
			v_moneytype = Request["v_moneytype"];
			remark1 = Request["remark1"];
			remark2 = Request["remark2"];

			string text = v_oid +v_pstatus + v_amount +v_moneytype +key ;

			bool md5CheckResult = MD5Util.verifyMD5(text,v_md5str);
			// This stays -1 if v_pstatus is not an integer, because the empty catch swallows the
			// parse error. It is also forced to -1 by a failed MD5 check or by an amount unlike
			// NeedPayMoney in fixed-point form; for example, 100 must arrive as "100.00".
			int status =-1;

			try {
				status = Int32.Parse(v_pstatus);
				if(!md5CheckResult || v_amount != string.Format("{0:f}", order.NeedPayMoney)) status =-1;
			}catch{
				
			}

			// Any status other than -1, 20 or 30 matches no case and leaves status_msg null.
			switch(status){
				case -1:
					status_msg="MD5校验码错误！";
					break;
				case 20:
					status_msg="支付成功!";
					// Only an order still at status 0 is updated, so a repeated success return
					// adds no second log line.
					if(order.Status==0)
					{
						string log="<font color=red>Modified By 网银在线支付,本次在线交易号:"+v_oid+",完成时间:"+DateTime.Now+"</font><br>";
						db.UpdateOrderPayStatus(int.Parse(Request.QueryString["OrderID"]),2,log);
					}
					break;
				case 30:
					status_msg="支付失败!";
					break;
			}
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
