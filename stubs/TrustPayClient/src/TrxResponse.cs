// Stand-in for the TrustPay client's TrxResponse (com.hitrust.trustpay.client; a bank's billing service, not on NuGet): a reply's return code, error message and named values.
using System;
using System.Xml;

namespace com.hitrust.trustpay.client
{
    public class TrxResponse
    {
        /// <summary>Return code of a successful reply.</summary>
        public const string SuccessCode = "0000";

        /// <summary>Return code this stand-in gives where the bank would have to be asked or its signature checked.</summary>
        public const string StandInCode = "9999";

        private string returnCode = StandInCode;
        private string errorMessage = string.Empty;
        private XmlDocument values;

        public TrxResponse()
        {
        }

        public TrxResponse(string returnCode, string errorMessage)
        {
            this.returnCode = returnCode;
            this.errorMessage = errorMessage;
        }

        public string ReturnCode
        {
            get { return returnCode; }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        public bool isSuccess()
        {
            return returnCode == SuccessCode;
        }

        /// <summary>
        /// Text of the first element of that name in the reply's XML, or "" when there is none.
        /// </summary>
        public string getValue(string name)
        {
            if (values == null || string.IsNullOrEmpty(name))
                return string.Empty;
            XmlNodeList nodes = values.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText : string.Empty;
        }

        protected void SetResult(string returnCode, string errorMessage)
        {
            this.returnCode = returnCode;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// Reads the reply's values from XML text, or from Base64 of XML text; false when it is neither.
        /// </summary>
        protected bool LoadValues(string message)
        {
            values = null;
            if (string.IsNullOrEmpty(message))
                return false;
            string xml = message.Trim();
            if (!xml.StartsWith("<"))
            {
                try
                {
                    xml = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(xml));
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                values = doc;
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
