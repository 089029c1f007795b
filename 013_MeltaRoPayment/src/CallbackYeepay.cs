/*
 * Handles the gateway callback for one order. The OrderID query value selects the order, and the
 * order's payment type yields the merchant ID and key used to check the callback's hmac over the
 * r0 to r9 fields. A callback that passes is then matched against the stored order by order
 * number, OrderID and amount. Only when every check holds is a confirmation written and, for an
 * order still at status 0, its pay status updated.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

using com.yeepay;

using System.Data;
using System.Data.SqlClient;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class CallbackYeepay : Page
    {
        public OrderDetails order = new OrderDetails();
      public static string merchantId;//商户编号
      public static string keyValue;  //商户密钥
      public string sCmd;    //业务类型，必须为“Buy”
      public  string sErrorCode; //返回码，如果Callback成功，该参数一定为1
      public string sTrxId;  //易宝交易流水号
      public string amount;  //交易金额
      public  string cur;        //交易币种，"CNY"类型
      public string productId;   //商品编号
      public string orderId; //商家订单号
      public string userId;  //用户标示
      public  string mp;     //商户扩展信息
      public string bType;   //应答机制，回调时，此值必须为“2”
      public string svrHmac; //校验码
      public bool isOk;

      protected HtmlForm Form1;


      protected void Page_Load(object sender, EventArgs e)
      {
          OrderDB orderdb = new OrderDB();
          // A missing OrderID makes ToString throw and a non-numeric one makes int.Parse throw, so
          // the request fails before any verification.
          int OrderID = int.Parse(Request["OrderID"].ToString());
           order = orderdb.GetOrderDetails(OrderID);
          PaymentDB paymentdb = new PaymentDB();
          PaymentDetails paymnetdetails = paymentdb.GetPaymentDetails(order.PaymentType);
          string strUserID = paymnetdetails.UserID;

          // UserID holds '|'-separated values and the merchant ID is the first part, so "1001|abc"
          // gives "1001".
          merchantId = strUserID.Split('|')[0].ToString() ;
          keyValue = paymnetdetails.PrivateKey;
          sCmd = Request.QueryString["r0_Cmd"];
          sErrorCode = Request.QueryString["r1_Code"];
          sTrxId = Request.QueryString["r2_TrxId"];
          amount = Request.QueryString["r3_Amt"];
          cur = Request.QueryString["r4_Cur"];
          productId = Request.QueryString["r5_Pid"];
          orderId = Request.QueryString["r6_Order"];
          userId = Request.QueryString["r7_Uid"];
          mp = Request.QueryString["r8_MP"];
          bType = Request.QueryString["r9_BType"];
          svrHmac = Request.QueryString["hmac"];



          isOk = Buy.VerifyCallback(CallbackYeepay.merchantId, CallbackYeepay.keyValue, sCmd, sErrorCode, sTrxId, amount, cur, productId, orderId, userId, mp, bType, svrHmac);

          if (isOk)
          {
              //签名中的订单号和金额必须与本订单一致
              DataTable dt = OrderDB.GetOrderPaymentType(orderId);
              decimal paidAmount;
              // The signature alone does not tie the callback to this order. The row found for
              // r6_Order must carry the same OrderID as the query and a TotalPrice equal to r3_Amt
              // as a decimal, so "10.00" matches a stored 10.
              isOk = dt != null && dt.Rows.Count > 0
                  && Utils.Parse<int>(dt.Rows[0]["OrderID"]) == OrderID
                  && decimal.TryParse(amount, out paidAmount)
                  && paidAmount == Utils.Parse<decimal>(dt.Rows[0]["TotalPrice"]);
          }

          if (isOk)
          {
                  Response.Write("SUCCESS交易成功!<br>商家订单号:" + orderId+"<br>交易金额:" + amount+ "<br>YeePay易宝交易流水号:" + sTrxId + "<BR>");


                // Only an order still at status 0 is updated, so a repeated callback writes the
                // confirmation again but leaves the order alone.
                if (order.Status == 0)
                  {
                      
                      string msg = "<font color=red>Modified By YeePay易宝支付,本次在线交易号:" + orderId
                            + ",完成时间:" + DateTime.Now.ToString() + "</font><br>";
                      orderdb.UpdateOrderPayStatus(OrderID, 2, msg);                      
                  }
          }
          else
          {
              // Reached alike for a bad hmac, a missing order row, a different OrderID or an
              // amount mismatch.
              Response.Write("交易签名被篡改");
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
