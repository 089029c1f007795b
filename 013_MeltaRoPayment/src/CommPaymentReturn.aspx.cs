/*
 * Shows the outcome of a payment return: a COM signing client is set up from a merchant XML file,
 * and the posted notifyMsg is split into a message and a trailing signature and verified. The
 * message's pipe-separated fields then give the order number, amount and result. If setup or
 * verification fails, the error is written and the response ends.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using B2CCLIENTCOMCTRLLib;
using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.Payment {
    public class CommPaymentReturn : PaymentBase {
        protected System.Web.UI.WebControls.Label lbTradeResult;
        protected string orderNo = "";
        protected string payMoney = "0";
        protected void Page_Load(object sender, System.EventArgs e) {
            B2CClientCOM B2CClient = new B2CClientCOM();

            //系统管理员初始化 获取密钥及证书信息
            int nRet;
            nRet = B2CClient.Initialize(Server.MapPath("/" + Utils.ShopFolder + "Payment/Comm/B2CMerchant.xml"));//完成加密类的基本配置
            if (nRet != 0) {
                Response.Write("初始化失败，错误信息：" + "<br/>" + B2CClient.GetLastErr());
                Response.End();
                return;
            }
            string v_md5info = string.Empty;
            string v_msg = string.Empty;
            string notifyMsg = Utils.ReqStrParams("notifyMsg", "");
            if (notifyMsg.Length <= 0)
                return;

            // The signature follows the last pipe and the message keeps that pipe, so "a|b|sig"
            // gives "a|b|" and "sig".
            int indexof = notifyMsg.LastIndexOf("|");
            v_md5info = notifyMsg.Substring(indexof + 1);
            v_msg = notifyMsg.Substring(0, indexof + 1);
            nRet = B2CClient.Sign_detachverify(v_msg.Trim(), v_md5info.Trim());
            if (nRet != 0) {
                Response.Write("验证签名失败，错误信息：" + B2CClient.GetErrorMessage());
                Response.End();
                return;
            }

            // Counting from zero, field 1 is the order number, field 2 the amount and field 9 the
            // result.
            string[] nors = v_msg.Split('|');

            //支付结果
            string pzresult = nors[9];
            //订单编号 
            orderNo = nors[1];
            //付款金额
            payMoney = nors[2];

            // Only exactly "1" counts as paid.
            if (pzresult == "1") {
                lbTradeResult.Text = "支付成功";
            }
            else {
                lbTradeResult.Text = "支付失败";
            }

        }
    }
}
