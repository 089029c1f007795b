/*
 * Serves the admin activity list: after a permission check, a request carrying both "type" and
 * "Action" in the query string is handled as a command, and anything else renders the page with
 * its category filter. GetList, ChangeStatus and Delete each write a bare result to the response
 * (JSON, a row count or an update count), and Response.End then stops the normal page output.
 * GetList wraps the ActivityDB page of rows in one JSON object that starts with a totalCount
 * member. Delete removes each activity's upload folder before the database rows are deleted.
 */
using System;
using System.Data;

using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Common;
using System.IO;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
namespace MeltaRo.Manage
{
    public class Activities : AdminBase
    {

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The activity permission is checked first, on every request, so no command or render
            // runs before it.
            CheckPower(CurrentAdmin.Powers.Activity);
            if (!IsPostBack)
            {
                // Only the presence of "type" is tested; its value is never read.
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
                {
                    int updated;
                    switch (Request.QueryString["Action"])
                    {
                        case "GetList":
                            GetList();
                            break;
                        case "ChangeStatus":
                            ActivityDB activityDB = new ActivityDB();
                            // The toggle flips on the incoming value: Status "0" is stored as 1,
                            // and any other value (including a missing one) is stored as 0. For
                            // example, Status=1 becomes 0, and the count returned by UpdateStatus
                            // is written back.
                            updated = activityDB.UpdateStatus(int.Parse(Request.QueryString["ID"]), Request.QueryString["Status"] == "0" ? 1 : 0);
                            Response.Write(updated);
                            break;
                        case "Delete":
                            Delete();
                            break;
                    }

                    // An unknown Action writes nothing but still ends the response, so the caller
                    // gets an empty body.
                    Response.End();
                }
                else
                {
                    // A plain first load only fills the category dropdown; the list itself is
                    // fetched later through Action=GetList.
                    BindTopCategory();
                }

            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }
        private void InitializeComponent()
        {    

        }
        #endregion

        /// <summary>
        /// IDs is a comma-separated list. "3,7," removes upload/activity/3 and upload/activity/7
        /// and skips the empty trailing entry. The whole original string then goes to
        /// DeleteActivity, and its count is written, or 0 when IDs is null or empty.
        /// </summary>
        private void Delete()
        {
            int deleted = 0;
            string ids = Request.QueryString["IDs"];
            if (!string.IsNullOrEmpty(ids))
            {
                String[] arrEach = ids.Split(new char[]{','});
                for (int i = 0; i < arrEach.Length; i++)
                {
                    if (arrEach[i] != "")
                    {
                        if (Directory.Exists(Server.MapPath("../upload/activity/" + arrEach[i])))
                        {
                            // The true argument deletes the folder together with every file and
                            // subfolder in it.
                            Directory.Delete(Server.MapPath("../upload/activity/" + arrEach[i]), true);
                        }
                    }
                }
                ActivityDB activityDB = new ActivityDB();
                deleted = activityDB.DeleteActivity(ids);
            }
            Response.Write(deleted);
        }
        private void BindTopCategory()
        {
            CategoryDB bll = new CategoryDB();
            DataTable categorylist = bll.GetSortCategories(0, true, false, false, false, false, true);
            ddlCategory.Items.Clear();
            // The "0" placeholder comes first, so a value of 0 means no category, which matches
            // the cat_id default in GetList.
            ddlCategory.Items.Add(new ListItem("选择类别", "0"));
            for (int i = 0; i < categorylist.Rows.Count; i++)
            {
                ddlCategory.Items.Add(new ListItem(categorylist.Rows[i]["Name"].ToString(), categorylist.Rows[i]["CategoryID"].ToString()));
            }

        }
        /// <summary>
        /// The defaults apply when a parameter is absent: page size 30, page 1, status 2 and
        /// category "0". vendor_id is always "0", and keyword stays null when it is not sent.
        /// </summary>
        private void GetList()
        {
            int page_size = 30;
            string cat_id = "0";
            string vendor_id = "0";
            string keyword = Request.QueryString["keyword"];

            int page_index = 1;
            int status = 2;

            int record_count = 0;


            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "")
            {
                cat_id = Request.QueryString["CatID"].Trim();
            }
            if (Request.QueryString["PageSize"] != null)
            {
                page_size = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                page_index = int.Parse(Request.QueryString["Page"].Trim());
            }
            if (Request.QueryString["Status"] != null)
            {
                status = int.Parse(Request.QueryString["Status"]);
            }

            ActivityDB adb = new ActivityDB();

            // GetList fills record_count by ref with the total number of matches, not just this
            // page's count; only the first table of the DataSet is used.
            DataTable activitylist = adb.GetList(keyword, cat_id, vendor_id, page_index, page_size, status, 1, ref record_count).Tables[0];

           
            StringBuilder CountJson = new StringBuilder();
            CountJson.Append("{");
            CountJson.Append("\"totalCount\":");
            // The count is written as a quoted string, for example "totalCount":"42", and the
            // trailing comma expects more members to follow.
            CountJson.Append("\"" + record_count + "\",");
            // The table name is set before serializing, so the serializer receives a DataTable
            // named "Activity".
            activitylist.TableName = "Activity";
            string GradeListJson = MeltaRoJson.DtToJSON(activitylist);
            if (GradeListJson.Trim() != "")
            {
                // The first and last characters of the serializer output are cut off so its inner
                // members can follow totalCount inside the single pair of braces opened above.
                GradeListJson = GradeListJson.Remove(0, 1);
                GradeListJson = GradeListJson.Remove(GradeListJson.Length - 1, 1);
            }
            CountJson.Append(GradeListJson);
            CountJson.Append("}");
            Response.Write(CountJson);
        }
    }
}
