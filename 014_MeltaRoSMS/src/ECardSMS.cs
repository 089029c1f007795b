/*
 * Sends one message through the SMS gateway by signing the send type, free flag, mobile, content
 * and account with an MD5 digest, posting them with the digest as a form body via
 * SMSUtils.GetResponse, and logging the request with the reply. SendType and IsFree must be set
 * before SendSMS, since both feed the signature.
 */
namespace MeltaRo.SMS
{
    using System.Text;
    using System.Web;
    using MeltaRo.Common;
    using MeltaRo.Logger;

    public class ECardSMS : SMS
    {
        private string _checkValue;
        private string _isFree;
        private string _sendType;

        public string SendSMS()
        {
            Encoding encoding = Encoding.UTF8;
            // The signature input is a plain concatenation in this fixed order with no separators,
            // so reordering the fields changes the digest sent as checkValue.
            string signSource = this.SendType + this.IsFree + base.Mobile + base.Content + base.Account;
            // The digest is computed over GBK bytes, while the form fields below are URL-encoded
            // as UTF-8.
            this.CheckValue = MeltaRoEncrypt.MD5Encrypt(signSource, 0x20, Encoding.GetEncoding("GBK"));
            StringBuilder postData = new StringBuilder();
            postData.Append("sendType=" + HttpUtility.UrlEncode(this.SendType, encoding));
            postData.Append("&");
            postData.Append("isFree=" + HttpUtility.UrlEncode(this.IsFree, encoding));
            postData.Append("&");
            postData.Append("mobileNumber=" + HttpUtility.UrlEncode(base.Mobile, encoding));
            postData.Append("&");
            postData.Append("account=" + HttpUtility.UrlEncode(base.Account, encoding));
            postData.Append("&");
            postData.Append("content=" + HttpUtility.UrlEncode(base.Content, encoding));
            postData.Append("&");
            postData.Append("checkValue=" + HttpUtility.UrlEncode(this.CheckValue, encoding));
            string result = SMSUtils.GetResponse(postData.ToString(), encoding);
            MeltaRoLogger.AddLogger("{ECardSMS:postdata=" + postData.ToString() + "|result=" + result);
            return result;
        }

        public string SendType
        {
            get => 
                this._sendType;
            set => 
                this._sendType = value;
        }

        public string IsFree
        {
            get => 
                this._isFree;
            set => 
                this._isFree = value;
        }

        public string CheckValue
        {
            get => 
                this._checkValue;
            set => 
                this._checkValue = value;
        }
    }
}
