/*
 * Builds a request as an XML string from properties set by the caller, signs it with a certificate
 * through the CFCA crypto component, and recovers the text of signed messages sent back. The
 * constructor initializes the instance's CryptoAgencyClass with a license file found under the
 * shop folder. SignMessage and P7Verify then share that same instance, so an object must be
 * constructed successfully before either is called. SignMessage calls the private XML builder,
 * registers the merchant certificate, sets the algorithm and returns the signed text. P7Verify
 * hands a received signed message to the component and returns the recovered text. The constructor
 * and SignMessage both map paths through the current HttpContext, so they only work inside a web
 * request.
 */
using System;
using System.Linq;
using System.Text;
using CFCACERTKITAXLib;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using MeltaRo.Common;
using MeltaRo.Logger;
namespace MeltaRo.Payment
{
    /// <summary>
    /// 光大银行在线支付实现类
    /// </summary>
    public class EverbrightBank
    {
        #region 全局变量
        /// <summary>
        /// Backing fields for the request properties below. They are written only by the property
        /// setters and read back through the properties when getToXmlString assembles the XML.
        /// </summary>
        private string merNo;
        private string merType;
        private string merName;
        private string termNo;
        private string merArea;
        private string entCertNo;
        private string notifyURL;
        private string memberID;
        private string trustedUrl;
        private string orderDate;
        private string oriOrderNo;
        private string orderFlowNo;
        private string currID;
        /// <summary>
        /// The three amounts are decimals, so their XML text comes from decimal.ToString under the
        /// thread's current culture. For example, 12.5m becomes "12.5" under en-US and "12,5" under
        /// de-DE.
        /// </summary>
        private decimal orderAmt;
        private decimal feeAmt;
        private decimal intAmt;
        private string dbtTerm;
        private string pGType;
        /// <summary>
        /// TTL is an int, so an unset value still produces &lt;TTL&gt;0&lt;/TTL&gt; rather than an
        /// empty element.
        /// </summary>
        private int tTL;
        private string memo;

        /// <summary>
        /// 证书认证类
        /// </summary>
        private CryptoAgencyClass cac = new CryptoAgencyClass();
        #endregion

