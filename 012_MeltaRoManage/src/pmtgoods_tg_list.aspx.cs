/*
 * Serves AJAX requests for an admin promotion page. After a promotion-permission check, Page_Load
 * dispatches on the action parameter to either a paged goods listing or a rule deletion, and each
 * writes a JSON string straight to the response. Requests without type=ajax and a non-empty action
 * fall through to normal page rendering.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public class pmtgoods_tg_list : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Promotion);
            string type = MeltaRo.Common.Utils.ReqStrParams("type", "");
            string strAction = MeltaRo.Common.Utils.ReqStrParams("action", "");
            if (type == "ajax" && strAction != "")
            {
                switch (strAction)
                {
                    case "SearchPmtGoods":
                        SearchPmtGoods();
                        break;
                    case "DeletePmtRule":
                        DeletePmtRule();
                        break;
                }
                // Ends the response even for an unrecognised action, so no page markup follows the
                // JSON.
                Response.End();
            }
        }
        private void SearchPmtGoods()
        {
            int pageIndex = MeltaRo.Common.Utils.ReqIntParams("Page", 1);
            int pageSize = MeltaRo.Common.Utils.ReqIntParams("PageSize", 20);
            int totalCount = 0;
            int ruleid = MeltaRo.Common.Utils.ReqIntParams("RuleID", 0);
            DataTable dt;
            dt = PromotionDB.GetPmtGoodsList(pageIndex, pageSize, ruleid, ref totalCount);

            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("{");
            sbJson.Append("\"totalCount\":");
            // totalCount is written as a quoted string, not a number, and the comma expects the
            // table JSON to follow.
            sbJson.Append("\"" + totalCount + "\",");

            dt.TableName = "PmtGoods";
            string strDtJson = MeltaRoJson.DtToJSON(dt);
            if (strDtJson.Trim() != "")
            {
                // Drops the first and last characters of the table JSON so its contents join the
                // object opened above instead of nesting as a second object.
                strDtJson = strDtJson.Remove(0, 1);
                strDtJson = strDtJson.Remove(strDtJson.Length - 1, 1);
            }
            sbJson.Append(strDtJson);
            sbJson.Append("}");
            Response.Write(sbJson);
            Response.End();
        }

        private void DeletePmtRule()
        {
            string strUniques = MeltaRo.Common.Utils.ReqStrParams("rids", "");
            int result = 0;
            string errorMsg = string.Empty;
            PromotionDB.DeletePmtRule(strUniques, ref result, ref errorMsg);
            // Backslashes are escaped before quotes; the other order would double the backslash
            // added for each quote, turning a"b into a\\"b instead of a\"b.
            Response.Write("{\"result\":\"" + result + "\",\"errorMsg\":\"" + errorMsg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
        }
    }
}
