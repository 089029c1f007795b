// Stand-in for Tenpay's (财付通) tenpaymd5.Md5Pay (not on NuGet; the gateway is a billing service): builds the signed pay URL for the browser and checks a return's MD5 sign against the merchant key in Key; it calls no server and pays nothing itself.
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace tenpaymd5
{
    public class Md5Pay
    {
        /// <summary>Address of the gateway's pay page the browser is sent to.</summary>
        public const string PayGateUrl = "https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi";

        public string userID = string.Empty;
        public string Key = string.Empty;
        public string Desc = string.Empty;
        public string Date = string.Empty;
        public long Sp_billno;
        public long Total_fee;
        public string Attach = string.Empty;
        public string spbill_create_ip = string.Empty;
        public string ReturnURL = string.Empty;

        public string Transaction_id = string.Empty;
        /// <summary>Result of a return: 0 paid; anything else not paid (3 = refused, with PayErrMsg).</summary>
        public int PayResult = -1;
        public string PayResultStr = string.Empty;
        public string PayErrMsg = string.Empty;

        /// <summary>
        /// The gateway address with the order's fields and their MD5 sign (fields in order, then key=Key).
        /// False when the merchant number, key or amount is missing.
        /// </summary>
        public bool GetPayUrl(out string payUrl)
        {
            payUrl = string.Empty;
            if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(Key) || Total_fee <= 0)
                return false;
            string fields = "cmdno=1"
                + "&date=" + Date
                + "&bargainor_id=" + userID
                + "&transaction_id=" + userID + Date + Sp_billno.ToString(CultureInfo.InvariantCulture).PadLeft(10, '0')
                + "&sp_billno=" + Sp_billno.ToString(CultureInfo.InvariantCulture)
                + "&total_fee=" + Total_fee.ToString(CultureInfo.InvariantCulture)
                + "&fee_type=1"
                + "&return_url=" + ReturnURL
                + "&attach=" + Attach;
            if (!string.IsNullOrEmpty(spbill_create_ip))
                fields += "&spbill_create_ip=" + spbill_create_ip;
            string sign = Md5Hex(fields + "&key=" + Key);
            payUrl = PayGateUrl + "?" + EncodeValues(fields) + "&desc=" + HttpUtility.UrlEncode(Desc) + "&sign=" + sign;
            return true;
        }

        /// <summary>
        /// Reads the gateway's return (transaction_id, sp_billno, total_fee, attach, pay_result, pay_info) and checks its sign:
        /// the MD5 (hex) of cmdno, pay_result, date, transaction_id, sp_billno, total_fee, fee_type and attach, in that order as
        /// name=value joined by '&amp;', then "&amp;key=" and the merchant key Key. Without a key nothing can be checked: false (unpaid).
        /// </summary>
        public bool GetPayValueFromUrl(NameValueCollection query, out string errors)
        {
            errors = string.Empty;
            PayResult = -1;
            PayResultStr = string.Empty;
            PayErrMsg = string.Empty;
            if (query == null)
            {
                errors = "no return data";
                return false;
            }
            Transaction_id = query["transaction_id"] ?? string.Empty;
            Attach = query["attach"] ?? string.Empty;
            long.TryParse(query["sp_billno"], NumberStyles.Integer, CultureInfo.InvariantCulture, out Sp_billno);
            long.TryParse(query["total_fee"], NumberStyles.Integer, CultureInfo.InvariantCulture, out Total_fee);
            string signed = "cmdno=" + query["cmdno"] + "&pay_result=" + query["pay_result"] + "&date=" + query["date"]
                + "&transaction_id=" + query["transaction_id"] + "&sp_billno=" + query["sp_billno"] + "&total_fee=" + query["total_fee"]
                + "&fee_type=" + query["fee_type"] + "&attach=" + query["attach"];
            if (string.IsNullOrEmpty(Key) || !string.Equals(Md5Hex(signed + "&key=" + Key), query["sign"], StringComparison.OrdinalIgnoreCase))
            {
                errors = "the return's sign does not match the merchant key";
                return false;
            }
            int result;
            if (!int.TryParse(query["pay_result"], NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                errors = "no pay_result in the return";
                return false;
            }
            PayResult = result;
            PayErrMsg = query["pay_info"] ?? string.Empty;
            PayResultStr = result == 0 ? "支付成功" : "支付失败";
            return true;
        }

        internal static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder(32);
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        /// <summary>URL-encodes the values of a name=value&amp;... string.</summary>
        internal static string EncodeValues(string fields)
        {
            string[] pairs = fields.Split('&');
            for (int i = 0; i < pairs.Length; i++)
            {
                int eq = pairs[i].IndexOf('=');
                if (eq >= 0)
                    pairs[i] = pairs[i].Substring(0, eq + 1) + HttpUtility.UrlEncode(pairs[i].Substring(eq + 1));
            }
            return string.Join("&", pairs);
        }
    }
}
