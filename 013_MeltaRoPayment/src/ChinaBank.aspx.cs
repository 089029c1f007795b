/*
 * Builds the redirect URL for a payment gateway by appending each order field, URL-encoded, to
 * Gateway as a query string in a fixed order. The caller supplies every value, including
 * v_md5info.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Text;

namespace MeltaRo.Payment
{
    public class ChinaBankPayment
    {
        #region  字段
        /// <summary>
        /// The default already ends with '&amp;' after its encoding parameter, so CreatUrl appends
        /// fields directly; a replacement Gateway must also end with '?' or '&amp;'.
        /// </summary>
        private string _gateway = "https://pay3.chinabank.com.cn/PayGate?encoding=UTF-8&";
        #endregion
        /// <summary>
        /// https://pay3.chinabank.com.cn/PayGate
        /// </summary>
        public string Gateway
        {
            get { return _gateway; }
            set { _gateway = value; }
        }

        public string CreatUrl(string v_mid, string v_oid, string  v_amount, string v_moneytype,string v_url,
            string remark1, string remark2, string v_md5info,
            string v_rcvname, string v_rcvaddr, string v_rcvtel, string v_rcvpost, string v_rcvemail)
        {
            StringBuilder str = new StringBuilder();
            str.Append(Gateway);
            str.Append("v_mid="+System.Web.HttpUtility.UrlEncode(v_mid)+"&");
            str.Append("v_oid=" + System.Web.HttpUtility.UrlEncode(v_oid) + "&");
            str.Append("v_amount=" + System.Web.HttpUtility.UrlEncode(v_amount) + "&");
            str.Append("v_moneytype=" + System.Web.HttpUtility.UrlEncode(v_moneytype) + "&");
            str.Append("v_url=" + System.Web.HttpUtility.UrlEncode(v_url) + "&");
            str.Append("remark1=" + System.Web.HttpUtility.UrlEncode(remark1) + "&");
            str.Append("remark2=" + System.Web.HttpUtility.UrlEncode(remark2) + "&");
            // v_md5info is passed through as given; nothing in this class computes it.
            str.Append("v_md5info=" + System.Web.HttpUtility.UrlEncode(v_md5info) + "&");
            str.Append("v_rcvname=" + System.Web.HttpUtility.UrlEncode(v_rcvname) + "&");
            str.Append("v_rcvaddr=" + System.Web.HttpUtility.UrlEncode(v_rcvaddr) + "&");
            str.Append("v_rcvtel=" + System.Web.HttpUtility.UrlEncode(v_rcvtel) + "&");
            str.Append("v_rcvpost=" + System.Web.HttpUtility.UrlEncode(v_rcvpost) + "&");
            // The last field has no trailing '&', so the URL ends with the encoded v_rcvemail
            // value.
            str.Append("v_rcvemail=" + System.Web.HttpUtility.UrlEncode(v_rcvemail));
            return str.ToString();
        }
        
    }
}
