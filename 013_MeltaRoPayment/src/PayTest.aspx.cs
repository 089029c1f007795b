/*
 * Runs a fixed sequence against the payment web service through one proxy, p. It first logs in
 * with a client certificate. Only if the login response's retCode is "0000000" does it query
 * transactions over a time window and then submit a settlement request. Each request is built as a
 * model, serialized with CiticUtils.Serialize, sent, logged, and deserialized back into the same
 * model type. The proxy's cookie container is shared across the calls, so login must run first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Logger;
using MeltaRo.Payment.CiticServices;
using MeltaRo.Entity;
using System.Security.Cryptography.X509Certificates;

namespace MeltaRo.Payment
{
    public partial class PayTest : PaymentBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string merNo = "MERCHANT_NO_PLACEHOLDER";

            CiticLoginModel login = new CiticLoginModel();
            login.infoType = "0800";
            // DateTime.Now is read separately for each field, so posTime, transTime and transDate
            // can disagree if the clock crosses a boundary between reads. "HHmmssff" gives eight
            // digits, for example 13:05:09.47 becomes 13050947.
            login.posTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            login.posID = CiticUtils.Rndnum(6);
            login.transTime = DateTime.Now.ToString("HHmmssff");
            login.transDate = DateTime.Now.ToString("yyyyMMdd");
            login.retCode = string.Empty;
            login.terminalID = "88800888";
            login.merchantID = merNo;
            login.merchantName = config.SiteName;
            login.password = "MERCHANT_PASSWORD_PLACEHOLDER";
            login.commentRes = string.Empty;
            login.resParam = new ResParam();
            login.reserved = string.Empty;

            // The second argument is the element name, and each request uses the name of the
            // service method it is sent to: login, getQuestResult or settltment.
            string req = CiticUtils.Serialize(login, "login");
            PaymentServicesService p = new PaymentServicesService();

            p.Url = "https://pay.test.bank.ecitic.com:443/Payment/services/PaymentServices"; //测试
            p.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // Cookies set by the login response are kept here and sent again on the later calls
            // through p.
            p.CookieContainer = new System.Net.CookieContainer();
            // Server.MapPath resolves the site-relative PFX path, and the loaded certificate is
            // added so the TLS connection presents it to the service.
            X509Certificate install = new X509Certificate2(Server.MapPath("/Payment/ChinaCiticBank/test.pfx"), "CERT_PASSWORD_PLACEHOLDER");
            p.ClientCertificates.Add(install);
            string resXml = p.login(req);

            MeltaRoLogger.AddLogger(resXml);
            // login is replaced by the parsed response, so retCode and resParam below hold the
            // service's values, not the request's.
            login = MeltaRoXmlHelper.DeserializeString<CiticLoginModel>(resXml);
            // Logs only whether a token came back, never the token text.
            MeltaRoLogger.AddLogger("token received: " + (login.resParam != null && !string.IsNullOrEmpty(login.resParam.token)));

            //查询交易
            if (login.retCode == "0000000")
            {
                // Reached only when retCode is "0000000"; any other code ends the page after the
                // login logging.
                Response.Write("查询交易开始。。。。。。<br/>");
                CiticGetQuestResultModel resModel = new CiticGetQuestResultModel();
                resModel.infoType = "0200";
                resModel.posTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                resModel.posID = CiticUtils.Rndnum(6);
                resModel.retCode = string.Empty;
                resModel.terminalID = "88800888";
                resModel.merchantID = merNo;
                resModel.merchantName = config.SiteName;
                resModel.batchNo = "000002";
                resModel.transBeginDate = "20120301";
                resModel.transBeginTime = "00000000";
                resModel.transEndDate = DateTime.Now.ToString("yyyyMMdd");
                resModel.transEndTime = DateTime.Now.ToString("HHmmssff");
                resModel.sequelFlag = "";
                resModel.offsetDate = "";
                resModel.offsetTime = "";
                // The request carries one empty record. Deserialization replaces resModel, so the
                // loop below goes through the records the service returned.
                resModel.record = new string[] { "" };
                resModel.commentRes = string.Empty;
                resModel.reserved = string.Empty;

                string resModelReq = CiticUtils.Serialize(resModel, "getQuestResult");
                MeltaRoLogger.AddLogger(resModelReq);
                string getQuestResult = p.getQuestResult(resModelReq);
                MeltaRoLogger.AddLogger(getQuestResult);
                resModel = MeltaRoXmlHelper.DeserializeString<CiticGetQuestResultModel>(getQuestResult);
                MeltaRoLogger.AddLogger(resModel.retCode);
                foreach (string niu in resModel.record)
                {
                    // Each record must be at least 77 characters long (start 64 plus length 13),
                    // or Substring throws ArgumentOutOfRangeException.
                    Response.Write(niu.Substring(64, 13) + "<br/>");
                }

                //结算请款
                Response.Write("结算请款开始。。。。。。<br/>");
                CiticSettltmentModel resModel2 = new CiticSettltmentModel();
                resModel2.infoType = "0200";
                resModel2.posTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                resModel2.posID = CiticUtils.Rndnum(6);
                resModel2.transTime = DateTime.Now.ToString("HHmmssff");
                resModel2.transDate = DateTime.Now.ToString("yyyyMMdd");
                resModel2.retCode = string.Empty;
                resModel2.terminalID = "88800888";
                resModel2.merchantID = merNo;
                resModel2.merchantName = config.SiteName;
                resModel2.batchNo = "000002";
                resModel2.totalTrsCnt = "17";
                resModel2.sign = "+";
                // The count and the amount are fixed strings, and traSumAmt is zero-padded to
                // thirteen characters.
                resModel2.traSumAmt = "0000000000017";
                resModel2.successFlag = "";
                resModel2.commentRes = string.Empty;
                resModel2.reserved = string.Empty;

                string resModelReq2 = CiticUtils.Serialize(resModel2, "settltment");
                MeltaRoLogger.AddLogger(resModelReq2);
                string settltment = p.settltment(resModelReq2);
                MeltaRoLogger.AddLogger(settltment);
                resModel2 = MeltaRoXmlHelper.DeserializeString<CiticSettltmentModel>(settltment);
                MeltaRoLogger.AddLogger(resModel2.retCode + "|" + resModel2.successFlag);
                // Writes retCode and successFlag joined by "|", the same text that was logged just
                // above.
                Response.Write(resModel2.retCode + "|" + resModel2.successFlag + "<br/>");
            }
        }


    }
}
