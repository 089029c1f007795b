/*
 * Handles the return from a China Merchants Bank card payment. Page_Load reads the Notice query
 * string and cuts each field out from between its <$Name$> and </$Name$> tags, then checks the
 * whole notice with the native CheckXmlSignature. The result flag is acted on only after that
 * check passes. For Y it looks up the order and, when the payment is single-stage and the amount
 * text matches the stored total, records it through OrderDB.OrderPayNotify. S and N only set the
 * label; N results and signature failures are written to the notify log. The fields orderNo and
 * payMoney hold the parsed values for the page.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Data;
    using MeltaRo.Utility;
    using System.Web.UI.WebControls;
    // using MeltaRo.Entity.Common; -- no part holds this namespace and the file uses nothing from it

    /// <summary>
    /// CMBPaymentReturn 的摘要说明
    /// </summary>
    public class CMBPaymentReturn : PaymentBase
    {
        public CMBPaymentReturn()
        {
        }
        #region CMBMerchantLib.dll  方法说明

        /// <summary>
        /// 功能	验证安全签名串完整性，如果通过返回1，否则返回0。
        ///	参数1	publickeyfile（招行公钥文件全路径文件名，C语言格式）
        ///	参数2	xml格式字符串
        ///	返回值	1-通过验证  0-未通过验证或其他情况
        ///	“\”在C语言中应写为“\\”
        /// </summary>
        /// <param name="publickeyfile"></param>
        /// <param name="strxml"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("CDPayLib.dll", EntryPoint = "CheckXmlSignature")]
        public static extern int CheckXmlSignature(string publickeyfile, string strxml);
        #endregion

        /// <summary>
        /// 当前订单号
        /// </summary>
        protected string orderNo = "";

        /// <summary>
        /// Starts as "0" and is replaced by the raw amount text from the notice once it is parsed;
        /// it never holds a converted decimal.
        /// </summary>
        protected string payMoney = "0";

        /// <summary>
        /// Receives the text shown to the customer. It is left untouched when there is no notice,
        /// on postback, for an unmatched flag, or for a Y result whose order or amount does not
        /// match.
        /// </summary>
        protected Label lbTradeResult;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first GET processes a notice; postbacks skip all parsing and recording.
            if (!IsPostBack)
            {
                // Without a Notice parameter the page does nothing and lbTradeResult keeps
                // whatever text it already had.
                if (Request.QueryString["Notice"] != null)
                {
                    CMBPayment cmbPayment = new CMBPayment();

                    //获取参数
                    string CMBPaymentParameter =
                        Request.QueryString["Notice"];

                    // 银行返回结果
                    int IndexOfStart, IndexOfEnd;

                    // 支付结果 Y-支付结果为已付款  （success）
                    //          S-表示处理中，建议商户返回服务器后使用查询接口查询订单结果
                    //          N-表示支付失败= 已撤销
                    //          TimeOut-表示超时，客户端网络连接中断
                    /// xml数据验签失败时：
                    /// 重点提示：
                    ///  情况一  如客户为手机APP且支付成功后不点击“返回商户” 直接按手机返回键，将会出现如下返回信息:
                    ///  支付结果： （空）--客户支付成功，未点击“返回商户”，故接收不到圆满的支付流程信息
                    ///  情况二  客户操作中途退出，没有进行到最后支付，将会出现如下返回信息
                    ///  支付结果： NO--客户退出支付操作，故接收不到确认的付款流程信息
                    ///  情况三  网络延迟
                    ///  支付结果： Timeout--网络异常、超时，且客户未拿到任何确认支付的信息   
                    string ResultFlag = "";
                    // Each field is cut out by finding its opening and closing tags. The offset 14
                    // is the length of "<$ResultFlag$>", so the value starts right after the tag:
                    // with the opening tag at index 0 and the closing tag at 15, Substring(14, 1)
                    // returns the one-character flag. If a tag is absent, IndexOf returns -1 and
                    // the arithmetic no longer lines up with the value; a negative length makes
                    // Substring throw.
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$ResultFlag$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$ResultFlag$>");
                    ResultFlag = CMBPaymentParameter.Substring(
                        IndexOfStart + 14, IndexOfEnd - IndexOfStart - 14);

                    // 招行端商户号，6位数字，由银行统一分配
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$MchMchNbr$>");
                    // Every following tag is 13 characters long, e.g. "<$MchMchNbr$>", hence the
                    // offset 13 in all remaining fields.
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$MchMchNbr$>");
                    cmbPayment.InternetShop = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 招行端商户订单号，8位数字(yyyymmdd)+6位数字流水(hhmmss)=14位数字
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$MchBllNbr$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$MchBllNbr$>");
                    cmbPayment.OrderID = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 交易日期，格式：yyyymmdd
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$MchBllDat$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$MchBllDat$>");
                    cmbPayment.OrderDate = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 交易时间，格式：hhmmss
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$MchBllTim$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$MchBllTim$>");
                    cmbPayment.OrderTime = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 交易金额
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$TrxBllAmt$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$TrxBllAmt$>");
                    cmbPayment.Amount = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    //付款金额
                    payMoney = cmbPayment.Amount;

                    // 支付期数--0表示一次性支付；其他为分期数
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$TrxPedCnt$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$TrxPedCnt$>");
                    // Convert.ToInt32 throws on non-numeric text, so a notice without a numeric
                    // TrxPedCnt stops here. This value later decides whether the payment is
                    // recorded at all.
                    cmbPayment.NumberStage =
                        Convert.ToInt32(CMBPaymentParameter.Substring(IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13));

                    // 商户自定义数据段，在后台通知里招行会原路返回给商户(信用卡)或者置空(借记卡)
                    //这里保存商户自定义数据段的原因：
                    // 1、避免信用卡分期执行时，查询出的数据无当时付款订单号
                    // 2、非信用卡执行支付功能时判断是否支付成功，因为它的后台通知数据无订单编号值
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$MchNtfPam$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$MchNtfPam$>");
                    cmbPayment.Paramter = CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 交易币种 ：986=人民币
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$TrxTrxCcy$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$TrxTrxCcy$>");
                    // int.Parse likewise throws on non-numeric currency text; CurType is stored on
                    // cmbPayment but not compared in this method.
                    cmbPayment.CurType = int.Parse(CMBPaymentParameter.Substring(
                        IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13));

                    // 银行交易流水号， 付款账户号，商户持此流水据此可在招行财资系统查询交易资料
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$CrdBllNbr$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$CrdBllNbr$>");
                    // The bank serial number is kept because it becomes the external trade number
                    // recorded with a successful payment.
                    string OrderBillNumber = CMBPaymentParameter.Substring(IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 银行交易参考号(RRN)，付款账户行名
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$CrdBllRef$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$CrdBllRef$>");
                    string OrderBillReference = CMBPaymentParameter.Substring(IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    // 交易授权号--授权号与签字单
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$CrdAutCod$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$CrdAutCod$>");
                    string OrderBillAuth = CMBPaymentParameter.Substring(IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    //商户验签签名
                    IndexOfStart = CMBPaymentParameter.IndexOf("<$Signature$>");
                    IndexOfEnd = CMBPaymentParameter.IndexOf("</$Signature$>");
                    string MchSignature = CMBPaymentParameter.Substring(IndexOfStart + 13, IndexOfEnd - IndexOfStart - 13);

                    
                    // Every later lookup and log line uses the merchant data field MchNtfPam as
                    // the order number, not MchBllNbr, which only goes into cmbPayment.OrderID.
                    orderNo = cmbPayment.Paramter;

                    // The whole Notice string, tags included, is checked with the public key file
                    // resolved from the site root. Only a return value of 1 counts as passing; any
                    // other value goes to the failure log.
                    int ret = CheckXmlSignature(Server.MapPath(@"/payment/cmbcreditkey/public.key"), CMBPaymentParameter);

                    // 如果验签通过
                    if (ret == 1)
                    {
                        if (ResultFlag == "Y")
                        {
                            // The order's payment row supplies the stored total and receiver
                            // details. With no row, a Y result records nothing and leaves the
                            // label unchanged.
                            DataTable dtPaymentType = OrderDB.GetOrderPaymentType(orderNo);
                            if (dtPaymentType.Rows.Count > 0)
                            {
                                string userid = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["UserID"]);
                                // UserID is read as "id|name": part 0 is passed to OrderPayNotify
                                // as the user and part 1 is read here. A value without '|' makes
                                // index 1 throw.
                                string username = userid.Split('|')[1].ToString();
                                string key = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["PrivateKey"]);
                                int OrderID = MeltaRo.Common.Utils.Parse<int>(dtPaymentType.Rows[0]["OrderID"]);
                                decimal PayMoney = MeltaRo.Common.Utils.Parse<decimal>(dtPaymentType.Rows[0]["TotalPrice"]);
                                string ReceiverName = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["ReceiverName"]);
                                string ReceiverMobile = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["ReceiverMobile"]);
                                string ReceiverPhone = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["ReceiverPhone"]);
                                string TransactCharset = "utf-8";

                                // Only one-off (0) or single-stage (1) payments are recorded. For
                                // those, the notice amount must equal TotalPrice.ToString()
                                // exactly as text. For example, "100" and "100.00" count as
                                // different, and a mismatch records and shows nothing.
                                if (cmbPayment.NumberStage == 0 || cmbPayment.NumberStage == 1)
                                {

                                    // 支付金额正确
                                    if (cmbPayment.Amount == PayMoney.ToString())
                                    {
                                        string OutTradeNo = OrderBillNumber;
                                        DateTime time = System.DateTime.Now;
                                        int userPayMoneyFlag = 0;

                                        // The recorded amount is the notice amount parsed as
                                        // decimal. userPayMoneyFlag is passed by ref for
                                        // OrderPayNotify to set, but this method never reads it
                                        // afterwards.
                                        OrderDB.OrderPayNotify(orderNo, decimal.Parse(cmbPayment.Amount), (int)PayMethod.PayOnline, "招商银行信用卡支付接口",
                                            ReceiverName, "招商银行", "", "招商银行", userid.Split('|')[0].ToString(), "system", time, OutTradeNo, "招商银行信用卡付款通知",
                                            Status.Normal, "系统", ref userPayMoneyFlag);
                                        // 交易成功
                                        lbTradeResult.Text = "支付成功";
                                    }
                                }
                            }
                        }
                        else
                        {
                            // S means the bank is still processing, so nothing is recorded and
                            // only the label changes.
                            if (ResultFlag == "S")
                            {
                                lbTradeResult.Text = "待处理中。。。。";
                            }
                            else
                            {
                                //支付失败
                                if (ResultFlag == "N")
                                {
                                    // Only N is labelled and logged as a failure with the full
                                    // notice. Any other flag, including an empty one or TimeOut,
                                    // falls through with no label change and no log entry.
                                    lbTradeResult.Text = "支付失败";
                                    string logmessage = "订单编号：" + orderNo + ",返回数据：" + CMBPaymentParameter;
                                    Logger.MeltaRoLogger.AddNotifyLogger("招商银行信用卡支付接口", logmessage);
                                }
                            }

                        }
                    }
                    //验签失败
                    else
                    {
                        // A failed signature check logs the order number and the raw notice but
                        // leaves lbTradeResult unchanged.
                        string logmessage = "验签失败->订单编号：" + orderNo + ",返回数据：" + CMBPaymentParameter;
                        Logger.MeltaRoLogger.AddNotifyLogger("招商银行信用卡支付接口", logmessage);
                    }
                }
            }
        }
    }
}
