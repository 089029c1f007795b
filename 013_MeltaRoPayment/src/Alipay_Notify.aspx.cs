/*
 * Handles Alipay's server-to-server payment notification. It reads the posted fields and looks up
 * the order's merchant settings. It accepts the notice only when Alipay's remote notify_id check
 * returns "true" and a locally computed MD5 signature equals the posted sign. The order row
 * supplies the partner id and the secret key, and the local signature is built from the sorted
 * form fields with that key appended. For an accepted notice with a paid or escrow status, it
 * records the payment through OrderDB.OrderPayNotify. The reply body is "success" on acceptance,
 * "fail" with a log entry on rejection, and empty when the order number, the signature or the
 * order row is missing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Security.Cryptography;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class Alipay_Notify : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //用保存订单的效验码判断订单是否符合
            //订单不符合合则丢弃此请求

            #region 获取支付服务器数据
                //获得支付宝POST过来的信息
                string trade_no = Utils.ReqStrParams("trade_no", "");
                string out_trade_no = Utils.ReqStrParams("out_trade_no", "");
                decimal total_fee = Utils.ReqDecParams("total_fee", 0.00M);
                string buyer_id = Utils.ReqStrParams("buyer_id", "");
                string buyer_email = Utils.ReqStrParams("buyer_email", "");
                DateTime notify_time = Utils.ReqDTParams("notify_time", DateTime.MinValue);
                string sign = Utils.ReqStrParams("sign", "");
                string trade_status = Utils.ReqStrParams("trade_status", "");
            #endregion //获取支付服务器数据
                // Both the order number and the posted signature must be present. Otherwise the
                // page writes nothing at all, neither "success" nor "fail".
                if (!out_trade_no.Equals("") && !sign.Equals(""))
                {
                    DataTable dt = OrderDB.GetOrderPaymentType(out_trade_no);
                    // An unknown order number also ends the request with an empty response.
                    if (dt.Rows.Count > 0)
                    {
                        string userID = Utils.Parse<string>(dt.Rows[0]["UserID"]);
                        // UserID holds two parts separated by '|'. Index 1 is the partner id sent
                        // to the verification service, and index 0 is later passed to
                        // OrderPayNotify. A value with no '|' makes the index-1 lookup throw.
                        string partner = userID.Split('|')[1].ToString();//合作伙伴id（必须填写）
                        //获取商户密钥
                        string key = Utils.Parse<string>(dt.Rows[0]["PrivateKey"]);//商户的key（必须填写）
                        string input_charset = "utf-8";//字符编码格式 目前支持 gb2312 或 utf-8
                        //xml请求支付宝的地址
                        string verify_url = "https://www.alipay.com/cooperate/gateway.do?service=notify_verify";
                        // notify_id is read straight from the form and URL-encoded into the query
                        // string, so the remote check can only return "true" for an id that Alipay
                        // itself issued.
                        verify_url = verify_url + "&partner=" + partner + "&notify_id=" + HttpUtility.UrlEncode(Request.Form["notify_id"]);
                        //获取支付宝ATN返回结果，true是正确的订单信息，false 是无效的
                        string responseTxt = AliPayment.GetATNResult(verify_url, 120000);
                        //获取支付宝服务器数据
                        NameValueCollection data = Request.Form;
                        String[] akeys = data.AllKeys;
                        // The keys are sorted before joining, so the rebuilt string does not
                        // depend on the order in which the form fields arrived.
                        String[] Sortedstr = AliPayment.BubbleSort(akeys);

                        //自己组合数据进行签名
                        string mysign = "";
                        for (int i = 0; i < Sortedstr.Length; i++)
                            {
                                // Empty values and the sign and sign_type fields are skipped. For
                                // example, the fields out_trade_no=1, trade_no=2, sign=x and
                                // sign_type=MD5 sort to out_trade_no, sign, sign_type, trade_no.
                                // They join to "out_trade_no=1&trade_no=2", and the key is then
                                // appended with no separator.
                                if (Request.Form[Sortedstr[i]] != "" && Sortedstr[i] != "sign" && Sortedstr[i] != "sign_type")
                                {
                                    if (mysign == "")
                                    {
                                        mysign += Sortedstr[i] + "=" + Request.Form[Sortedstr[i]];
                                    }
                                    else
                                    {
                                        mysign += "&" + Sortedstr[i] + "=" + Request.Form[Sortedstr[i]];
                                    }
                                }
                            }
                        mysign = mysign + key;

                        //自己的md5签名结果与支付宝返回的md5签名结果对比
                        string mymd5 = AliPayment.GetMD5(mysign, input_charset);

                        // Both conditions must hold. A matching signature with a failed remote
                        // check, or the reverse, is rejected and logged.
                        if (mymd5 == sign && responseTxt == "true")//验证成功
                        {

                            // Other statuses still get "success" below but record no payment.
                            if (trade_status == "WAIT_SELLER_SEND_GOODS" || trade_status == "TRADE_FINISHED" || trade_status == "TRADE_SUCCESS")
                            {
                                #region 生成支付信息
                                //生成一个支付单
                                int status = 1;

                                string note = "";//处理说明
                                if (trade_status == "WAIT_SELLER_SEND_GOODS")
                                {
                                    note = "支付宝担保支付";
                                }
                                else
                                {
                                    note = "支付宝直接到账";
                                }
                                // The same status variable is passed as an input and by ref, so
                                // the call may overwrite it; it is not read afterwards. Buyer
                                // email and id are combined as "email(id)" for both payer fields.
                                OrderDB.OrderPayNotify(out_trade_no
                                               , total_fee
                                               , status
                                               , note
                                               , buyer_email + "(" + buyer_id + ")"
                                               , "支付宝"
                                               , buyer_email + "(" + buyer_id + ")"
                                               , "支付宝"
                                               , userID.Split('|')[0].ToString()
                                               , "system"
                                               , notify_time
                                               , trade_no.ToString()
                                               , "支付宝付款通知"
                                               , 1
                                               , "系统"
                                               , ref status
                                               );
                                #endregion
                            }

                            //请不要修改或删除
                            Response.Write("success");
                        }
                        else//验证失败
                        {
                            // The log line records the order number, both signatures and the
                            // remote result, so a mismatch can be traced to the signature or to
                            // the notify_id check.
                            Response.Write("fail");

                            //记录日志
                            string txt = "订单编号：" + out_trade_no + "," +
                                           "MD5结果:mysign=" + mymd5 + "," +
                                           "sign=" + sign + "," +
                                           "responseTxt=" + responseTxt;
                            Logger.MeltaRoLogger.AddNotifyLogger("alipay", txt);
                        }
                    }
                }
        }
    }
}
