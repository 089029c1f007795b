/*
 * Serves the AJAX calls of the promotion-rule list page, after a permission check on the Promotion
 * power. Page_Load acts only when type is "ajax" and action is not empty. It sends SearchRule to a
 * paged search and DeletePmtRule to a delete, then ends the response so no page markup follows.
 * Both handlers build their JSON by hand and write it straight to the response.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Web.UI.WebControls;
using System.Data;
using System.Web;
using System.Security.Cryptography;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MeltaRo.DBUtility;
using MeltaRo.Logger;
using MeltaRo.Interface;
using MeltaRo.BLL;
using MeltaRo.Encrypt;

namespace MeltaRo.Manage
{
    /// <summary>
    /// _template_pmtrule_list
    /// </summary>
    public class pmtrule_tg_list : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Promotion);
            #region Ajax异步请求处理
            string ajaxtype = Common.Utils.ReqStrParams("type", "");
            string action = Common.Utils.ReqStrParams("action", "");
            // Any other request falls through and renders normally, while an unrecognised action
            // still reaches Response.End and returns an empty body.
            if (ajaxtype == "ajax" && action != "")
            {
                switch (action)
                {
                    case "SearchRule"://搜索活动
                        SearchPmtRule();
                        break;
                    case "DeletePmtRule"://删除活动
                        DeletePmtRule();
                        break;
                }
                Response.End();
            }
            #endregion
        }

        /// <summary>
        /// 搜索活动组件数据
        /// </summary>
        private void SearchPmtRule()
        {
            #region 获取AJAX提交参数
            int pIndex = Common.Utils.ReqIntParams("Page", 1);
            int pSize = Common.Utils.ReqIntParams("PageSize", 20);
            int totalRecord = 0;
            string BasicType = Common.Utils.ReqStrParams("BasicType", "");//主类型
            string SubType = Common.Utils.ReqStrParams("SubType", "");//子类型
            #endregion
            DataTable dt = Utility.PromotionDB.GetPmtRuleList(pIndex, pSize, BasicType,SubType, ref totalRecord);
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"totalCount\":");
            // The count is written as a JSON string, for example "totalCount":"42", followed by a
            // comma.
            sb.Append("\"" + totalRecord + "\",");
            dt.TableName = "Rule";
            string jsonstr = DBUtility.MeltaRoJson.DtToJSON(dt);
            if (jsonstr.Trim() != "")
            {
                // Dropping the first and last characters lets the serializer's output join the
                // object opened above instead of nesting a second object inside it.
                jsonstr = jsonstr.Remove(0, 1);
                jsonstr = jsonstr.Remove(jsonstr.Length - 1, 1);
            }
            sb.Append(jsonstr);
            sb.Append("}");
            Response.Write(sb);
            Response.End();
        }

        /// <summary>
        /// 删除活动
        /// </summary>
        private void DeletePmtRule()
        {
            string RSCodes = Common.Utils.ReqStrParams("rids", "");
            int reCode =0;
            string msg=string.Empty;
            Utility.PromotionDB.DeletePmtRule(RSCodes, ref reCode, ref msg);
            // Backslashes are doubled before quotes are escaped, because the reverse order would
            // double the backslashes just added; this way a"b becomes a\"b as intended.
            Response.Write("{\"result\":\"" + reCode + "\",\"errorMsg\":\"" + msg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
        }  
    }
}
