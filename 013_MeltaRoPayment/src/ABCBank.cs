/*
 * Holds the settings for connecting a merchant to a bank payment service: how and where to reach
 * the transaction server, the short- and long-connection transaction URLs, certificate and trust
 * store files with their passwords, the merchant key store and the key management server. The
 * class has no behaviour of its own. Every property reads or writes its backing field directly,
 * with no validation, defaulting or parsing. Code that fills an instance must set every value it
 * later relies on, because strings start as null and the integer settings start at zero.
 */
namespace MeltaRo.Payment
{
    public class ABCBank
    {
        #region 属性
        /// <summary>
        /// Kept as free-form text. No set of allowed values is enforced here, so anything assigned,
        /// including null, is returned unchanged.
        /// </summary>
        private string trustPayConnectMethod;
        /// <summary>
        /// 访问通讯方式
        /// </summary>
        public string TrustPayConnectMethod
        {
            get
            {
                return trustPayConnectMethod;
            }

            set
            {
                trustPayConnectMethod = value;
            }
        }

        /// <summary>
        /// Holds a host name or address exactly as given. Nothing here resolves or checks it.
        /// </summary>
        private string trustPayServerName;
        /// <summary>
        /// 通信服务器IP
        /// </summary>
        public string TrustPayServerName
        {
            get
            {
                return trustPayServerName;
            }

            set
            {
                trustPayServerName = value;
            }
        }

        /// <summary>
        /// Stored as an int with no range check. Values outside 0 to 65535, or the default 0, are
        /// returned exactly as set.
        /// </summary>
        private int trustPayServerPort;
        /// <summary>
        /// 通讯端口
        /// </summary>
        public int TrustPayServerPort
        {
            get
            {
                return trustPayServerPort;
            }

            set
            {
                trustPayServerPort = value;
            }
        }

        /// <summary>
        /// Typed as int rather than bool. No mapping of its values is done here, so any integer
        /// assigned is returned as is.
        /// </summary>
        private int trustPayNewLine;
        /// <summary>
        /// 通讯是否需要发送回车换行，接受农行应答报文时是否需要分析末尾回车换行
        /// </summary>
        public int TrustPayNewLine
        {
            get
            {
                return trustPayNewLine;
            }

            set
            {
                trustPayNewLine = value;
            }
        }

        /// <summary>
        /// The short-connection URL and the long-connection URL below are separate fields. Setting
        /// one leaves the other as it was.
        /// </summary>
        private string trustPayTrxURL;
        /// <summary>
        /// 短连接交易URL
        /// </summary>
        public string TrustPayTrxURL
        {
            get
            {
                return trustPayTrxURL;
            }

            set
            {
                trustPayTrxURL = value;
            }
        }

        private string trustPayCertFile;
        /// <summary>
        /// 农行Socket连接证书文件名
        /// </summary>
        public string TrustPayCertFile
        {
            get
            {
                return trustPayCertFile;
            }

            set
            {
                trustPayCertFile = value;
            }
        }

        /// <summary>
        /// Paired with TrustStorePassword below. The two are independent fields, so nothing keeps
        /// them consistent if only one is changed.
        /// </summary>
        private string trustStoreFile;
        /// <summary>
        /// trustStorefile
        /// </summary>
        public string TrustStoreFile
        {
            get
            {
                return trustStoreFile;
            }

            set
            {
                trustStoreFile = value;
            }
        }

        private string trustStorePassword;
        /// <summary>
        /// trustStorePassword
        /// </summary>
        public string TrustStorePassword
        {
            get
            {
                return trustStorePassword;
            }

            set
            {
                trustStorePassword = value;
            }
        }

        private string trustPayIETrxURL;
        /// <summary>
        /// 长连接交易URL
        /// </summary>
        public string TrustPayIETrxURL
        {
            get
            {
                return trustPayIETrxURL;
            }

            set
            {
                trustPayIETrxURL = value;
            }
        }

        /// <summary>
        /// The merchant ID is taken as given. No format or length rule is applied.
        /// </summary>
        private string merchantID;
        /// <summary>
        /// 商户ID号
        /// </summary>
        public string MerchantID
        {
            get
            {
                return merchantID;
            }

            set
            {
                merchantID = value;
            }
        }

        private string merchantErrorURL;
        /// <summary>
        /// 长连接交易出错时返回的URL
        /// </summary>
        public string MerchantErrorURL
        {
            get
            {
                return merchantErrorURL;
            }

            set
            {
                merchantErrorURL = value;
            }
        }

        /// <summary>
        /// Stored as a string rather than a bool, so which spellings mean on or off is not checked
        /// here.
        /// </summary>
        private string enableLog;
        /// <summary>
        /// 是否启用农行提供支付API内部日志记录   
        /// </summary>
        public string EnableLog
        {
            get
            {
                return enableLog;
            }

            set
            {
                enableLog = value;
            }
        }

        private string file;
        /// <summary>
        /// 商户API公私钥位置
        /// </summary>
        public string File
        {
            get
            {
                return file;
            }

            set
            {
                file = value;
            }
        }

        /// <summary>
        /// An integer format code. No enumeration restricts it, so it stays 0 until assigned.
        /// </summary>
        private int merchantKeyStoreType;
        /// <summary>
        /// 商户请求密钥文件格式
        /// </summary>
        public int MerchantKeyStoreType
        {
            get
            {
                return merchantKeyStoreType;
            }

            set
            {
                merchantKeyStoreType = value;
            }
        }

        private string merchantCertFile;
        /// <summary>
        /// 商户请求密钥文件位置
        /// </summary>
        public string MerchantCertFile
        {
            get
            {
                return merchantCertFile;
            }

            set
            {
                merchantCertFile = value;
            }
        }

        private string merchantCertPassword;
        /// <summary>
        /// 商户请求密钥对口令
        /// </summary>
        public string MerchantCertPassword
        {
            get
            {
                return merchantCertPassword;
            }

            set
            {
                merchantCertPassword = value;
            }
        }

        private string signServerIP;
        /// <summary>
        /// 后台密钥管理服务IP地址
        /// </summary>
        public string SignServerIP
        {
            get
            {
                return signServerIP;
            }

            set
            {
                signServerIP = value;
            }
        }

        /// <summary>
        /// Like TrustPayServerPort, an unchecked int that defaults to 0.
        /// </summary>
        private int signServerPort;
        /// <summary>
        /// 后台密钥管理服务端口
        /// </summary>
        public int SignServerPort
        {
            get
            {
                return signServerPort;
            }

            set
            {
                signServerPort = value;
            }
        }

        private string signServerPassword;
        /// <summary>
        /// 后台密钥管理服务口令
        /// </summary>
        public string SignServerPassword
        {
            get
            {
                return signServerPassword;
            }

            set
            {
                signServerPassword = value;
            }
        }
        #endregion
    }

}
