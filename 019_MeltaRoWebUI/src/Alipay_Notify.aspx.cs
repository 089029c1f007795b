/*
 * Handles the payment notification that Alipay posts to the server for an order. Page_Load loads
 * the order and its payment settings, then makes two checks: it asks the gateway through Get_Http
 * whether the notify_id is genuine, and it rebuilds the signature. To rebuild it, the posted field
 * names are sorted with BubbleSort, the non-empty fields are joined, the partner key is appended
 * and the result is hashed with GetMD5. Only when both checks pass is the trade status examined.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Specialized;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.IO;
using System.Net;
using System.Security.Cryptography;


namespace MeltaRo.WebUI
{
    /// <summary>
    /// Alipay_Notify 的摘要说明。
    /// </summary>
    public class Alipay_Notify : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Page_Load uses orderDB to map out_trade_no to an order and later to mark it paid, and
        /// paymentDB to load the partner settings for that order's payment type.
        /// </summary>
        private OrderDB orderDB = new OrderDB();
        private PaymentDB paymentDB = new PaymentDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面


            if (!IsPostBack)//如果该页面不是Postback就执行AliPay操作.Postback是指该事件时页面被从新加载时触发(eg. OnSelectedIndexChange)
            {
                int orderid = orderDB.GetOrderID(Request.Form["out_trade_no"].ToString());
                OrderDetails odet = orderDB.GetOrderDetails(orderid);
                PaymentDetails pdet = paymentDB.GetPaymentDetails(odet.PaymentType);


                //从数据库读出相关信息
                string SECURITY_CODE = pdet.PrivateKey;
                // The partner ID is the second '|'-separated field of the stored UserID; a value
                // with no '|' makes the index throw.
                string userID = pdet.UserID.Split('|')[1].ToString();


                //以下url是接收请求并验证,通讯都基于HTTPS，120000是超时时间设置
                string url = "https://www.alipay.com/cooperate/gateway.do?";
                url = url + "service=notify_verify&partner=" + userID + "&notify_id=" + Request.Form["notify_id"];
                // HttpWebRequest timeouts are in milliseconds, so the gateway gets 120 seconds. A
                // network failure comes back as error text, which never equals "true".
                string strResponseTxt = Get_Http(url, 120000);

                //获取返回的参数信息即用户支付成功后返回的所有信息
                NameValueCollection coll = Request.Form;
                String[] requestItem = coll.AllKeys;
                // Sorting is ordinal, so the joined string has a fixed key order whatever order
                // the fields were posted in; the keys array is sorted in place.
                String[] sortedItem = BubbleSort(requestItem); //使用BubbleSort算法进行排序

                string veryfy_content = "";
                //以下的一段把所有获取的信息（除去sign和sign_type）做了一个拼凑字符串工作，我们用这个字符串和产生的签名和支付宝返回的签名做匹配。
                for (int i = 0; i < sortedItem.Length; i++)
                {
                    // Empty values and the sign and sign_type fields are left out. Example: posted
                    // b=2, a=1, c= (empty), sign=x gives "a=1&b=2".
                    if (Request.Form[sortedItem[i]] != "" && sortedItem[i] != "sign" && sortedItem[i] != "sign_type")
                    {
                        if (veryfy_content == "")
                        {
                            veryfy_content = sortedItem[i] + "=" + Request.Form[sortedItem[i]];
                        }
                        else
                        {
                            veryfy_content = veryfy_content + "&" + sortedItem[i] + "=" + Request.Form[sortedItem[i]];
                        }
                    }
                }
                // The key is appended with no separator, so "a=1&b=2" with key K is hashed as
                // "a=1&b=2K".
                veryfy_content = veryfy_content + SECURITY_CODE;
                string mysign = GetMD5(veryfy_content); //使用MD5算法产生签名
                string alipaysign = Request.Form["sign"]; //支付宝通知返回的签名
                // If either the signature or the gateway check fails, nothing is written to the
                // response.
                if (mysign == alipaysign && strResponseTxt == "true")
                {
                    // Only the WAIT_SELLER_SEND_GOODS status marks the order paid and answers
                    // "success"; any other status answers "fail" and leaves the order unchanged.
                    if (Request.Form["trade_status"] == "WAIT_SELLER_SEND_GOODS")
                    {
                        // 成功处理支付宝的返回请求，更新数据库订单状态
                        orderDB.UpdateOrderPayStatus(Request.Form["out_trade_no"], (int)ORDER_STATUS.PAYED);
                        Response.Write("success");
                        return;
                    }
                    else
                    {
                        Response.Write("fail");
                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Hashes the UTF-8 bytes of s and returns 32 lowercase hex characters. PadLeft keeps each
        /// byte two digits wide, so 0x0A gives "0a" rather than "a".
        /// </summary>
        public static string GetMD5(string s)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));
            System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            return sb.ToString();
        }

        public static string[] BubbleSort(string[] R)
        {
            int I, J;
            string temp;
            bool swapped;
            for (I = 0; I <= R.Length - 1; I++)
            {
                swapped = false;
                for (J = R.Length - 2; J >= I; J--)
                {
                    if (string.CompareOrdinal(R[J + 1], R[J]) < 0)
                    {
                        temp = R[J + 1];
                        R[J + 1] = R[J];
                        R[J] = temp;
                        swapped = true;
                    }
                }
                if (!swapped)
                    break;
            }
            return R;
        }

        /// <summary>
        /// Returns the response body with its line breaks dropped, because each ReadLine result is
        /// appended with no separator. The body is decoded with the system default encoding. Any
        /// exception becomes error text holding its message, so the caller always gets a string
        /// back.
        /// </summary>
        public string Get_Http(string a_strUrl, int timeout)
        {
            string strResult;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);
                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                StreamReader sr = new StreamReader(myStream, System.Text.Encoding.Default);
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }

                strResult = strBuilder.ToString();
            }
            catch (Exception exp)
            {
                strResult = "错误：" + exp.Message;
            }
            return strResult;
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
