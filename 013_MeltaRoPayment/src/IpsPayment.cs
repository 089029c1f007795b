/*
 * Builds the redirect URL for the IpsPayment gateway. CreatUrl signs the bill number, amount, date
 * and certificate string with MD5, then appends every parameter as a query pair to Gateway.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.Security;

using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.Payment
{
    public class IpsPayment
    {
        private string _gateway = "http://pay.ips.com.cn/ipayment.aspx?";

        /// <summary>
        /// 网关地址
        /// </summary>
        public string Gateway
        {
            get { return _gateway; }
            set { _gateway = value; }
        }

        public string CreatUrl(string mercode, string strcert, string billno, string amount, string datestr, string merchanturl, string currency_Type, string gateway_Type, string lang, string orderEncodeType, string retEncodeType)
        {
            // The signed text joins the parts with no separators and always uses the literal RMB,
            // whatever currency_Type is. For example, billno "B7", amount "9.90" and datestr "d"
            // give "B79.90dRMB" followed by strcert.
            string sbyOld = billno + amount + datestr + "RMB" + strcert;
            string SignMD5;
            // The hash arrives as uppercase hex and is lowered here to 32 lowercase characters.
            SignMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(sbyOld, "MD5").ToLower();
            StringBuilder sblink = new StringBuilder();
            // The default gateway ends with '?', so the first pair attaches directly; a
            // replacement Gateway needs the same ending.
            sblink.Append(Gateway);
            sblink.Append("mer_code=" + mercode + "&");
            sblink.Append("BillNo=" + billno + "&");
            sblink.Append("Amount=" + amount + "&");
            sblink.Append("Date=" + datestr + "&");
            sblink.Append("Merchanturl=" + merchanturl + "&");
            sblink.Append("SignMD5=" + SignMD5 + "&");
            sblink.Append("Currency_Type=" + currency_Type + "&");
            sblink.Append("Gateway_Type=" + gateway_Type + "&");
            sblink.Append("Lang=" + lang + "&");
            sblink.Append("OrderEncodeType=" + orderEncodeType + "&");
            sblink.Append("RetEncodeType=" + retEncodeType);
            return sblink.ToString();
        }
    }
}
