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
            // This gateway takes GB2312, and the same encoding is passed on to decode its reply.
            Encoding encoding = Encoding.GetEncoding("gb2312");
            StringBuilder builder2 = new StringBuilder();
            builder2.Append("id=" + HttpUtility.UrlEncode(base.Account, encoding));
            builder2.Append("&");
            builder2.Append("pwd=" + HttpUtility.UrlEncode(base.Password, encoding));
            builder2.Append("&");
            builder2.Append("to=" + HttpUtility.UrlEncode(base.Mobile, encoding));
            builder2.Append("&");
            builder2.Append("content=" + HttpUtility.UrlEncode(base.Content, encoding));
            builder2.Append("&");
            // Sent in the server's current culture format, so the text depends on the machine's
            // regional settings.
            builder2.Append("time=" + HttpUtility.UrlEncode(DateTime.Now.ToString(), encoding));
            string str = SMSUtils.GetResponse(builder2.ToString(), encoding);
            // Masks the password before logging; GetResponse masks it again in its own log entry.
            MeltaRoLogger.AddLogger("{WinicSMS:postdata=" + SMSUtils.HidePassword(builder2.ToString()) + "|result=" + str);
            return str;
        }
    }
}
