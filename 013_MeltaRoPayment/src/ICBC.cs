/*
 * Collects the fields of a payment order request and renders them as a B2CReq XML document
 * declared as GBK. The caller sets the order, merchant and message properties and calls
 * ToXmlString. TranData, MerSignMsg and MerCert are only stored for the caller and never appear in
 * the XML. Certificate and key paths are resolved when the object is constructed, and ToBase64 is
 * a standalone static helper.
 */
using System;
using System.Text;
using System.Web;

namespace MeltaRo.Payment
{
    public class ICBC
    {

        #region Member
        /// <summary>
        /// interfaceName and interfaceVersion have fixed defaults and become the first two elements
        /// of the XML.
        /// </summary>
        private string interfaceName = "ICBC_PERBANK_B2C";
        private string interfaceVersion = "1.0.0.10";

        /// <summary>
        /// These initializers call HttpContext.Current.Server.MapPath during construction, so an
        /// instance can only be created while a request is being handled; outside one,
        /// HttpContext.Current is null and construction throws. Path1 and Path2 default to the same
        /// .crt file, and Path3 defaults to the .key file.
        /// </summary>
        private string path1 = HttpContext.Current.Server.MapPath("/Payment/ICBCKey/solvevio.crt");
        private string path2 = HttpContext.Current.Server.MapPath("/Payment/ICBCKey/solvevio.crt");
        private string path3 = HttpContext.Current.Server.MapPath("/Payment/ICBCKey/solvevio.key");

        private string orderDate;
        private string orderid;
        private string amount;
        /// <summary>
        /// curType, verifyJoinFlag, Language and creditType start with fixed defaults. All other
        /// order and message fields are null until set and then render as empty elements.
        /// </summary>
        private string curType = "001";
        private string merID;
        private string merAcct;
        private string verifyJoinFlag = "0";
        private string Language = "ZH_CN";

        private string goodsID;
        private string goodsName;
        private string goodsNum;
        private string carriageAmt;
        private string merHint;
        private string remark1;
        private string remark2;

        private string merURL;
        private string merVAR;
        private string creditType = "2";

        /// <summary>
        /// These three are public fields as well as properties, so either form of access reaches
        /// the same storage.
        /// </summary>
        public string tranData;
        public string merSignMsg;
        public string merCert;

        #endregion
        #region Property

        public string InterfaceName
        {
            get { return interfaceName; }
            set { interfaceName = value; }
        }

        public string InterfaceVersion
        {
            get { return interfaceVersion; }
            set { interfaceVersion = value; }
        }

        public string Path1
        {
            get { return path1; }
            set { path1 = value; }
        }

        public string Path2
        {
            get { return path2; }
            set { path2 = value; }
        }

        public string Path3
        {
            get { return path3; }
            set { path3 = value; }
        }

        public string OrderDate
        {
            get { return orderDate; }
            set { orderDate = value; }
        }


        public string OrderID
        {
            get { return orderid; }
            set { orderid = value; }
        }

        public string Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        public string CurType
        {
            get { return curType; }
            set { curType = value; }
        }

        public string MerID
        {
            get { return merID; }
            set { merID = value; }
        }

        public string MerAcct
        {
            get { return merAcct; }
            set { merAcct = value; }
        }

        public string VerifyJoinFlag
        {
            get { return verifyJoinFlag; }
            set { verifyJoinFlag = value; }
        }

        /// <summary>
        /// LLanguage is the property for the Language field and fills the Language element.
        /// </summary>
        public string LLanguage
        {
            get { return Language; }
            set { Language = value; }
        }

        public string GoodsID
        {
            get { return goodsID; }
            set { goodsID = value; }
        }

        public string GoodsName
        {
            get { return goodsName; }
            set { goodsName = value; }
        }

        public string GoodsNum
        {
            get { return goodsNum; }
            set { goodsNum = value; }
        }

        public string CarriageAmt
        {
            get { return carriageAmt; }
            set { carriageAmt = value; }
        }

        public string MerHint
        {
            get { return merHint; }
            set { merHint = value; }
        }

