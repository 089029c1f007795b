/*
 * Builds and checks China UnionPay gateway messages signed with MD5. createPayHtml maps a
 * positional value array onto the reqVo field names in a sorted list. It signs that list and emits
 * a hidden form that posts itself to gateWay as soon as the page loads. checkSign maps a reply's
 * values onto notifyVo the same way and recomputes the signature for comparison. Both use the same
 * scheme: every "name=value&" pair in sorted key order, followed by the MD5 of securityKey, hashed
 * again. All settings live in static fields, so every instance and every call in the process
 * shares one configuration.
 */
using System;
using System.Collections;
using System.Text;

namespace MeltaRo.Payment
{
    /// <summary>
    /// 名称：接入（对账）验证签名方法
    /// 功能：使用该类传入传入参数和签名到实例化的构造方法中，实现签名方法
    /// </summary> 
    public class ChinaUnionPay : IComparer
    {
        #region Properties
        /// <summary>
        /// These fields are static. A value assigned through any instance property changes it for
        /// all requests, and the static methods read these fields directly.
        /// </summary>
        public static string gateWay = "https://unionpaysecure.com/api/Pay.action";
        public static string securityKey = "银联支付安全校验码";
        public static string signType = "MD5";
        public static string version = "1.0.0";
        public static string charset = "UTF-8";
        public static string transType = "01";//网关消费/购买的交易类型为：01，交易流水号。
        public static string origQid;
        public static string merId;
        public static string merAbbr;
        public static string acqCode;
        public static string merCode;
        public static string commodityUrl;
        public static string commodityName;
        public static string commodityUnitPrice;
        public static string commodityQuantity;
        public static string commodityDiscount;
        public static string transferFee;
        public static string orderNumber;
        public static string orderAmount;
        /// <summary>
        /// 156 is sent as orderCurrency unless OrderCurrency is set to another value.
        /// </summary>
        public static string orderCurrency = "156";//目前接口交易支持人民币
        public static string orderTime;
        public static string customerIp;
        public static string customerName;
        public static string defaultPayType;
        public static string defaultBankNumber;
        public static string transTimeout;
        public static string frontEndUrl;
        public static string backEndUrl;
        public static string merReserved;
        public static string signMethod = "signMethod";
        public static string signature = "signature";
        /// <summary>
        /// Each instance property only reads or writes the matching static field and keeps no
        /// per-instance state.
        /// </summary>
        public string GateWay
        {
            get { return gateWay; }
            set { gateWay = value; }
        }
        public string SecurityKey
        {
            get { return securityKey; }
            set { securityKey = value; }
        }
        public string SignType
        {
            get { return signType; }
            set { signType = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public string Charset
        {
            get { return charset; }
            set { charset = value; }
        }
        public string TransType
        {
            get { return transType; }
            set { transType = value; }
        }
        public string OrigQid
        {
            get { return origQid; }
            set { origQid = value; }
        }
        public string MerId
        {
            get { return merId; }
            set { merId = value; }
        }
        public string MerAbbr
        {
            get { return merAbbr; }
            set { merAbbr = value; }
        }
        public string AcqCode
        {
            get { return acqCode; }
            set { acqCode = value; }
        }
        public string MerCode
        {
            get { return merCode; }
            set { merCode = value; }
        }
        public string CommodityUrl
        {
            get { return commodityUrl; }
            set { commodityUrl = value; }
        }
        public string CommodityName
        {
            get { return commodityName; }
            set { commodityName = value; }
        }
        public string CommodityUnitPrice
        {
            get { return commodityUnitPrice; }
            set { commodityUnitPrice = value; }
        }
        public string CommodityQuantity
        {
            get { return commodityQuantity; }
            set { commodityQuantity = value; }
        }
        public string CommodityDiscount
        {
            get { return commodityDiscount; }
            set { commodityDiscount = value; }
        }
        public string TransferFee
        {
            get { return transferFee; }
            set { transferFee = value; }
        }
        public string OrderNumber
        {
            get { return orderNumber; }
            set { orderNumber = value; }
        }
        public string OrderAmount
        {
            get { return orderAmount; }
            set { orderAmount = value; }
        }
        public string OrderCurrency
        {
            get { return orderCurrency; }
            set { orderCurrency = value; }
        }
        public string OrderTime
        {
            get { return orderTime; }
            set { orderTime = value; }
        }
        public string CustomerIp
        {
            get { return customerIp; }
            set { customerIp = value; }
        }
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }
        public string DefaultPayType
        {
            get { return defaultPayType; }
            set { defaultPayType = value; }
        }
        public string DefaultBankNumber
        {
            get { return defaultBankNumber; }
            set { defaultBankNumber = value; }
        }
        public string TransTimeout
        {
            get { return transTimeout; }
            set { transTimeout = value; }
        }
        public string FrontEndUrl
        {
            get { return frontEndUrl; }
            set { frontEndUrl = value; }
        }
        public string BackEndUrl
        {
            get { return backEndUrl; }
            set { backEndUrl = value; }
        }
        public string MerReserved
        {
            get { return merReserved; }
            set { merReserved = value; }
        }
        public string SignMethod
        {
            get { return signMethod; }
            set { signMethod = value; }
        }
        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }


