/*
 * Handles the bank's return to this page after a credit card payment. On the first GET it reads
 * signMsg, has EverbrightBank.P7Verify turn it into an XML string, and reads result elements from
 * that XML. A TranResult of "0" counts as success: the order, amount, payer and trade numbers are
 * copied into result and a PayNotify, the order's ID is looked up, and OrderDB.OrderPayNotify
 * records the payment. Any other outcome sets a failure tooltip and logs the raw verified XML.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    /// <summary>
    ///光大银行信用卡支付
    /// </summary>
    public partial class EverbrightBrankReturn : PaymentBase
    {
        public NetPayResult result = new NetPayResult();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //商户取得signMsg字段
                string signMsg = Utils.ReqStrParams("signMsg", "");
                // An absent or empty signMsg makes the page do nothing, and result is left
                // untouched.
                if (signMsg.Length > 0)
                {
                    //调用P7Verify函数进行验签
                    EverbrightBank eb = new EverbrightBank();
                    string temp = eb.P7Verify(signMsg);
                    string tooltip = string.Empty;
                    XmlDataDocument xmlDoc = new XmlDataDocument();
                    // A null resolver keeps LoadXml from fetching external DTDs or entities named
                    // in the returned XML, and LoadXml still throws if temp is not well-formed.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(temp);
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("TranResult"))
                    {
                        // Each of these loops keeps the text of the last matching element. Here
                        // "0" maps to 1 and anything else to -1, and without a TranResult element
                        // this code never sets Flag.
                        result.Flag = node.InnerXml == "0" ? 1 : -1;
                    }
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("RetMsg"))
                    {
                        tooltip = node.InnerXml;
                    }
                    if (result.Flag.Equals(1))
                    {
                        PayNotify pn = new PayNotify();

                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("MerNo"))
                        {
                            result.MerID = node.InnerXml;
                        }
                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("OriOrderNo"))
                        {
                            result.OrderNo = node.InnerXml;
                        }
                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("OrderAmt"))
                        {
                            result.PayMoney = node.InnerXml ;
                        }
                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("AccNo"))
                        {
                            pn.PayerAccount = node.InnerXml;
                        }
                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("CstName"))
                        {
                            pn.PayerName = node.InnerXml;
                        }
                        foreach (XmlNode node in xmlDoc.GetElementsByTagName("PayNo"))
                        {
                            result.OutTradeNo = node.InnerXml;
                        }
                        DataTable dtOrder = OrderDB.GetOrderPaymentType(result.OrderNo);
                        // At least one row must exist for the order number, and the first row's
                        // OrderID is parsed to an int and stored back as text.
                        result.OrderID = Utils.Parse<int>(dtOrder.Rows[0]["OrderID"]).ToString();
                        pn.OrderNo = result.OrderNo;
                        // The OrderAmt text must parse as a decimal, for example "100.00" gives
                        // 100.00m; otherwise decimal.Parse throws before the notification is sent.
                        pn.PayMoney = decimal.Parse(result.PayMoney);
                        pn.PayMethod = (int)PayMethod.PayOnline;
                        pn.PaymentName = " 光大银行信用卡支付";
                        pn.PayerBank = "光大银行信用卡";
                        pn.SellerBank = "光大银行信用卡";
                        pn.SellerAccount = result.MerID;
                        pn.WorkPeople = "system";
                        pn.PayTime = System.DateTime.Now.ToString();
                        pn.OutTradeNo = result.OutTradeNo;
                        pn.Remark = "光大银行信用卡付款通知";
                        pn.Status = Status.Normal;
                        pn.OpRule = "系统";
                        int errorFlag = 0;
                        // errorFlag is passed by ref and not read afterwards, and the success
                        // values below are set once the call returns.
                        OrderDB.OrderPayNotify(pn, ref errorFlag);
                        result.Flag = 1;
                        result.Tooltip = "支付成功！";
                    }
                    else
                    {
                        result.Flag = -1;
                        result.Tooltip = "支付失败！";
                        // OrderNo is only filled in the success branch, so the raw XML in temp
                        // carries the details of the failed payment.
                        string msg = "支付失败->订单编号：" + result.OrderNo + ",返回数据：" + temp;
                        MeltaRoLogger.AddNotifyLogger("光大银行信用卡支付接口", msg);
                    }

                }
            }
        }

    }
}