        public string Remark1
        {
            get { return remark1; }
            set { remark1 = value; }
        }

        public string Remark2
        {
            get { return remark2; }
            set { remark2 = value; }
        }

        public string MerURL
        {
            get { return merURL; }
            set { merURL = value; }
        }

        public string MerVAR
        {
            get { return merVAR; }
            set { merVAR = value; }
        }

        public string CreditType
        {
            get { return creditType; }
            set { creditType = value; }
        }

        public string TranData
        {
            get { return tranData; }
            set { tranData = value; }
        }

        public string MerSignMsg
        {
            get { return merSignMsg; }
            set { merSignMsg = value; }
        }

        public string MerCert
        {
            get { return merCert; }
            set { merCert = value; }
        }

        #endregion
        #region Function

        /// <summary>
        /// Builds the XML by string concatenation with no escaping, so values must not contain
        /// '&lt;' or '&amp;' or the document will be malformed. A null value gives an empty element
        /// such as &lt;merHint&gt;&lt;/merHint&gt;.
        /// </summary>
        public string ToXmlString()
        {
            StringBuilder strXml = new StringBuilder();
            // The declaration names GBK, but this method returns a .NET string, so the bytes sent
            // must be produced with that encoding for the declaration to hold.
            strXml.Append("<?xml version=\"1.0\" encoding=\"GBK\" standalone=\"no\"?>");
            strXml.Append("<B2CReq>");
            strXml.Append("<interfaceName>" + this.InterfaceName + "</interfaceName>");
            strXml.Append("<interfaceVersion>" + this.InterfaceVersion + "</interfaceVersion>");

            // Elements always appear in the order orderInfo, custom, message, and within each
            // group in the order written here.
            strXml.Append("<orderInfo>");
            // orderDate is read from the field directly; OrderDate returns the same value.
            strXml.Append("<orderDate>" + orderDate + "</orderDate>");
            strXml.Append("<orderid>" + this.OrderID + "</orderid>");
            strXml.Append("<amount>" + this.Amount + "</amount>");
            strXml.Append("<curType>" + this.CurType + "</curType>");
            strXml.Append("<merID>" + this.MerID + "</merID>");
            strXml.Append("<merAcct>" + this.MerAcct + "</merAcct>");
            strXml.Append("</orderInfo>");

            strXml.Append("<custom>");
            strXml.Append("<verifyJoinFlag>" + this.VerifyJoinFlag + "</verifyJoinFlag>");
            strXml.Append("<Language>" + this.LLanguage + "</Language>");
            strXml.Append("</custom>");

            strXml.Append("<message>");
            strXml.Append("<goodsID>" + this.GoodsID + "</goodsID>");
            strXml.Append("<goodsName>" + this.GoodsName + "</goodsName>");
            strXml.Append("<goodsNum>" + this.GoodsNum + "</goodsNum>");
            strXml.Append("<carriageAmt>" + this.CarriageAmt + "</carriageAmt>");
            strXml.Append("<merHint>" + this.MerHint + "</merHint>");
            strXml.Append("<remark1>" + this.Remark1 + "</remark1>");
            strXml.Append("<remark2>" + this.Remark2 + "</remark2>");
            strXml.Append("<merURL>" + this.MerURL + "</merURL>");
            strXml.Append("<merVAR>" + this.MerVAR + "</merVAR>");
            strXml.Append("<creditType>" + this.CreditType + "</creditType>");
            strXml.Append("</message>");

            strXml.Append("</B2CReq>");

            return strXml.ToString();


        }

        /// <summary>
        /// Reads the input as Base64 and turns the resulting bytes into text with Encoding.Default,
        /// the system code page on .NET Framework. For example, "QUJD" gives "ABC", and input that
        /// is not valid Base64 throws a FormatException.
        /// </summary>
        public static string ToBase64(string str)
        {
            byte[] bytes = Convert.FromBase64String(str);
            return Encoding.Default.GetString(bytes);
        }

        #endregion
    }
}
