/*
 * Builds signed payment request URLs for the Alipay gateway and fetches the text of a gateway
 * response. Each CreatUrl overload turns its arguments into "name=value" strings, sorts them
 * ordinally with BubbleSort, joins them with '&', appends the merchant key and hashes the result
 * with GetMD5 to get the sign. The same sorted pairs are then URL-encoded after the gateway
 * address, followed by sign and sign_type. The overloads differ in which fields they send and
 * where the gateway comes from. GetATNResult is a separate helper that performs a plain GET and
 * returns the body or an error text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Net;
using System.Web;


namespace MeltaRo.Payment
{
    /// <summary>
    /// 支付宝支付对象
    /// </summary>
    public class AliPayment
    {
        /// <summary>
        /// Default gateway, used only by the first CreatUrl overload; the other overloads take the
        /// gateway as an argument.
        /// </summary>
        private string _gateway = "https://www.alipay.com/cooperate/gateway.do?";
        
        /// <summary>
        /// Gets or sets the gateway.
        /// </summary>
        /// <value>The gateway.</value>
        public string Gateway
        {
          get { return _gateway; } 
          set { _gateway = value; }
        }
        /// <summary>
        /// 加密
        /// </summary>
        public static string GetMD5(string s, string _input_charset)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            // The text is turned into bytes with the caller's charset, so the same text hashed
            // under different charsets gives different signs.
            byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding(_input_charset).GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                // ToString("x") drops the leading zero of small bytes, so byte 0x0A gives "a" and
                // PadLeft makes it "0a", keeping the result at 32 hex characters.
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 排序数组
        /// </summary>
        public static string[] BubbleSort(string[] r)
        {
            int i, j;

            string temp; // 记录临时中间值 

            for (i = 0; i < r.Length; i++) // 交换r.Length-1遍 
            {
                bool exchange = false; // 本趟排序开始前，交换标志应为假

                for (j = r.Length - 2; j >= i; j--)
                {
                    if (System.String.CompareOrdinal(r[j + 1], r[j]) < 0) // 交换条件
                    {
                        temp = r[j + 1];
                        r[j + 1] = r[j];
                        r[j] = temp;

                        exchange = true; // 发生了交换，故将交换标志置为真 
                    }
                }

                if (!exchange) // 本趟排序未发生交换，提前终止算法 
                {
                    break;
                }
            }

            return r;
        } // End of BubbleSort

        /// <summary>
        /// 生成url
        /// </summary>
        public string CreatUrl(string service, string partner, string sign_type, string out_trade_no, string subject, string body, string payment_type, string total_fee, string show_url, string seller_email, string key, string return_url, string _input_charset, string notify_url, string logistics_type, string logistics_fee, string logistics_payment, string logistics_type_1, string logistics_fee_1, string logistics_payment_1, string quantity)
        {
            // Every parameter becomes "name=value" even when its argument is empty, so an empty
            // body still yields "body=" and takes part in both the sign and the URL.
            string[] Empty = { "service=" + service, "partner=" + partner, "subject=" + subject, "body=" + body, "out_trade_no=" + out_trade_no, "price=" + total_fee, "show_url=" + show_url, "payment_type=" + payment_type, "seller_email=" + seller_email, "notify_url=" + notify_url, "_input_charset=" + _input_charset, "return_url=" + return_url, "quantity=" + quantity, "logistics_type=" + logistics_type, "logistics_fee=" + logistics_fee, "logistics_payment=" + logistics_payment, "logistics_type_1=" + logistics_type_1, "logistics_fee_1=" + logistics_fee_1, "logistics_payment_1=" + logistics_payment_1 };


            string[] SortParm = BubbleSort(Empty);
            //返回做过排序后的字符传数组
            StringBuilder sbSor = new StringBuilder();
            //重新做一个StringBuilder 是为了进行MD5加密前，不对URL加密
            for (int i = 0; i < SortParm.Length; i++)
            {
                // The last pair gets no trailing '&', so the key appended next follows the final
                // value directly with no separator.
                if (i == SortParm.Length - 1)
                {

                    sbSor.Append(SortParm[i]);
                }
                else
                {
                    sbSor.Append(SortParm[i] + "&");
                }
            }
            // The key is only hashed and never written to the URL; the sign covers the raw,
            // unencoded values.
            sbSor.Append(key);
            string mysign = GetMD5(sbSor.ToString(), _input_charset);
            // Splitting with a count of 2 keeps any '=' inside a value, so "subject=a=b" gives
            // name "subject" and value "a=b"; UrlEncode without an encoding argument uses UTF-8
            // whatever _input_charset says.
            char[] sp = new char[1] { '=' };
            StringBuilder frRal = new StringBuilder();
            // Pairs are appended straight after the gateway, so it must already end with '?' as
            // the default does; every pair ends with '&', so sign follows without a gap.
            frRal.Append(Gateway);
            //在跳转地址，添加数据
            for (int i = 0; i < SortParm.Length; i++)
            {
                //做URL编码
                frRal.Append(SortParm[i].Split(sp, 2)[0] + "=" + HttpUtility.UrlEncode(SortParm[i].Split(sp, 2)[1]) + "&");
            }
            //添加加密数据
            frRal.Append("sign=" + mysign + "&sign_type=" + sign_type);


            return frRal.ToString();
        }

        /// <summary>
        /// 生成url
        /// </summary>
        public string CreatUrl(string gateway, string service, string partner, string sign_type, string out_trade_no, string subject, string body, string total_fee, string show_url, string seller_email, string key, string return_url, string _input_charset, string notify_url, string logistics_type, string logistics_fee, string logistics_payment, string quantity)
        {
            // Same steps as the first overload, except that payment_type is fixed at 1, the
            // gateway comes from the argument rather than the Gateway property, and the "_1"
            // logistics fields are not sent.
            string[] Empty = { "service=" + service, "partner=" + partner, "subject=" + subject, "body=" + body, "out_trade_no=" + out_trade_no, "price=" + total_fee, "show_url=" + show_url, "payment_type=1", "seller_email=" + seller_email, "notify_url=" + notify_url, "_input_charset=" + _input_charset, "return_url=" + return_url, "quantity=" + quantity, "logistics_type=" + logistics_type, "logistics_fee=" + logistics_fee, "logistics_payment=" + logistics_payment };
            string[] SortParm = BubbleSort(Empty);
            //返回做过排序后的字符传数组
            StringBuilder sbSor = new StringBuilder();
            //重新做一个StringBuilder 是为了进行MD5加密前，不对URL加密
            for (int i = 0; i < SortParm.Length; i++)
            {
                if (i == SortParm.Length - 1)
                {
                    sbSor.Append(SortParm[i]);
                }
                else
                {
                    sbSor.Append(SortParm[i] + "&");
                }
            }
            sbSor.Append(key);
            string mysign = GetMD5(sbSor.ToString(), _input_charset);
            char[] sp = new char[1] { '=' };
            StringBuilder frRal = new StringBuilder();
            frRal.Append(gateway);
            //在跳转地址，添加数据
            for (int i = 0; i < SortParm.Length; i++)
            {
                //做URL编码
                frRal.Append(SortParm[i].Split(sp, 2)[0] + "=" + HttpUtility.UrlEncode(SortParm[i].Split(sp, 2)[1]) + "&");
            }
            //添加加密数据
            frRal.Append("sign=" + mysign + "&sign_type=" + sign_type);

            return frRal.ToString();
        }

        /// <summary>
        /// 生成url
        /// </summary>
        public string CreatUrl(string gateway, string service, string partner, string sign_type, string out_trade_no, string subject, string body, string total_fee, string show_url, string seller_email, string key, string return_url, string _input_charset, string notify_url)
        {
            // This overload sends total_fee where the others send price, and carries no quantity
            // or logistics fields.
            string[] Empty = { "service=" + service, "partner=" + partner, "subject=" + subject, "body=" + body, "out_trade_no=" + out_trade_no, "total_fee=" + total_fee, "show_url=" + show_url, "payment_type=1", "seller_email=" + seller_email, "notify_url=" + notify_url, "_input_charset=" + _input_charset, "return_url=" + return_url };
            string[] SortParm = BubbleSort(Empty);
            //返回做过排序后的字符传数组
            StringBuilder sbSor = new StringBuilder();
            //重新做一个StringBuilder 是为了进行MD5加密前，不对URL加密
            for (int i = 0; i < SortParm.Length; i++)
            {
                if (i == SortParm.Length - 1)
                {
                    sbSor.Append(SortParm[i]);
                }
                else
                {
                    sbSor.Append(SortParm[i] + "&");
                }
            }
            sbSor.Append(key);
            string mysign = GetMD5(sbSor.ToString(), _input_charset);
            StringBuilder frRal = new StringBuilder();
            frRal.Append(gateway);
            //在跳转地址，添加数据
            for (int i = 0; i < SortParm.Length; i++)
            {
                string[] pair = SortParm[i].Split(new char[] { '=' }, 2);
                // Here values are encoded with _input_charset, so the URL encoding and the MD5
                // input use the same charset.
                frRal.Append(pair[0] + "=" + HttpUtility.UrlEncode(pair[1], Encoding.GetEncoding(_input_charset)) + "&");
            }
            //添加加密数据
            frRal.Append("sign=" + mysign + "&sign_type=" + sign_type);

            return frRal.ToString();
        }
        /// <summary>
        /// 请求指定地址并返回响应内容
        /// </summary>
        public static string GetATNResult(string gateway, int timeout)
        {
            // Performs a GET with the timeout in milliseconds and returns the body with its line
            // breaks removed, since ReadLine strips them and the lines are appended back to back.
            // Any exception, including a timeout or an HTTP error status, becomes a string
            // starting with "错误：", so callers must inspect the text rather than catch.
            string strResult;

            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(gateway);
                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                StreamReader sr = new StreamReader(myStream, Encoding.Default);
                StringBuilder strBuilder = new StringBuilder();

                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }

                sr.Close();
                myStream.Close();
                strResult = strBuilder.ToString();
            }
            catch (Exception exp)
            {
                strResult = "错误：" + exp.Message;
            }

            return strResult;
        }
    }
}
