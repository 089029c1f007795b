/*
 * Builds and checks the XML messages exchanged with a bank payment platform. Serialize turns a
 * request model into GBK-encoded XML whose root carries method and type attributes. SignMsgStr
 * signs a string with the private key in a .pfx file under the site, and CerRSAVerifySignature
 * checks a returned signature with the public key from a .cer file. Rndnum produces random digit
 * strings for order numbers. The model classes map onto that XML: CiticPareqModel nests Merchant
 * and Purchase as the request, while CiticPaResModel and CiticLoginModel (with ResParam) describe
 * replies, all rooted at message.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Web;

namespace MeltaRo.Payment
{
    /// <summary>
    /// Stateless helpers. SignMsgStr and CerRSAVerifySignature resolve file paths through
    /// HttpContext.Current, so they only work inside a web request.
    /// </summary>
    public class CiticUtils
    {
        ///<summary>  
        /// 将一个对象序列化为XML字符串  
        ///</summary>  
        ///<param name="model">要序列化对象</param> 
        ///<param name="method">交易类型名称</param> 
        ///<returns>序列化产生的XML字符串</returns>  
        public static string Serialize(object model,string method)
        {
            // A null model fails at model.GetType(), and the catch below rethrows that exception.
            try
            {

                System.Text.Encoding gbk = System.Text.Encoding.GetEncoding("GBK");
                //序列化器  
                XmlSerializer xmlser = new XmlSerializer(model.GetType());
                //声明XmlSerializerNamespaces 并添加格式化XML文档的命名空间  
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // The method name and the literal request are registered as namespace URIs under
                // the prefixes method and type. For a model rooted at message, the root is
                // therefore written as <message xmlns:method="..." xmlns:type="request">.
                ns.Add("method", method);
                ns.Add("type", "request");
                //创建XML文档的基础设置  
                XmlWriterSettings settings = new XmlWriterSettings();
                //保存XML文档的编码  
                settings.Encoding = gbk;
                //保存序列化后的XML文档  
                MemoryStream xmlMs = new MemoryStream();
                //生成自定义的XmlWriter实例  
                XmlWriter writer = XmlWriter.Create(new StreamWriter(xmlMs, gbk), settings); // a StreamWriter encodes: Mono's GBK encoder overflows the XmlWriter's own byte buffer
                //序列化对象  
                xmlser.Serialize(writer, model, ns);
                string xmlStr = "";
               
                    // The bytes were written as GBK, so they are decoded with the same encoding.
                    // Trim removes surrounding whitespace before the string is returned.
                    xmlStr = gbk.GetString(xmlMs.ToArray()).Trim();

                    // Stripping the prefix turns the namespace declarations into plain attributes.
                    // Example: with method "X", xmlns:method="X" becomes method="X" and
                    // xmlns:type="request" becomes type="request".
                    return xmlStr.Replace("xmlns:", "");
               
              
                
            
            }
            catch (Exception ex)
            {
                throw ex;
            }

           

        }
        //签名
        public static string SignMsgStr(string signMsgVal, string privateKey)
        {
            // The signature covers the UTF-8 bytes of the string, so a verifier must hash the same
            // UTF-8 form rather than the GBK bytes Serialize produces.
            byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(signMsgVal);

            // The privateKey argument is the password of the .pfx file read from the site.
            // MachineKeySet imports the key into the machine key store rather than the current
            // user's.
            X509Certificate2 x509 = new X509Certificate2(HttpContext.Current.Server.MapPath("/Payment/ChinaCiticBank/test.pfx"), privateKey, X509KeyStorageFlags.MachineKeySet);

            // The cast expects a key served by RSACryptoServiceProvider; any other key type throws
            // InvalidCastException.
            RSACryptoServiceProvider privateKeyRSA = (RSACryptoServiceProvider)x509.PrivateKey;

            RSAPKCS1SignatureFormatter RSAFormatter = new RSAPKCS1SignatureFormatter(privateKeyRSA);

            // Setting SHA1 makes the PKCS#1 v1.5 signature embed the SHA1 algorithm identifier, so
            // the hash passed in below must be a SHA1 hash.
            RSAFormatter.SetHashAlgorithm("SHA1");

            byte[] SignData;

            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();

            // The hash is computed separately because the formatter signs a hash, not the raw
            // data.
            SignData = sha1.ComputeHash(utf8);

            //base64转换
            return Convert.ToBase64String(RSAFormatter.CreateSignature(SignData));
        }

        /// <summary>
        /// Verifies signatureString over originalString with the public key of server.cer from the
        /// site. signType 1 selects MD5 and any other value selects SHA1. Returns true only when
        /// the PKCS#1 signature matches.
        /// </summary>
        public static bool CerRSAVerifySignature(byte[] originalString, byte[] signatureString, int signType)
        {


            X509Certificate2 cert = new X509Certificate2(HttpContext.Current.Server.MapPath("/Payment/ChinaCiticBank/server.cer"), "");
            RSACryptoServiceProvider RSAalg = (RSACryptoServiceProvider)cert.PublicKey.Key;

            // Exports only the public part and imports it back into the same provider, so the
            // provider used below holds just the public key.
            RSAalg.ImportCspBlob(RSAalg.ExportCspBlob(false));

        

            RSAPKCS1SignatureDeformatter RSADeformatter = new RSAPKCS1SignatureDeformatter(RSAalg);

            byte[] rgbHash;

            // Example: signType 1 hashes with MD5, while 0, 2 or any other number falls through to
            // SHA1. The caller must therefore pass the value the sender signed with.
            switch (signType)
            {
                case 1:
                    RSADeformatter.SetHashAlgorithm("MD5");
                    MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
                    rgbHash = md5CSP.ComputeHash(originalString);
                    break;
                default:
                    RSADeformatter.SetHashAlgorithm("SHA1");
                    SHA1CryptoServiceProvider sha1CSP = new SHA1CryptoServiceProvider();
                    rgbHash = sha1CSP.ComputeHash(originalString);
                    break;
            }

            // The deformatter compares against a precomputed hash, so the algorithm set in the
            // switch and the hash computed there must agree.
            if (RSADeformatter.VerifySignature(rgbHash, signatureString))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 订单号
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Rndnum(int length)
        {
            // The ten digit strings "0" to "9", indexed by the random value below.
            string sent = "0,1,2,3,4,5,6,7,8,9";
            string[] Rndstr = sent.Split(new Char[] { ',' });
            string m_StrRet = "";
            // A cryptographic generator is read one byte at a time. A length of 0 or less skips
            // the loop and returns an empty string.
            RNGCryptoServiceProvider ran = new RNGCryptoServiceProvider();
            byte[] rndByte = new byte[1];
            for (int i = 1; i <= length; i++)
            {
                // Bytes 250 to 255 are redrawn, leaving 0 to 249: 25 values per digit, so every
                // digit is equally likely.
                do
                {
                    ran.GetBytes(rndByte);
                }
                while (rndByte[0] >= 250);
                // Example: byte 137 gives 137 % 10 = 7, so "7" is appended; byte 252 would already
                // have been redrawn.
                int n = rndByte[0] % 10;
                m_StrRet += Rndstr[n];
            }
            return m_StrRet;
        }
    }
    ///<summary>
    ///返回响应model
    ///</summary>
    [Serializable]
    public class ResParam
    {
        /// <summary>
        /// ResParam is the resParam element inside a reply. XmlSerializer names each element after
        /// its public property, so these values are read from &lt;payURL&gt; and &lt;token&gt;.
        /// </summary>
        private string _payURL;
        /// <summary>
        /// 银联内嵌方式跳转此地址
        /// </summary>
        public string payURL
        {
            get { return _payURL; }
            set { _payURL = value; }
        }

        private string _token;
        /// <summary>
        /// 内部标识
        /// </summary>
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }
    }

    /// <summary>
    /// model
    /// </summary>
    [Serializable]
    [XmlRoot("message")]
    public class CiticLoginModel
    {
        //信息类型
        private string _infoType;

        /// <summary>
        /// 信息类型
        /// </summary>
        public string infoType
        {
            get { return _infoType; }
            set { _infoType = value; }
        }

        //上位机设置请求时间
        private string _posTime;

        /// <summary>
        /// POS设定时间
        /// </summary>
        public string posTime
        {
            get { return _posTime; }
            set { _posTime = value; }
        }

        //通讯方报文终端号
        private string _posID;

        public string posID
        {
            get { return _posID; }
            set { _posID = value; }
        }

        //上位机设置请求时间
        private string _transTime;

        /// <summary>
        /// 平台处理交易的时间
        /// </summary>
        public string transTime
        {
            get { return _transTime; }
            set { _transTime = value; }
        }

        //通讯方报文交易日期
        private string _transDate;

        public string transDate
        {
            get { return _transDate; }
            set { _transDate = value; }
        }

        private string _retCode;
        /// <summary>
        /// 通讯方返回信息
        /// </summary>
        public string retCode
        {
            get { return _retCode; }
            set { _retCode = value; }
        }

        private string _terminalID;
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminalID
        {
            get { return _terminalID; }
            set { _terminalID = value; }
        }
        //对应方商户号
        private string _merchantID;
        /// <summary>
        /// 商户号
        /// </summary>
        public string merchantID
        {
            get { return _merchantID; }
            set { _merchantID = value; }
        }

        private string _merchantName;
        /// <summary>
        /// 商户名称
        /// </summary>
        public string merchantName
        {
            get { return _merchantName; }
            set { _merchantName = value; }
        }
        //应方对交易密钥加密所用的密码
        private string _password;
        /// <summary>
        /// 交易密钥加密所用密码
        /// </summary>
        public string password
        {
            get { return _password; }
            set { _password = value; }
        }
        // 对应方返回信息
        private string _commentRes;
        /// <summary>
        /// 返回信息
        /// </summary>
        public string commentRes
        {
            get { return _commentRes; }
            set { _commentRes = value; }
        }

        //返回参数域
        private ResParam _resParam;

        /// <summary>
        /// 返回参数
        /// </summary>
        public ResParam resParam
        {
            // A nested object serialized as a resParam child element. When it is null,
            // XmlSerializer leaves the element out.
            get { return _resParam; }
            set { _resParam = value; }
        }

        //后面字段没有具体值，且不固定，只用于提供扩展储备
        private string _reserved;
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }


    }

    /// <summary>
    /// The request message: XmlRoot gives it the root element message, which Serialize then tags
    /// with method and type attributes. Its merchant and purchase properties become nested
    /// elements.
    /// </summary>
    [Serializable]
    [XmlRoot("message")]
    public class CiticPareqModel
    {
        //请求参数
        private Merchant _merchant;

        /// <summary>
        /// 请求参数
        /// </summary>
        public Merchant merchant
        {
            // A null Merchant is omitted from the XML rather than written as an empty element.
            get { return _merchant; }
            set { _merchant = value; }
        }

        
        //请求数据
        private Purchase _purchase;

        /// <summary>
        /// 请求数据
        /// </summary>
        public Purchase purchase
        {
            get { return _purchase; }
            set { _purchase = value; }
        }

        private string _reserved;
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }
    }

    /// <summary>
    /// Merchant has no XmlRoot of its own. Among the shown models it appears only as the merchant
    /// child of CiticPareqModel.
    /// </summary>
    [Serializable]
    public class Merchant
    {
        //消费后台返回地址
        private string _merURL;
        /// <summary>
        /// 消费后台返回地址
        /// </summary>
        public string merURL
        {
            get { return _merURL; }
            set { _merURL = value; }
        }

        //商户ID
        private string _merID;

        public string merID
        {
            get { return _merID; }
            set { _merID = value; }
        }

        //商户名
        private string _merName;
        /// <summary>
        /// 商户名称
        /// </summary>
        public string merName
        {
            get { return _merName; }
            set { _merName = value; }
        }

        //1201平台作为银联的受理方，是必填内容，其他情况下由平台生成，不需要商户上送
        private string _token;
        /// <summary>
        /// 后台密钥
        /// </summary>
        public string token
        {
            get { return _token; }
            set { _token = value; }
        }

        //1201平台作为银联的受理方，是必填内容，其他情况下由平台生成，不需要商户上送
        private string _terminalID;
        /// <summary>
        /// 终端号
        /// </summary>
        public string terminalID
        {
            get { return _terminalID; }
            set { _terminalID = value; }
        }


    }

    /// <summary>
    /// Purchase holds the order data and the signature. Every value, including amounts and dates,
    /// is a string, so the caller formats them before serializing.
    /// </summary>
    [Serializable]
    public class Purchase
    {
        //商户端终端Sn
        private string _posID;

        public string posID
        {
            get { return _posID; }
            set { _posID = value; }
        }

        //商户订单批次号
        private string _batchNo;
        /// <summary>
        /// 批次号
        /// </summary>
        public string batchNo
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }

        //商户单订单主键
        private string _orderID;
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        //商户订单日期
        private string _transDate;
        /// <summary>
        /// 订单日期
        /// </summary>
        public string transDate
        {
            get { return _transDate; }
            set { _transDate = value; }
        }
        //商户订单时间
        private string _transTime;
        /// <summary>
        /// 订单时间
        /// </summary>
        public string transTime
        {
            get { return _transTime; }
            set { _transTime = value; }
        }

        //交易金额
        private string _purchAmount;
        /// <summary>
        /// 交易金额 需转换
        /// </summary>
        public string purchAmount
        {
            // Kept as text, so whatever amount format the caller puts here is sent unchanged.
            get { return _purchAmount; }
            set { _purchAmount = value; }
        }

        //商品代码
        private string _productType;
        /// <summary>
        /// 商品代码
        /// </summary>
        public string productType
        {
            get { return _productType; }
            set { _productType = value; }
        }

        //分期数
        private string _dividedNum;
        /// <summary>
        /// 分期数
        /// </summary>
        public string dividedNum
        {
            get { return _dividedNum; }
            set { _dividedNum = value; }
        }

        //交易币种
        private string _currency;
        /// <summary>
        /// 交易币种
        /// </summary>
        public string currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        //时间戳
        private string _timeStamp;
        /// <summary>
        /// 时间戳
        /// </summary>
        public string timeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }
        //数字签名
        private string _signature;
        /// <summary>
        /// 数字签名
        /// </summary>
        public string signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        //大机请求时间
        private string _posTime;

        public string posTime
        {
            get { return _posTime; }
            set { _posTime = value; }
        }

        //平台用于有有效期校验的发卡行公钥的指数
        private string _exponent;

        public string exponent
        {
            get { return _exponent; }
            set { _exponent = value; }
        }

    }

    /// <summary>
    /// 返回结果 Response
    /// </summary>
    [XmlRoot("message")]
    public class CiticPaResModel
    {
        //平台处理交易并将交易提交至组合支付平台的时间
        private string _transTime;
        /// <summary>
        /// 交易时间
        /// </summary>
        public string transTime
        {
            // CiticPaResModel also roots at message and declares no namespaces. A plain
            // XmlSerializer for its type can read a reply, and unknown attributes such as method
            // and type are skipped.
            get { return _transTime; }
            set { _transTime = value; }
        }

        //平台处理交易并将交易提交至组合支付平台的日期
        private string _transDate;
        /// <summary>
        /// 交易日期
        /// </summary>
        public string transDate
        {
            get { return _transDate; }
            set { _transDate = value; }
        }
        //应答码域，客户端需要核对此处为0,若为其他值，说明要么为交易异常，要么交易拒绝
        private string _authorizeCode;
        /// <summary>
        /// 交易应答码
        /// </summary>
        public string authorizeCode
        {
            get { return _authorizeCode; }
            set { _authorizeCode = value; }
        }

        //平台生成的系统参考号
        private string _systemRefCode;
        /// <summary>
        /// 系统参考号
        /// </summary>
        public string systemRefCode
        {
            get { return _systemRefCode; }
            set { _systemRefCode = value; }
        }

        //商户生成的商户订单号，该字段置入此处为了方便查询交易是否成功提交使用
        private string _orderID;
        /// <summary>
        /// 商户订单号
        /// </summary>
        public string orderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        //商户生成的批次号
        private string _batchNo;
        /// <summary>
        /// 批次号
        /// </summary>
        public string batchNo
        {
            get { return _batchNo; }
            set { _batchNo = value; }
        }
        //商户生成的POSSN 
        private string _posID;
        /// <summary>
        /// POS代码（外卡）
        /// </summary>
        public string posID
        {
            get { return _posID; }
            set { _posID = value; }
        }

        //交易金额
        private string _totalAmt;
        /// <summary>
        /// 交易金额
        /// </summary>
        public string totalAmt
        {
            // The returned amount is text and nothing here compares it with the requested
            // purchAmount; any such check is the caller's.
            get { return _totalAmt; }
            set { _totalAmt = value; }
        }

        //分期期数
        private string _dividedNum;
        /// <summary>
        /// 分期期数
        /// </summary>
        public string dividedNum
        {
            get { return _dividedNum; }
            set { _dividedNum = value; }
        }

        //分期手续费
        private string _dividedFee;
        /// <summary>
        /// 分期手续费
        /// </summary>
        public string dividedFee
        {
            get { return _dividedFee; }
            set { _dividedFee = value; }
        }

        //返回码
        private string _retCode;
        /// <summary>
        /// 返回码
        /// </summary>
        public string retCode
        {
            get { return _retCode; }
            set { _retCode = value; }
        }
        //商户自定义返回信息
        private string _commentRes;
        /// <summary>
        /// 商户返回信息
        /// </summary>
        public string commentRes
        {
            get { return _commentRes; }
            set { _commentRes = value; }
        }

        //时间戳
        private string _timeStamp;
        /// <summary>
        /// 时间戳
        /// </summary>
        public string timeStamp
        {
            get { return _timeStamp; }
            set { _timeStamp = value; }
        }

        //数字签名
        private string _signature;
        /// <summary>
        /// 数字签名
        /// </summary>
        public string signature
        {
            // The reply's signature is held as text while CerRSAVerifySignature takes bytes, so
            // the caller converts it before verifying.
            get { return _signature; }
            set { _signature = value; }
        }
        //后面字段没有具体值，且不固定，只用于提供扩展储备
        private string _reserved;
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }

    }
}
