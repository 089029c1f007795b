/*
 * Provides the shared HTTP transport for the SMS senders. GetResponse posts a URL-encoded form
 * body to the gateway URL from app settings, logs the exchange with any pwd value masked by
 * HidePassword, and returns the reply text. SendSMS builds an ECardSMS with a fixed send type,
 * free flag and account, then delegates to it.
 */
namespace MeltaRo.SMS
{
    using System;
    using System.Configuration;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using MeltaRo.Logger;

    public class SMSUtils
    {
        public static readonly string SMSGetwayUrl = ConfigurationSettings.AppSettings["SMSGetwayUrl"];

        public static string SendSMS(string[] smsInfo, string mobile, string content)
        {
            ECardSMS ec = new ECardSMS {
                SendType = "1006",
                IsFree = "1001",
                Mobile = mobile,
                Account = "demo_account",
                Content = content
            };
            return ec.SendSMS();
        }

        internal static string HidePassword(string postData)
        {
            if (string.IsNullOrEmpty(postData))
            {
                return postData;
            }
            // Matches pwd only as a whole field name at the start or after an ampersand, so
            // "id=a&pwd=x1&to=9" becomes "id=a&pwd=***&to=9", while "oldpwd=x" is left alone.
            return Regex.Replace(postData, "(^|&)pwd=[^&]*", "$1pwd=***");
        }

        public static string GetResponse(string postData, Encoding encoding)
        {
            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(SMSGetwayUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The body uses the caller's URL-encoding encoding, and ContentLength is its byte
            // count, not its character count.
            byte[] bytes = encoding.GetBytes(postData);
            long contentLength = bytes.Length;
            request.ContentLength = contentLength;
            request.KeepAlive = true;
            // Timeout is in milliseconds, so the request waits up to 10 seconds.
            request.Timeout = 0x2710;
            DateTime now = DateTime.Now;
            HttpWebResponse response = null;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
                response = (HttpWebResponse) request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    string result = reader.ReadToEnd();
                    DateTime finished = DateTime.Now;
                    MeltaRoLogger.AddLogger(string.Concat(new object[] { "postData:", HidePassword(postData), ";数据包大小:", contentLength, ";响应时间:", finished - now, ";response:", result }));
                    return result;
                }
            }
            catch (Exception exception)
            {
                // Any failure, including a timeout or a non-success HTTP status, is logged and its
                // message returned in place of a reply, so callers get a string either way.
                MeltaRoLogger.AddLogger(exception.Message);
                return exception.Message;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
        }
    }
}
