/*
 * Serves AJAX requests for AdvNotify records, behind a finance permission check. Page_Load runs
 * one action chosen by the Action query value, writes a plain-text result and ends the response.
 * GetList returns one page of non-deleted records as JSON with a total count, and ChangeStatus
 * sets one record's status. Delete removes the attached files of a comma-separated ID list from
 * the upload folder, then flags those records as deleted. The actions share nothing but the
 * request.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    public class AdvNotify : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //检查权限
            CheckPower(CurrentAdmin.Powers.FinanceManage);

            // Both type and Action must be present, but the value of type is never checked here. A
            // request without them falls through to normal page rendering.
            if ((Request.QueryString["type"] != null) && (Request.QueryString["Action"] != null))
            {
                switch (Request.QueryString["Action"])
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
                // Ends the response after any action, so an unknown Action value returns an empty
                // body.
                Response.End();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            string[] ids = Request.QueryString["IDs"].Split(',');
            // The trailing separator added below makes the StartsWith test match only paths inside
            // this folder, not a sibling folder whose name starts the same way.
            string attachFolder = Path.GetFullPath(Server.MapPath("../upload/PayNotify/"));
            if (!attachFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                attachFolder += Path.DirectorySeparatorChar;
            }
            for (int i = 0; i < ids.Length; i++)
            {
                int notifyID;
                // Non-numeric entries are skipped for the file step, e.g. "3,x,7" removes
                // attachments for 3 and 7 only.
                if (!int.TryParse(ids[i], out notifyID))
                {
                    continue;
                }
                string filename = (string)MeltaRo.Common.Utils.GetTableValues("AdvNotify", "Attach", "AdvNotifyID", notifyID.ToString(), "");
                // A null or empty Attach value means the record has no file, and nothing is
                // removed from disk.
                if (filename != null && filename != "")
                {
                    string filePath = Path.GetFullPath(Path.Combine(attachFolder, filename));
                    // Resolving the stored name can point outside the folder, for example through
                    // ".." segments or an absolute path; such files are left in place.
                    if (filePath.StartsWith(attachFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        File.Delete(filePath);
                    }
                }
            }
            // The original IDs string is passed whole to the database call, and the count it
            // returns is written back as text.
            int n = new MeltaRo.Utility.AdvNotifyDB().UpdataIsDelete(Request.QueryString["IDs"]);
            Response.Write(n);
        }

        /// <summary>
        /// 改变状态
        /// </summary>
        private void ChangeStatus()
        {
            // int.Parse throws when ID or Status is missing or non-numeric. Otherwise the count
            // returned by UpdateStatus is written.
            int n = new MeltaRo.Utility.AdvNotifyDB().UpdateStatus(int.Parse(Request.QueryString["ID"]), int.Parse(Request.QueryString["Status"]));
            Response.Write(n);
        }

        /// <summary>
        /// 取得列表
        /// </summary>
        private void GetList()
        {
            //每页记录数
            int psize = 30;
            if (Request.QueryString["PageSize"] != null)
            {
                psize = int.Parse(Request.QueryString["PageSize"]);
            }

            //当前页
            int nowpage = 1;
            if (Request.QueryString["Page"] != null)
            {
                nowpage = int.Parse(Request.QueryString["Page"].Trim());
            }
            int totalcount = 0;

            //搜索的关键字
            string keyword = Request.QueryString["keyword"];
            // This filter fragment is appended to the list query, and it always starts by
            // excluding records flagged as deleted.
            string Sql = " and IsDelete = 0";

            int statusValue;
            // A Status of -1 means no status filter. Only a value that parses as an integer is
            // appended, e.g. Status=2 gives " and IsDelete = 0 and Status = 2".
            if (Request.QueryString["Status"] != null && Request.QueryString["Status"]!="-1" && int.TryParse(Request.QueryString["Status"], out statusValue))
            {
                Sql += " and Status = "+statusValue;
            }
          

            var dao = new MeltaRo.Utility.AdvNotifyDB();
            // totalcount is filled by reference with the number of all matching records, not just
            // the rows on this page.
            var dt = dao.GetList(Sql, nowpage, psize, ref totalcount).Tables[0];

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"totalCount\":");
            sb.Append("\"" + totalcount + "\",");
            dt.TableName = "AdvNotify";
            string temp = MeltaRoJson.DtToJSON(dt);
            if (temp.Trim() != "")
            {
                // Drops the first and last characters of the serializer output, so its members sit
                // in the same JSON object as totalCount.
                temp = temp.Remove(0, 1);
                temp = temp.Remove(temp.Length - 1, 1);
            }
            sb.Append(temp);
            sb.Append("}");
            Response.Write(sb.ToString());
            Response.End();
        }
    }
}
