/*
 * On first load, decodes the bank's Base64 PaRes value as UTF-8 XML, logs it and deserializes it
 * into CiticPaResModel. A retCode of "0000000" leads to rebuilding the signed string from the
 * model and checking its SHA1withRSA signature through CiticUtils. When that check passes, result
 * is marked successful and a PayNotify for the order is recorded through OrderDB.OrderPayNotify.
 * Any other retCode or a failed check sets Flag to -1 with a tooltip and a log entry.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using CBMD5;
using MeltaRo.Common;
using MeltaRo.Utility;

using CFCACERTKITAXLib;
using CMBCHINALib;
using ICBCEBANKUTILLib;
using MeltaRo.Entity;

namespace MeltaRo.Payment
{
    public class ChinaCiticBankReturn : PaymentBase
    {
        public NetPayResult result = new NetPayResult();

        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                //PaRes 是银行返回给商户的一段经过BASE64编码后的字符串
                //该字符串包括2部分，
                //1是银行返回的支付数据，
                //2是银行的签名 
                //支付数据按一定顺序拼接成字符串，使用base64编码，
                //再将编码转换成UTF8码。签名时，将支付数据的UTF8码做RSA签名
                string paresXML = Utils.ReqStrParams("PaRes", "");
                // Decoding runs before the length check: an empty PaRes decodes to an empty
                // string, while malformed Base64 throws a FormatException.
                string PaResMsg = Encoding.UTF8.GetString(Convert.FromBase64String(paresXML));
                MeltaRo.Logger.MeltaRoLogger.AddLogger(PaResMsg);
                if (paresXML.Length > 0)
                {
                    //将字符串内容转换为bean，
                    //便于提取支付数据和银行签名
                    CiticPaResModel paResModel = MeltaRoXmlHelper.DeserializeString<CiticPaResModel>(PaResMsg);

                    //验证签名
                    //银行返回数据部份进行BASE64编码 并转成 UTF-8 编码
                    //对UTF-8编码进行验签

                    if (paResModel.retCode == "0000000")
                    {
                        // The signed text is these fields joined with no separator, with orderID
                        // padded with spaces to 19 characters, so "A123" contributes A123 plus 15
                        // spaces. Any change to the order of fields or the padding makes
                        // verification fail.
                        string sourceSignature = paResModel.orderID.PadRight(19,' ') + paResModel.batchNo + paResModel.posID
                            + paResModel.totalAmt + paResModel.retCode + paResModel.timeStamp;
                        MeltaRo.Logger.MeltaRoLogger.AddLogger("sourceSignature:" + sourceSignature);
                        MeltaRo.Logger.MeltaRoLogger.AddLogger("signature:" + paResModel.signature);
                        byte[] sourceSignatureUTF8 = Encoding.UTF8.GetBytes(sourceSignature);
                        // The signature is Base64-decoded to raw bytes, whereas the source text is
                        // only UTF-8 encoded.
                        byte[] signatureUTF8 = Convert.FromBase64String(paResModel.signature);
                        if (CiticUtils.CerRSAVerifySignature(sourceSignatureUTF8, signatureUTF8, (int)SignerAlgorithmType.SIGNER_SHA1withRSA))
                        {
                            //验证成功
                            result.OrderNo = paResModel.orderID;
                            result.PayMoney = paResModel.totalAmt;
                            result.Flag = 1;
                            result.Tooltip = "支付成功";
                            // The order number must exist in the database, since Rows[0] is read
                            // without a row count check.
                            DataTable orderType = OrderDB.GetOrderPaymentType(result.OrderNo);
                            result.OrderID = Utils.Parse<int>(orderType.Rows[0]["OrderID"]).ToString();
                            PayNotify payNotify = new PayNotify();
                            payNotify.OrderNo = result.OrderNo;
                            // totalAmt is divided by 100 for the notification, so "12550" is
                            // recorded as 125.50, while result.PayMoney keeps the raw text.
                            payNotify.PayMoney = decimal.Parse(result.PayMoney) / 100M;
                            payNotify.PayMethod = (int)PayMethod.PayOnline;
                            payNotify.PaymentName = "中信银行信用卡支付";
                            payNotify.PayerName = Utils.Parse<string>(orderType.Rows[0]["ReceiverName"]);
                            payNotify.PayerBank = "中信银行信用卡";
                            payNotify.PayerAccount = "";
                            payNotify.SellerBank = "中信银行信用卡";
                            payNotify.SellerAccount = "";
                            payNotify.WorkPeople = "system";
                            payNotify.PayTime = DateTime.Now.ToString();
                            payNotify.OutTradeNo = "";
                            payNotify.Remark = "中信银行信用卡付款通知";
                            payNotify.Status = Status.Normal;
                            payNotify.OpRule = "系统";
                            int errorFlag = 0;
                            // errorFlag is passed by reference for OrderPayNotify to report into.
                            OrderDB.OrderPayNotify(payNotify, ref errorFlag);
                        }
                        else
                        {
                            MeltaRo.Logger.MeltaRoLogger.AddLogger("中信银行信用卡支付接口验签失败");
                            result.Flag = -1;
                            result.Tooltip = "验签失败";
                        }
                    }
                    else
                    {
                        result.Flag = -1;
                        result.Tooltip = "支付失败";
                        // Only this branch uses the notify logger, recording the whole decoded
                        // message with the failure.
                        MeltaRo.Logger.MeltaRoLogger.AddNotifyLogger("中信银行信用卡支付接口", "支付失败->" + PaResMsg);
                    }
                }

            }

        }

    }
}
