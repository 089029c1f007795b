/*
 * Builds a payment request URL for Alipay's instant-payment interface. GetAliPayUrl joins the
 * order values into one string, appends the merchant key and hashes the result with MD5 to make a
 * signature. The string first passes through GetGBKString, and GetMD5String hashes its GB2312
 * bytes, so the digest is taken over GB2312-encoded text. Subject and body are also URL-encoded in
 * GB2312. The lowercase hex digest is written into the ac query parameter, and no state is kept
 * between calls.
 */
using System;
using System.Text;
using System.Web;
using System.Security.Cryptography;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 在线支付
    /// </summary>
    public class OnlinePayments
    {
        public OnlinePayments()
        {
        }
        public string GetAliPayUrl(string account,string code,string cmd,string subject, string body, string order_no, string price, string ordinary_fee, string express_fee,int orderID)
        {
            /////////**Alipay支付宝增强版即时到账交易******start////// 
            OrderDB orderDB = new OrderDB();
            OrderDetails orderDetails = orderDB.GetOrderDetails(orderID);
            string Sign = null;
            string url = null;
            string showurl = null;
            string seller = null;
            string key = null;

            // The seller account is appended directly to the fixed base address, and the same
            // account is the seller value inside the signed string.
            showurl = "https://www.alipay.com/payto:" + account;
            seller = account;
            key = code;

            //获取Sign
            ///////支付处理start/////
            Sign = "cmd" + cmd + "subject" + subject;
            Sign = Sign + "body" + body;
            Sign = Sign + "order_no" + order_no;
            Sign = Sign + "price" + price;
            Sign = Sign + "ordinary_fee" + ordinary_fee;
            Sign = Sign + "express_fee" + express_fee;
            Sign = Sign + "seller" + seller;
            Sign = Sign + "partner" + "YOUR_ALIPAY_PARTNER_ID";
            // The key goes last and is only part of the hashed text; it is never written into the
            // URL.
            Sign = Sign + key;
            string am = GetMD5String(GetGBKString(Sign));///////支付处理end/////

            url = showurl + "?cmd=" + cmd;
            // Only subject and body are URL-encoded, in GB2312, and the other values are appended
            // as given. The signature was computed over the raw, unencoded subject and body.
            url = url + "&subject=" + HttpUtility.UrlEncode(subject, Encoding.GetEncoding("GB2312"));
            url = url + "&body=" + HttpUtility.UrlEncode(body, Encoding.GetEncoding("GB2312"));
            url = url + "&order_no=" + order_no;
            url = url + "&price=" + price;
            url = url + "&ordinary_fee=" + ordinary_fee;
            url = url + "&express_fee=" + express_fee;
            url = url + "&partner=" + "YOUR_ALIPAY_PARTNER_ID";
            url = url + "&ac=" + am;
            /////////**Alipay支付宝增强版即时到账交易******end//////
            return url;
        }

        /**
         * utf-8到gb2312转换
         * @utfinfo 传入编码为UTF-8的字符串
         * @return 转换为gb2312的字符串
         */
        private string GetGBKString(string utfinfo)
        {
            string gbkinfo = string.Empty;
            Encoding utf8 = Encoding.UTF8;
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            // Encodes the text as UTF-8, converts those bytes to GB2312 and decodes them back into
            // a string. Characters that GB2312 cannot represent therefore come back as the
            // encoding's replacement character, not as themselves.
            byte[] gbkBytes = utf8.GetBytes(utfinfo);
            byte[] utfBytes = Encoding.Convert(utf8, gb2312, gbkBytes);
            char[] gbkChars = new char[gb2312.GetCharCount(utfBytes, 0, utfBytes.Length)];
            gb2312.GetChars(utfBytes, 0, utfBytes.Length, gbkChars, 0);
            gbkinfo = new string(gbkChars);
            return gbkinfo;
        }

        /**
         * MD5加密（gb2312编码映射)
         * @toCryString 传入待加密的字符串
         * @return 加密后的字符串
         */
        private string GetMD5String(string toCryString)
        {
            // BitConverter.ToString writes each byte as two uppercase hex digits joined by dashes.
            // Removing the dashes and lowercasing leaves a 32-character lowercase hex digest.
            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
            //返回去掉"-"后的字符串
            return BitConverter.ToString(md5CSP.ComputeHash(Encoding.GetEncoding("gb2312").GetBytes(toCryString))).Replace("-", "").ToLower();
        }

        /**
         *个性签名字符串转换
         * @toCryString 传入待加密的字符串
         * @encoding 指定编码
         * @return 返回转换后的字符串
         */
        private string GetMD5String(string toCryString, string encoding)
        {
            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
            byte[] result1 = md5CSP.ComputeHash(Encoding.GetEncoding(encoding).GetBytes(toCryString));
            StringBuilder build = new StringBuilder();

            //返回转换16进制的字符串                        
            for (int i = 0; i < result1.Length; i++)
            {
                // Each byte becomes lowercase hex padded to two digits, so 0x0A gives "a" and then
                // "0a". The output has the same 32-character form as the other overload, but it
                // hashes bytes in the named encoding.
                build.Append(result1[i].ToString("x").PadLeft(2, '0'));
            }
            return build.ToString();
        }
    }
}
