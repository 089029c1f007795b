/*
 * Serves finance-management AJAX calls for payment notifications. After the power check, a request
 * that carries both type and Action is dispatched on Action to list, change status or delete
 * records. The action's plain-text or JSON output is the whole response. GetList turns keyword,
 * search type, status and paging parameters into a where clause for PayNotifyDB and wraps the
 * returned table in a JSON object with a total count. Delete removes each record's uploaded
 * attachment from disk before flagging the records deleted.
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
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Logger;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public class PayNotify : AdminBase
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the query string is read, so every action below sits behind the
            // finance-manage check.
            CheckPower(CurrentAdmin.Powers.FinanceManage);

            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                string action = Request.QueryString["Action"];
                switch (action)
                {
                    case "GetList":
                        GetList();
                        break;
                    case "ChangeStatus":
                        ChangeStatus();
                        break;
                    case "Delete":
                        Delete();
                        break;

                }
                // Ends the response so only the action's own output is sent; an unrecognised
                // Action value yields an empty body.
                Response.End();
            }
        }

        /// <summary>
        /// 删除付款通知
        /// </summary>
        private void Delete()
        {
            // All IDs are parsed before anything is touched, so one malformed entry such as "3,x"
            // throws before any file or row changes.
            string[] IDs = Request.QueryString["IDs"].Split(',');
            int[] idValues = new int[IDs.Length];
            for (int i = 0; i < IDs.Length; i++)
            {
                idValues[i] = int.Parse(IDs[i]);
            }
            for (int i = 0; i < idValues.Length; i++)
            {
                // Attachment files are deleted one by one before the records are flagged, and an
                // ID whose Attach value is null or empty is skipped.
                string NameOnServer = (string)Utils.GetTableValues("PayNotify", "Attach", "PayNotifyID", idValues[i].ToString(), "");        //处理附件
                if (NameOnServer != null && NameOnServer != "")
                {
                    System.IO.File.Delete(Server.MapPath("../upload/PayNotify/" + NameOnServer));
                }
            }
            // Rejoining the parsed integers passes only numeric text onward, e.g. "3, 7" becomes
            // "3,7".
            int intresult = new PayNotifyDB().UpdataIsDelete(string.Join(",", idValues));

            Response.Write(intresult);
        }

        /// <summary>
        /// 改变审核状态
        /// </summary>
        private void ChangeStatus()
        {
            int result = new PayNotifyDB().UpdateStatus(int.Parse(Request.QueryString["ID"]), int.Parse(Request.QueryString["Status"]));
            Response.Write(result);
        }

        /// <summary>
        /// 得到列表
        /// </summary>
        private void GetList()
        {
            int pageSize = 30;
            int pageIndex = 1;
            int totacount = 0;
            string keyword = Request.QueryString["keyword"];
            string searchType = Request.QueryString["SearchType"];
            // Every filter is appended with a leading " and ", starting from the condition that
            // hides rows already flagged deleted.
            string where = " and IsDelete = 0";
            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                pageIndex = int.Parse(Request.QueryString["Page"].Trim());
            }
            switch (searchType)
            {
                case "1":
                    where += " and OrderNo like '%" + keyword.Replace("'", "''") + "%'";
                    break;
                case "2":
                    where += " and MemberName like '%" + keyword.Replace("'", "''") + "%'";
                    break;
            }

            int status;
            // A Status of -1 means no status filter, and TryParse drops non-numeric values.
            if (Request.QueryString["Status"] != null && Request.QueryString["Status"] != "-1" && int.TryParse(Request.QueryString["Status"], out status))
            {
                where += " and Status = " + status;
            }

            PayNotifyDB productDb = new PayNotifyDB();
            DataTable result = productDb.GetList(where, pageIndex, pageSize, ref totacount).Tables[0];

            StringBuilder strJson = new StringBuilder();
            strJson.Append("{");
            strJson.Append("\"totalCount\":");
            strJson.Append("\"" + totacount + "\",");

            result.TableName = "PayNotify";
            string strjson = MeltaRoJson.DtToJSON(result);
            // The first and last characters of the serialized table are stripped so that its
            // members sit after totalCount inside one enclosing object; whitespace-only output is
            // left as it is.
            if (strjson.Trim() != "")
            {
                strjson = strjson.Remove(0, 1);
                strjson = strjson.Remove(strjson.Length - 1, 1);
            }

            strJson.Append(strjson);
            strJson.Append("}");
            Response.Write(strJson.ToString());

            Response.End();
        }
    }
}
