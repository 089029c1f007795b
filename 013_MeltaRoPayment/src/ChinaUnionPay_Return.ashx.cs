/*
 * Processes a China UnionPay return. Page_Load reads every field named in ChinaUnionPay.notifyVo,
 * in that order, plus the signature and sign method. It then loads the order's merchant key into
 * the static ChinaUnionPay.securityKey and calls ChinaUnionPay.checkSign. When the check passes,
 * the public result field receives the flag, order number, amount and tooltip; nothing is written
 * to the database here.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Text;
    using System.Web;
    /// <summary>
    /// ChinaUnionPay_Return 的摘要说明
    /// </summary>
    public class ChinaUnionPay_Return : MeltaRo.Payment.PaymentBase
    {
        public MeltaRo.Entity.NetPayResult result = new MeltaRo.Entity.NetPayResult();
        public ChinaUnionPay_Return()
        {
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {

            //设置返回页面编码
            Request.ContentEncoding = System.Text.Encoding.GetEncoding(ChinaUnionPay.charset);

            //获取支付参数
            string[] resData = new string[ChinaUnionPay.notifyVo.Length];
            // Positions in resData follow notifyVo, which is why index 8 is read below as the
            // order number, 6 as the amount and 10 as the response code.
            for (int i = 0; i < ChinaUnionPay.notifyVo.Length; i++)
            {
               resData[i] = MeltaRo.Common.Utils.ReqStrParams(ChinaUnionPay.notifyVo[i], "");
            }

            string signature = MeltaRo.Common.Utils.ReqStrParams(ChinaUnionPay.signature, "");
            string signMethod = MeltaRo.Common.Utils.ReqStrParams(ChinaUnionPay.signMethod, "");
            // the merchant key of the order's Payment row checks the notice
            System.Data.DataTable payRow = MeltaRo.Utility.OrderDB.GetOrderPaymentType(resData[8]);
            // With no matching Payment row the static key is set to an empty string rather than
            // keeping a value from an earlier request.
            ChinaUnionPay.securityKey = payRow.Rows.Count > 0 ? MeltaRo.Common.Utils.Parse<string>(payRow.Rows[0]["PrivateKey"]) : "";

            Response.ContentType = "text/html;charset=" + ChinaUnionPay.charset;
            Response.ContentEncoding = System.Text.Encoding.GetEncoding(ChinaUnionPay.charset);

            // Any exception, such as non-numeric amount text in decimal.Parse, is swallowed and
            // leaves result partly or wholly unset; a failed check also leaves it at its defaults.
            try
            {
                //验签结果
                bool bRetStatus = ChinaUnionPay.checkSign(resData, signMethod, signature);
                if (bRetStatus)
                {
                    //判断支付结果
                    result.Flag = resData[10] == "00" ? 1 : -1;
                    if (result.Flag.Equals(1))
                    {
                        result.OrderNo = resData[8];
                        // The amount is divided by 100 and formatted with two decimals, so "12345"
                        // becomes "123.45".
                        result.PayMoney = (decimal.Parse(resData[6]) / 100).ToString("f2");
                        result.Tooltip = "支付成功！";
                    }
                    else
                    {
                        result.Tooltip = "支付失败！";
                    }
                }
            }
            catch (Exception e1)
            {
            }
        }

    }
}