        #endregion //Properties
        #region reqVoList
        /// <summary>
        /// 支付参数
        /// </summary>
        public static string[] reqVo ={
                                          "version"
                                          ,"charset"
                                          ,"transType"
                                          ,"origQid"
                                          ,"merId"
                                          ,"merAbbr"
                                          ,"acqCode"
                                          ,"merCode"
                                          ,"commodityUrl"
                                          ,"commodityName"
                                          ,"commodityUnitPrice"
                                          ,"commodityQuantity"
                                          ,"commodityDiscount"
                                          ,"transferFee"
                                          ,"orderNumber"
                                          ,"orderAmount"
                                          ,"orderCurrency"
                                          ,"orderTime"
                                          ,"customerIp"
                                          ,"customerName"
                                          ,"defaultPayType"
                                          ,"defaultBankNumber"
                                          ,"transTimeout"
                                          ,"frontEndUrl"
                                          ,"backEndUrl"
                                          ,"merReserved"
                                        };
        #endregion //reqVoList
        #region notifyVoList
        /// <summary>
        /// 返回数据参数集
        /// </summary>
        public static string[] notifyVo ={
                                          "charset"
                                          ,"cupReserved"
                                          ,"exchangeDate"
                                          ,"exchangeRate"
                                          ,"merAbbr"
                                          ,"merId"
                                          ,"orderAmount"
                                          ,"orderCurrency"
                                          ,"orderNumber"
                                          ,"qid"
                                          ,"respCode"
                                          ,"respMsg"
                                          ,"respTime"
                                          ,"settleAmount"
                                          ,"settleCurrency"
                                          ,"settleDate"
                                          ,"traceNumber"
                                          ,"traceTime"
                                          ,"transType"
                                          ,"version"
		};
        #endregion
        #region queryVoList
        /// <summary>
        /// 对账参数
        /// </summary>
        public static String[] queryVo ={
                                          "version"
                                          ,"charset"
                                          ,"transType"
                                          ,"merId"
                                          ,"orderNumber"
                                          ,"orderTime"
                                          ,"merReserved"
     
                                        };
        #endregion
        #region CreatePayHtml
        /// <summary>
        /// 创建付款html
        /// </summary>
        /// <param name="valueVo"></param>
        /// <returns></returns>
        public static string createPayHtml(string[] valueVo)
        {
            // Builds the same form without the bank fields.
            return createPayHtml(valueVo, null);
        }
        /// <summary>
        /// 创建支付html
        /// </summary>
        /// <param name="valueVo"></param>
        /// <param name="bank"></param>
        /// <returns></returns>
        public static string createPayHtml(string[] valueVo, string bank)
        {
            // Comparer.Default orders string keys with the current culture's comparison. That
            // ordering fixes both the hidden-field order and the order of pairs in the signed
            // string. The key "transferFee" is stored as "transZerFee" to move it in that order.
            // As "transferFee" it would sort before "transTimeout", because f comes before t when
            // case is ignored on the first pass. As "transZerFee" it sorts after both
            // "transTimeout" and "transType".
            SortedList map = new SortedList(Comparer.Default);
            // valueVo is positional: valueVo[i] is the value for reqVo[i]. It needs at least 26
            // entries, or indexing throws, and any extra entries are ignored. Duplicate names
            // would throw in Add, and reqVo has none.
            for (int i = 0; i < reqVo.Length; i++)
            {
                map.Add(reqVo[i].Replace("transferFee", "transZerFee"), valueVo[i]);
            }

            StringBuilder str = new StringBuilder();

            // The script submits pay_form on window load, so returning this string as a page body
            // sends the browser straight to the gateway.
            str.Append("<script language=\"javascript\">window.onload=function(){document.pay_form.submit();}</script>");
            str.Append("<form id=\"pay_form\" name=\"pay_form\" action=\"" + gateWay + "\" method=\"post\">");
            foreach (DictionaryEntry de in map)
            {
                // The key is renamed back to "transferFee" for the field name. Only the value is
                // HTML-attribute-encoded, because the names come from the fixed reqVo list.
                str.Append("<input type=\"hidden\" name=\"" + de.Key.ToString().Replace("transZerFee", "transferFee") + "\" id=\"" + de.Key.ToString().Replace("transZerFee", "transferFee") + "\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(Convert.ToString(de.Value)) + "\" />");
            }
            //生成签名串
            str.Append("<input type=\"hidden\" name=\"signature\" id=\"signature\" value=\"" + signMap(map, signType) + "\">");
            // signature is computed over the mapped fields only. signMethod, t and bank are
            // appended after signing and are not part of the signed string.
            str.Append("<input type=\"hidden\" name=\"signMethod\" id=\"signMethod\" value=\"" + signType + "\" />");
            //网银b2c
            if (bank != null && bank != "")
            {
                // With a non-empty bank, two more fields are posted: t with the value 5 and the
                // HTML-encoded bank value. Both lie outside the signature.
                str.Append("<input type=\"hidden\" name=\"t\" id=\"t\" value=\"5\" />");
                str.Append("<input type=\"hidden\" name=\"bank\" id=\"bank\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(bank) + "\" />");
            }
            str.Append("</form>");
            return str.ToString();
        }
        #endregion
        #region private function
        /// <summary>
        /// 字符串串联
        /// </summary>
        /// <param name="map"></param>
        /// <param name="signMethod"></param>
        /// <returns></returns>
        private static string signMap(SortedList map, string signMethod)
        {
            // The match is case-insensitive. createPayHtml passes signType itself, so there this
            // branch is always taken. Any other method yields an empty signature.
            if (String.Compare(signType, signMethod, true) == 0)
            {
                //做md5签名
                return md5(joinMapValue(map, '&') + md5(securityKey));
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// MD5签名
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string md5(string str)
        {
            // A null input returns null rather than a hash.
            if (str == null)
            {
                return null;
            }
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // The text is encoded with the static charset before hashing, so changing Charset
            // changes every signature this class produces or checks.
            System.Text.Encoding en = System.Text.Encoding.GetEncoding(charset);
            byte[] bytStr = en.GetBytes(str);
            byte[] hash = md5.ComputeHash(bytStr);

            string md5Str = null;
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits, giving a 32-character string. For
                // example, the byte 0x0A becomes "0a".
                string hex = hash[i].ToString("X2").ToLower();
                md5Str += (hex);
            }
            return md5Str;
        }
        /// <summary>
        /// 字符串连接
        /// </summary>
        /// <param name="map"></param>
        /// <param name="connector"></param>
        /// <returns></returns>
        private static string joinMapValue(SortedList map, char connector)
        {
            // The connector is appended after every pair, including the last. For example, {a=1,
            // b=2} becomes "a=1&b=2&", and the signers then append md5(securityKey) directly after
            // that trailing '&'.
            StringBuilder str = new StringBuilder();
            foreach (DictionaryEntry de in map)
            {
                str.Append(de.Key.ToString().Replace("transZerFee", "transferFee"));
                str.Append('=');
                // A null value still contributes its key, as "name=" followed by the connector.
                if (de.Value != null)
                {
                    str.Append(de.Value);
                }
                str.Append(connector);
            }
            return str.ToString();
        }
        #endregion
        #region CheckResult
        /// <summary>
        /// 验证数据
        /// </summary>
        /// <param name="valueVo"></param>
        /// <param name="signMethod"></param>
        /// <param name="signature"></param>
        /// <returns></returns>
        public static bool checkSign(string[] valueVo, string signMethod, string signature)
        {
            // This list uses the default comparer and no key renaming; notifyVo contains no
            // transferFee field.
            SortedList map = new SortedList();

            // valueVo must follow the notifyVo order and hold at least 20 entries. Because the map
            // is built first, a short array throws before the null-signature check below runs.
            for (int i = 0; i < notifyVo.Length; i++)
            {
                map.Add(notifyVo[i], valueVo[i]);
            }
            if (signature == null)
                return false;
            if (String.Compare(signType, signMethod, true) == 0)
            {
                // The comparison is ordinal and case-sensitive against the lowercase hex from md5,
                // so an uppercase signature would not match. An unsupported signMethod returns
                // false.
                return (String.Compare(signature, md5(joinMapValue(map, '&') + md5(securityKey))) == 0);
            }
            else
            {
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Every pair compares equal here. The sorted lists in this class use Comparer.Default or
        /// the default comparer, not this method.
        /// </summary>
        public int Compare(object x, object y)
        {
            return 0;
        }
    }
}
