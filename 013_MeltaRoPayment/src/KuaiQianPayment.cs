/*
 * Provides signing helpers. appendParam chains non-empty name=value pairs into one string. GetMD5
 * returns a lowercase hex MD5 digest of a string in a named encoding. SignMsgStr signs a string
 * with SHA-1 and the RSA key of a PFX file and returns Base64. The helpers share no state and work
 * only on their arguments, except that SignMsgStr also reads a file resolved against the current
 * request's path.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.Payment
{
    public class KuaiQianPayment
    {
        private string _gateway = "https://www.99bill.com/gateway/receiveMerchantInfoAction.htm";

       

        /// <summary>
        /// 网关地址
        /// </summary>
        public string Gateway
        {
            get { return _gateway; }
            set { _gateway = value; }
        }

        public string CreatUrl(string inputCharset,
            string  bgUrl,
            string  version,
            string language,
            string signType,
            string merchantAcctId,
            string payerName,
            string orderId,
            string orderAmount,
            string orderTime,
            string payType,
            string redoFlag,
            string m_key)
        {
            string sbyOld = "inputCharset=" + inputCharset +"&bgUrl=" + bgUrl +"&version=" + version +"&language=" + language +"&signType=" + signType +"&merchantAcctId=" + merchantAcctId +"&payerName=" + payerName +"&orderId=" + orderId +"&orderAmount=" + orderAmount +"&orderTime=" + orderTime +"&payType=" + payType +"&redoFlag=" + redoFlag +"&m_key=" + m_key ;
            string SignMD5;
            SignMD5 = FormsAuthentication.HashPasswordForStoringInConfigFile(sbyOld, "MD5").ToUpper();
            StringBuilder sblink = new StringBuilder();
            return sblink.ToString();
        }


        /// <summary>
        /// 获取内容的MD5值并返回
        /// </summary>
        /// <param name="dataStr"></param>
        /// <param name="codeType"></param>
        /// <returns></returns>
        public string GetMD5(string dataStr, string codeType)
        {
            // codeType is an encoding name passed to Encoding.GetEncoding, and an unknown name
            // throws. Text with non-ASCII characters gives different digests in different
            // encodings.
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(Encoding.GetEncoding(codeType).GetBytes(dataStr));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                // The "x" format drops leading zeros, so PadLeft restores them: 0x0A gives "a",
                // which is padded to "0a". Sixteen bytes always yield 32 characters.
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 拼接签名所需参数
        /// </summary>
        /// <param name="returnStr"></param>
        /// <param name="paramId"></param>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public String appendParam(string returnStr, string paramId, string paramValue)
        {
            // An empty paramValue leaves returnStr unchanged, and the first non-empty pair gets no
            // leading &. For example, "" with (a,1) gives "a=1", then (b,"") keeps "a=1", then
            // (c,3) gives "a=1&c=3". Null is not treated as empty: a null paramValue adds "name=",
            // and a null returnStr yields "&name=value".
            if (returnStr != "")
            {

                if (paramValue != "")
                {

                    returnStr += "&" + paramId + "=" + paramValue;
                }

            }
            else
            {

                if (paramValue != "")
                {

                    returnStr = paramId + "=" + paramValue;
                }
            }
            return returnStr;
        }

        /// <summary>
        /// 通过RSA加密方式生成签名数据
        /// </summary>
        /// <param name="signMsgVal">待签名数据byte</param>
        /// <param name="privateKey">加密数据时所用的凭证</param>
        /// <returns>经过SHA-1摘要算法和RSA加密的签名数据</returns>
        public string SignMsgStr(string signMsgVal, string privateKey)
        {
            byte[] signMsg = System.Text.Encoding.UTF8.GetBytes(signMsgVal);

            // privateKey is used as the PFX password. MapPath resolves the relative path against
            // the current request, so this needs a live HttpContext and the file below the calling
            // page's folder. MachineKeySet places the imported key in the machine key store.
            X509Certificate2 cer = new X509Certificate2(HttpContext.Current.Server.MapPath("Payment/kuaiqian/tester-rsa.pfx"), privateKey, X509KeyStorageFlags.MachineKeySet);

            // 注意 用RSACryptoServiceProvider.ExportParameters(true)获取RSA私钥进行运算时,
            //算法会抛出"不支持的算法"的异常,估计是MSCAPI对此方法尚未实现
            RSACryptoServiceProvider key = (RSACryptoServiceProvider)cer.PrivateKey;

            RSAPKCS1SignatureFormatter rkey = new RSAPKCS1SignatureFormatter(key);
            // The formatter is given an already computed SHA-1 hash, so the hash name must be set
            // before CreateSignature and must match the algorithm used below.
            rkey.SetHashAlgorithm("SHA1");

            //创建 哈希算法对象,此处用SHA1实例对象
            byte[] SingnData;
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            SingnData = sha.ComputeHash(signMsg);


            //注意 字符串一定要用Convert.ToBase64String()转换成Base64形式
            return Convert.ToBase64String(rkey.CreateSignature(SingnData)).ToString();

        }

    }
}
