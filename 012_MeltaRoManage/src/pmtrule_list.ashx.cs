/*
 * Serves ajax requests from the promotion-rule admin list. Page_Load calls CheckPower for the
 * promotion permission and then acts only when "type" is "ajax" and "action" is non-empty.
 * "SearchRule" writes one page of rules as JSON, and "DeletePmtRule" writes the delete result
 * code. Any other action writes nothing, and every ajax request ends the response.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public class pmtrule_list : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Promotion);
			string typeParams = Utils.ReqStrParams("type", "");
			string action = Utils.ReqStrParams("action", "");

			if ((typeParams == "ajax") && action != "")
			{
				switch (action)
				{
					case "SearchRule":
						SearchPmtRule();
                        break;
                    case "DeletePmtRule":
                        DeletePmtRule();
                        break;
                }
				// Ends the response even for an unrecognised action, so no page markup follows the
				// ajax output.
				Response.End();
			}
		}

		/// <summary>
		///规则列表绑定json数据
		/// </summary>
		private void SearchPmtRule()
		{
			int pageIndex = Utils.ReqIntParams("Page", 1);
			int psize = Utils.ReqIntParams("PageSize", 20);

			int pt = Utils.ReqIntParams("pt", -1);
			string bt = Utils.ReqStrParams("bt", "");
			string st = Utils.ReqStrParams("st", "");

			//view
			int viewType = 0;
			
			int pageCount = 0;
			int itemCount = 0;
			int retCode = 0;
			string retMessage = string.Empty;
            DataTable ruleList = PromotionDB.GetPmtRuleList(psize, pageIndex, viewType, pt, bt, st, ref pageCount, ref itemCount, ref retCode, ref retMessage);			
			StringBuilder sb = new StringBuilder();
			//输出json
			sb.Append("{");
			sb.Append("\"totalCount\":");
			// The count is written as a quoted string, for example "totalCount":"57", and not as a
			// number.
			sb.Append("\"" + itemCount + "\"" + ",");
			ruleList.TableName = "Rule";
			string jsonStr = MeltaRoJson.DtToJSON(ruleList);
			if (jsonStr.Trim() != "")
			{
				// Drops the first and last characters of the table JSON so its body sits in the
				// object after totalCount; empty output is left unchanged.
				jsonStr = jsonStr.Remove(0, 1);
				jsonStr = jsonStr.Remove(jsonStr.Length - 1, 1);
			}
			sb.Append(jsonStr);
            sb.Append("}");
            Response.Write(sb);
            Response.End();
		}

        private void DeletePmtRule()
        {
            string s = Utils.ReqStrParams("rids", "");
            int retCode = 0;
            string retMessage = string.Empty;

            PromotionDB.DeletePmtRule(s, ref retCode, ref retMessage);
            // Writes only the bare code; the response is ended back in Page_Load.
            Response.Write(retCode);
        }
	}
}
