/*
 * Handles an Alipay notification for orders read through OrderDB and PaymentDB. It loads the order
 * by out_trade_no, then its payment settings, which supply the secret key and the partner id. It
 * confirms the notice twice: remotely through Get_Http on the notify_verify service, and locally
 * by rebuilding the MD5 signature from the form fields sorted with BubbleSort. Only a verified
 * notice with status WAIT_SELLER_SEND_GOODS updates the order, to pay status 2, and answers
 * "success". Other verified statuses get "fail", and an unverified notice gets an empty reply.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;

using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class TAlipay_Notify : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Each request gets its own OrderDB and PaymentDB instances, created with the page.
        /// </summary>
        OrderDB orderDB = new OrderDB();
        PaymentDB paymentDB = new PaymentDB();
        protected void Page_Load(object sender, EventArgs e)
        {
            //用保存订单的效验码判断订单是否符合
            //订单不符合合则丢弃此请求
            if (!IsPostBack)
            {
                #region 获取支付服务器数据
                // Request.Form["out_trade_no"].ToString() throws when that field is missing, so a
                // notice without an order number fails before any verification.
                OrderDetails model = orderDB.GetOrderDetails(orderDB.GetOrderID(Request.Form["out_trade_no"].ToString()));
                PaymentDetails paymentModel = paymentDB.GetPaymentDetails(model.PaymentType);
                string key = paymentModel.PrivateKey;
                string notify_id = Request.Form["notify_id"];

                string url = "https://www.alipay.com/cooperate/gateway.do?";
                // UserID stores two parts separated by '|'; the second is the partner id sent with
                // notify_id.
                string verify_url = url + "service=notify_verify&"
                        + "partner=" + paymentModel.UserID.Split('|')[1].ToString() + "&"
                        + "notify_id=" + HttpUtility.UrlEncode(notify_id);
                #endregion //获取支付服务器数据
                // Get_Http never throws. On any failure it returns an error text, which can never
                // equal "true", so the notice is then treated as unverified.
                string ResponseTxt = Get_Http(verify_url, 120000);
                NameValueCollection data = Request.Form;
                String[] akeys = data.AllKeys;
                // AllKeys is sorted in place into ordinal order, which fixes the order of the
                // signed pairs.
                String[] Sortedstr = BubbleSort(akeys);

                //自己组合数据进行签名
                string mysign = "";
                for (int i = 0; i < Sortedstr.Length; i++)
                {
                    // Empty values and the sign and sign_type fields are left out. The remaining
                    // pairs are joined with '&', and the key is appended with no separator.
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

                string mymd5 = GetMD5(mysign);
                string sign = Request.Form["sign"];

                // The MD5 hex is lowercase, so the comparison only matches a posted sign in
                // lowercase.
                if (mymd5 == sign && ResponseTxt == "true")
                {
                    // Only the escrow status changes the order. TRADE_FINISHED and other statuses
                    // fall through to "fail" even after successful verification.
                    if (Request.Form["trade_status"] == "WAIT_SELLER_SEND_GOODS")
                    {
                        orderDB.UpdateOrderPayStatus(Request.Form["out_trade_no"], 2);
                        Response.Write("success");  //请不要修改或删除
                    }
                    else
                    {
                        Response.Write("fail");
                    }
                }
            }
        }

       
        /// <summary>
        /// 获取MD5编码
        /// </summary>
        public static string GetMD5(string s)
        {
            // Each byte is written as hex padded to two digits, giving 32 lowercase characters.
            // For example, 0x0a becomes "0a" rather than "a".
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 字母从a到z排序
        /// </summary>
        /// <param name="R">排序源</param>
        /// <returns></returns>
        public static String[] BubbleSort(String[] R)
        {
            // The array is sorted in place, and the same array is returned.
            int i, j;
            String temp;

            bool exchange;

            for (i = 0; i < R.Length; i++)
            {
                exchange = false;

                // Each pass walks from the end toward i and swaps adjacent items that are out of
                // ordinal order. This carries the smallest remaining string into position i. For
                // example, ["b","a","c"] becomes ["a","b","c"] on the first pass, and the second
                // pass makes no swap and stops.
                for (j = R.Length - 2; j >= i; j--)
                {
                    if (System.String.CompareOrdinal(R[j + 1], R[j]) < 0)
                    {
                        temp = R[j + 1];
                        R[j + 1] = R[j];
                        R[j] = temp;

                        exchange = true;
                    }
                }

                // A pass with no swaps means the rest is already ordered, so the loop ends early.
                if (!exchange)
                {
                    break;
                }
            }
            return R;
        }

        /// <summary>
        /// 获取HTTP请求
        /// </summary>
        /// <param name="a_strUrl">请求的URL</param>
        /// <param name="timeout">请求的超时时间（毫秒）</param>
        /// <returns></returns>
        public String Get_Http(String a_strUrl, int timeout)
        {
            string strResult;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);
                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                // The response is read with the system default encoding, one line at a time.
                StreamReader sr = new StreamReader(myStream, Encoding.Default);
                StringBuilder strBuilder = new StringBuilder();
                // ReadLine drops line breaks, so a reply of "true" followed by a newline comes
                // back as exactly "true", which the caller compares against.
                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }

                strResult = strBuilder.ToString();
            }
            catch (Exception exp)
            {
                // Any failure, such as a timeout, DNS error or HTTP error, is turned into the
                // message text with a prefix instead of being rethrown.
                strResult = "错误：" + exp.Message;
            }
            return strResult;
        }

        /// <summary>
        /// InitializeComponent runs before the base initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

    }
}
