/*
 * Builds a signed payment link for an order, using the payment service's payto address for the
 * seller account. GetAliPayUrl joins the request fields into a hash text as name-value pairs in a
 * fixed order and appends the security code. It then takes MD5 of that text's GB2312 bytes as the
 * ac value and finally puts the same fields, minus seller and code, into the URL query.
 * GetGBKString and the MD5 helpers handle the GB2312 conversion and the lowercase hex output.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.Security.Cryptography;


namespace MeltaRo.Utility
{
    /// <summary>
    /// 在线支付(阿里巴巴)
    /// </summary>
    public class OnlinePayments
    {
        /// <summary>
        /// 使用支付宝接口
        /// </summary>
        public OnlinePayments()
        {
        }
        /// <summary>
        /// 实例化支付链接
        /// </summary>
        /// <param name="account"></param>
        /// <param name="code"></param>
        /// <param name="cmd"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="order_no"></param>
        /// <param name="price"></param>
        /// <param name="ordinary_fee"></param>
        /// <param name="express_fee"></param>
        /// <returns></returns>
        public string GetAliPayUrl(string account, string code, string cmd, string subject, string body, string order_no, string price, string ordinary_fee, string express_fee,int orderID)
        {
            OrderDB orderDB=new OrderDB ();
            OrderDetails Details=orderDB.GetOrderDetails(orderID);
            string tokenStr = null;
            string orderUrl = null;
            string payUrl = null;
            string toAccount = null;
            string securityToken = null;

            // The seller account goes in the URL path, so it appears in the hash text but not in
            // the query.
            payUrl = "https://www.alipay.com/payto:" + account;
            toAccount = account;
            securityToken = code;
            // The hash text is each field's name followed directly by its value, with no
            // separators; ac only matches the query if the query carries these same values.
            tokenStr = "cmd" + cmd + "subject" + subject;
            tokenStr += "body" + body;
            tokenStr += "order_no" + order_no;
            tokenStr += "price" + price;
            tokenStr += "ordinary_fee" + ordinary_fee;
            tokenStr += "express_fee" + express_fee;
            tokenStr += "seller" + toAccount;
            tokenStr += "partner" + "YOUR_ALIPAY_PARTNER_ID";
            // The security code is hashed only and never put in the URL.
            tokenStr += securityToken;
            string ac = GetMD5String(GetGBKString(tokenStr));            //计算产生Token

            // Only subject and body are URL-encoded, using GB2312 to match the hashed bytes; the
            // other values are appended as given.
            orderUrl = payUrl + "?cmd=" + cmd;
            orderUrl += "&subject=" + HttpUtility.UrlEncode(subject, Encoding.GetEncoding("GB2312"));
            orderUrl += "&body=" + HttpUtility.UrlEncode(body, Encoding.GetEncoding("GB2312"));
            orderUrl += "&order_no=" + order_no;
            orderUrl += "&price=" + price;
            orderUrl += "&ordinary_fee=" + ordinary_fee;
            orderUrl += "&express_fee=" + express_fee;
            orderUrl += "&partner=" + "YOUR_ALIPAY_PARTNER_ID";
            orderUrl += "&ac=" + ac;
            return orderUrl;
        }

        /// <summary>
        /// 把指定的Unicode编码的字符串转换成GB码的字符串
        /// </summary>
        /// <param name="utfinfo">Unicode 编码的字符串</param>
        /// <returns>GB2312编码的字符串</returns>
        private string GetGBKString(string utfinfo)
        {
            string gbkinfo = string.Empty;
            Encoding utf = Encoding.UTF8;
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            byte[] gbk = utf.GetBytes(utfinfo);
            // Converting to GB2312 and back means any character it cannot represent becomes the
            // encoding's fallback character before hashing.
            byte[] tempgbk = Encoding.Convert(utf, gb2312, gbk);
            char[] utfBuffer = new char[gb2312.GetCharCount(tempgbk, 0, tempgbk.Length)];
            gb2312.GetChars(tempgbk, 0, tempgbk.Length, utfBuffer, 0);
            gbkinfo = new string(utfBuffer);
            return gbkinfo;
        }

        /// <summary>
        /// 计算字符串的MD5散列数据
        /// </summary>
        /// <param name="toCryString"></param>
        /// <returns></returns>
        private string GetMD5String(string toCryString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Gives 32 lowercase hex digits: the 16 hash bytes formatted as dash-separated pairs,
            // with the dashes removed and the letters lowered.
            return BitConverter.ToString(md5.ComputeHash(Encoding.GetEncoding("gb2312").GetBytes(toCryString))).Replace("-", "").ToLower();
        }
        /// <summary>
        /// 计算字符串的MD5散列数据
        /// </summary>
        /// <param name="toCryString"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        private string GetMD5String(string toCryString,string encoding)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] resultBuffer = md5.ComputeHash(Encoding.GetEncoding(encoding).GetBytes(toCryString));
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < resultBuffer.Length; i++)
            {
                // Each byte is written as lowercase hex padded to two digits, for example 10
                // becomes "0a", matching the format of the other overload.
                builder.Append(resultBuffer[i].ToString("x").PadLeft(2, '0'));
            }
            return builder.ToString();
        }


    }
}
