/*
 * Sends one message through the gateway as a gb2312-encoded form carrying the account id,
 * password, mobile, content and current local time. It then logs the request with the password
 * masked and returns the gateway's reply.
 */
namespace MeltaRo.SMS
{
    using System;
    using System.Text;
    using System.Web;
    using MeltaRo.Logger;

    public class Winic : SMS
    {
        public string SendSMS()
        {
            Encoding encoding = Encoding.GetEncoding("gb2312");
            StringBuilder postData = new StringBuilder();
            postData.Append("id=" + HttpUtility.UrlEncode(base.Account, encoding));
            postData.Append("&");
            postData.Append("pwd=" + HttpUtility.UrlEncode(base.Password, encoding));
            postData.Append("&");
            postData.Append("to=" + HttpUtility.UrlEncode(base.Mobile, encoding));
            postData.Append("&");
            postData.Append("content=" + HttpUtility.UrlEncode(base.Content, encoding));
            postData.Append("&");
            // The time field is DateTime.Now formatted with the current culture's default pattern.
            postData.Append("time=" + HttpUtility.UrlEncode(DateTime.Now.ToString(), encoding));
            string result = SMSUtils.GetResponse(postData.ToString(), encoding);
            MeltaRoLogger.AddLogger("{WinicSMS:postdata=" + SMSUtils.HidePassword(postData.ToString()) + "|result=" + result);
            return result;
        }
    }
}
