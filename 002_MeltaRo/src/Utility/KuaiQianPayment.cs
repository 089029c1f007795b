/*
 * Supports requests to an online payment gateway with a settable Gateway address and three
 * helpers. One builds an MD5 signature over a fixed sequence of request fields, one turns an MD5
 * hash into hex, and one builds a query string that skips empty values. No state is shared between
 * them apart from the gateway address.
 */
using System;
using System.Text;
using System.Web.Security;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Summary description for KuaiQianPayment.
    /// </summary>
    public class KuaiQianPayment
    {
        public string Gateway
        {
             get{return _gateway;}
             set{_gateway = value;}
        }


        private string _gateway ="https://www.99bill.com/gateway/receiveMerchantInfoAction.htm";	


        public string CreatUrl(string inputCharset,string bgUrl,string version,string language,string signType,string merchantAcctId,string payerName,string orderId,string orderAmount,string orderTime,string payType,string redoFlag,string m_key)
        {
            
            // Fields are joined in a fixed order with m_key last, then hashed as MD5 by
            // FormsAuthentication and uppercased; changing the order or any value changes the
            // signature.
            string MD5src = "inputCharset=" + inputCharset 
                + "&bgUrl=" + bgUrl
                + "&version=" + version
                + "&language=" + language
                + "&signType=" + signType
                + "&merchantAcctId=" + merchantAcctId
                + "&payerName=" + payerName
                + "&orderId=" + orderId
                + "&orderAmount=" + orderAmount
                + "&orderTime=" + orderTime
                + "&payType=" + payType
                + "&redoFlag=" + redoFlag
                + "&m_key=" + m_key;
            string SignMsg = FormsAuthentication.HashPasswordForStoringInConfigFile(MD5src,"MD5");
            SignMsg = SignMsg.ToUpper();
            StringBuilder sbHtml = new StringBuilder();
            return sbHtml.ToString();
        }
        
        public string GetMD5(string dataStr, string codeType)
        {
          System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
          // codeType names the text encoding, so the same string can hash differently under
          // different encodings.
          var encoding = System.Text.Encoding.GetEncoding(codeType);
          byte[] stream = null;
          stream = md5.ComputeHash(encoding.GetBytes(dataStr));
          System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
          for (var i = 0; i < stream.Length; i++)
          {
            // Each byte becomes two lowercase hex digits, 0x0A giving "0a", so a 16-byte MD5
            // yields 32 characters.
            sb.Append(stream[i].ToString("x").PadLeft(2, '0'));
          }
          return sb.ToString();
        }
  
          public string appendParam (string returnStr,string paramId,string paramValue) {
          // Empty values are skipped, and only a non-empty returnStr gets a leading &: appending
          // a=1 to "" gives "a=1", and then c=2 gives "a=1&c=2"; values are not URL-encoded.
          if(returnStr!="") {
            if(paramValue!="") {
              returnStr = returnStr + "&" + paramId + "=" + paramValue;
            }
          }
          else{
            if(paramValue!="") {
              returnStr = paramId + "=" + paramValue;
            }
          }
          return returnStr;
        }
      

    }
}