        #region 构造函数
        /// <summary>
        /// Each instance creates its own CryptoAgencyClass and loads the license into it here. The
        /// path is the site root plus Utils.ShopFolder plus a fixed relative path, so ShopFolder
        /// must be empty or end with a slash for the path to join correctly.
        /// </summary>
        public EverbrightBank()
        {
            try
            {
                // HttpContext.Current is null outside a request, so constructing this class from a
                // background thread or a test without a request fails here.
                string CFCALicensePath = System.Web.HttpContext.Current.Server.MapPath("/" + Utils.ShopFolder + "Payment/EverbrightBrank/CFCALicense.dll");
               
                cac.CFCA_Initialize(CFCALicensePath);
            }
            catch (Exception ex)
            {
                // Any failure during initialization reaches the caller as a plain Exception that
                // carries only the original message, not the original exception type.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 商户编号
        /// </summary>
        public string MerNo
        {
            get
            {
                return merNo;
            }
            set
            {
                merNo = value;
            }
        }

        /// <summary>
        /// 商户类型
        /// </summary>
        public string MerType
        {
            get
            {
                return merType;
            }
            set
            {
                merType = value;
            }
        }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string MerName
        {
            get
            {
                return merName;
            }
            set
            {
                merName = value;
            }
        }

        /// <summary>
        /// 终端号
        /// </summary>
        public string TermNo
        {
            get
            {
                return termNo;
            }
            set
            {
                termNo = value;
            }
        }

        /// <summary>
        /// 商户地址
        /// </summary>
        public string MerArea
        {
            get
            {
                return merArea;
            }
            set
            {
                merArea = value;
            }
        }

        /// <summary>
        /// 企业证书编号
        /// </summary>
        public string EntCertNo
        {
            get
            {
                return entCertNo;
            }
            set
            {
                entCertNo = value;
            }
        }

        /// <summary>
        /// 接收支付应答的后台链接
        /// </summary>
        public string NotifyURL
        {
            get
            {
                return notifyURL;
            }
            set
            {
                notifyURL = value;
            }
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string MemberID
        {
            get
            {
                return memberID;
            }
            set
            {
                memberID = value;
            }
        }

        /// <summary>
        /// 接收支付应答的浏览器重定向URL
        /// </summary>
        public string TrustedUrl
        {
            get
            {
                return trustedUrl;
            }
            set
            {
                trustedUrl = value;
            }
        }

        /// <summary>
        /// 订单送出的时间
        /// </summary>
        public string OrderDate
        {
            get
            {
                return orderDate;
            }
            set
            {
                orderDate = value;
            }
        }

        /// <summary>
        /// 退款交易原订单编号
        /// </summary>
        public string OriOrderNo
        {
            get
            {
                return oriOrderNo;
            }
            set
            {
                oriOrderNo = value;
            }
        }

        /// <summary>
        /// 订单流水号
        /// </summary>
        public string OrderFlowNo
        {
            get
            {
                return orderFlowNo;
            }
            set
            {
                orderFlowNo = value;
            }
        }

        /// <summary>
        /// 货币代码
        /// </summary>
        public string CurrID
        {
            get
            {
                return currID;
            }
            set
            {
                currID = value;
            }
        }

        /// <summary>
        /// 实际订单金额。格式：整数位最长13位；小数位最长3位，用逗号（,不可用点（.））隔开
        /// </summary>
        public decimal OrderAmt
        {
            get
            {
                return orderAmt;
            }
            set
            {
                orderAmt = value;
            }
        }

        /// <summary>
        /// 手续费。格式：整数位最长13位；小数位最长3位，用逗号（,不可用点（.））隔开
        /// </summary>
        public decimal FeeAmt
        {
            get
            {
                return feeAmt;
            }
            set
            {
                feeAmt = value;
            }
        }

        /// <summary>
        /// 利息金额。格式：整数位最长13位；小数位最长3位，用逗号（,不可用点（.））隔开
        /// </summary>
        public decimal IntAmt
        {
            get
            {
                return intAmt;
            }
            set
            {
                intAmt = value;
            }
        }

        /// <summary>
        /// 借记卡期限
        /// </summary>
        public string DbtTerm
        {
            get
            {
                return dbtTerm;
            }
            set
            {
                dbtTerm = value;
            }
        }

        /// <summary>
        /// 支付服务代码。01为信用卡，02为借记卡，03为一卡通
        /// </summary>
        public string PGType
        {
            get
            {
                return pGType;
            }
            set
            {
                pGType = value;
            }
        }

        /// <summary>
        /// 信用卡期限(TTL类型为整数，3位以内)
        /// </summary>
        public int TTL
        {
            get
            {
                return tTL;
            }
            set
            {
                tTL = value;
            }
        }

        /// <summary>
        /// 备注标示域
        /// </summary>
        public string Memo
        {
            get
            {
                return memo;
            }
            set
            {
                memo = value;
            }
        }

        
        #endregion

        #region 组装XML字符串方法
        /// <summary>
        /// 组装XML字符串
        /// </summary>
        /// <returns></returns>
        private string getToXmlString()
        {
            // Elements are written in a fixed order and every value is joined in by string
            // concatenation. A null string property therefore yields an empty element such as
            // <Memo></Memo>, and every tag appears even when unused.
            StringBuilder sb = new StringBuilder();

            //xml顶部
            sb.Append("<?xml version=\"1.0\" encoding=\"GBK\"?>");
            // <stream> is the single root element that wraps every field.
            sb.Append("<stream>");

            //业务信息
            sb.Append("<MerNo>" + this.MerNo + "</MerNo>");
            sb.Append("<MerType>" + this.MerType + "</MerType>");
            sb.Append("<MerName>" + this.MerName + "</MerName>");
            sb.Append("<TermNo>" + this.TermNo + "</TermNo>");
            sb.Append("<MerArea>" + this.MerArea + "</MerArea>");
            sb.Append("<EntCertNo>" + this.EntCertNo + "</EntCertNo>");
            sb.Append("<NotifyURL>" + this.NotifyURL + "</NotifyURL>");
            sb.Append("<MemberID>" + this.MemberID + "</MemberID>");
            sb.Append("<TrustedUrl>" + this.TrustedUrl + "</TrustedUrl>");
            sb.Append("<OrderDate>" + this.OrderDate + "</OrderDate>");
            sb.Append("<OriOrderNo>" + this.OriOrderNo + "</OriOrderNo>");
            sb.Append("<OrderFlowNo>" + this.OrderFlowNo + "</OrderFlowNo>");
            sb.Append("<CurrID>" + this.CurrID + "</CurrID>");
            sb.Append("<OrderAmt>" + this.OrderAmt + "</OrderAmt>");
            sb.Append("<FeeAmt>" + this.FeeAmt + "</FeeAmt>");
            sb.Append("<IntAmt>" + this.IntAmt + "</IntAmt>");
            sb.Append("<DbtTerm>" + this.DbtTerm + "</DbtTerm>");
            sb.Append("<PGType>" + this.PGType + "</PGType>");
            sb.Append("<TTL>" + this.TTL + "</TTL>");
            sb.Append("<Memo>" + this.Memo + "</Memo>");
            //xml尾部
            sb.Append("</stream>");
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// 签名字符串
        /// </summary>
        /// <returns></returns>
        public string SignMessage()
        {
            //获取明文字符串
            string plainStr = getToXmlString();
            string singData = String.Empty;
            //初始化相关参数,加载证书文件
            string UseCertPath = System.Web.HttpContext.Current.Server.MapPath("/" + Utils.ShopFolder + "Payment/EverbrightBrank/303584093990001.pfx");
            string UseCertPassword = "YOUR_CERT_PASSWORD";

            // This runs on every SignMessage call, before the count check, so the certificate file
            // is read each time a message is signed.
            cac.CFCA_AddUseCertByFile(true, UseCertPath, UseCertPassword);

            //参数证书数量不能为0
            int i = cac.CFCA_GetUseCertsCount(true);
            // A count below one means the component holds no signing certificate. Signing then
            // stops with an exception instead of returning an unsigned result.
            if (i < 1)
            {
                //请选择签名证书!
                throw new Exception("请选择签名证书!");
            }
            //设置签名证书用到的对称加密方式
            cac.CFCA_SetAlgorithm(0, "1.3.14.3.2.26");
            //需要签名的明文信息
            singData = cac.CFCA_SignMessage(plainStr);

            // Both the unsigned XML and the signed result are written to the application log on
            // every call, in that order.
            MeltaRoLogger.AddLogger(plainStr);
            MeltaRoLogger.AddLogger(singData);

            return singData;
        }

        /// <summary>
        /// 验证签名
        /// </summary>
        /// <param name="signData"></param>
        /// <returns></returns>
        public string P7Verify(string signData)
        {
            //验证P7签名后得到的明文
            string p7str = string.Empty;
            // Null or empty input is never passed to the component. The method then returns an
            // empty string.
            if (!string.IsNullOrEmpty(signData))
            {
                // The component's result is returned as is. Any exception it raises is not caught
                // here.
                p7str = cac.CFCA_VerifySignedMessage(signData);
            }
            return p7str;
        }
    }
}
