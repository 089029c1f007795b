/*
 * Admin page behind the Brand permission check that also serves as a data endpoint. When the query
 * has both type and Action, it handles that Action and ends the response, so only the written text
 * is returned: GetList writes JSON, ChangeStatus toggles an activity's status, and Delete removes
 * each activity's upload folder and then its records. Otherwise it fills the brand dropdown.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// ZhuanMai 的摘要说明。
    /// </summary>
    public class ZhuanMai : AdminBase
    {
        #region 初始化对象

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlBrand;

        #endregion

        #region 页面加载事件
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //验证权限
            CheckPower(CurrentAdmin.Powers.Brand);
            if (!IsPostBack)
            {
                // type is only checked for presence; its value is not read here.
                if(Request.QueryString["type"]!=null&&Request.QueryString["Action"]!=null)
                {
                  int rows;
                  switch(Request.QueryString["Action"])
                  {
                      case "GetList":
                        GetList();
                        break;
                    case "ChangeStatus":
                        ActivityDB adb1 = new ActivityDB();
                        // Status "0" becomes 1 and any other or missing value becomes 0; the
                        // number of affected rows is written back.
                        rows =adb1.UpdateStatus(int.Parse(Request.QueryString["ID"]),Request.QueryString["Status"] == "0" ? 1 : 0);
                        Response.Write(rows);
                        break;
                    case "Delete":
                        Delete();
                        break;
                    default:
                        break;
                  }
                  // Ending the response stops the page markup from being sent; an unknown Action
                  // returns an empty body.
                  Response.End();
                }
                else
                {
                    //绑定品牌
                    BindBrand();
                }
            }
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        #region 删除活动
        private void Delete()
        {
            int flag = 0;

            string ids = Request.QueryString["IDs"];

            // Missing or empty IDs write 0.
            if (!string.IsNullOrEmpty(ids))
            {
                // "12,,15" splits into "12", "" and "15"; empty entries are skipped below.
                string[] aiCode = ids.Split(Convert.ToChar(","));

                // The trailing separator makes the prefix test in GetActivityDir compare whole
                // folder names, so a sibling folder such as "activity2" does not pass as being
                // inside "activity".
                string baseDir = System.IO.Path.GetFullPath(Server.MapPath("../upload/activity/"));
                if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += System.IO.Path.DirectorySeparatorChar;
                }

                for (int i = 0; i < aiCode.Length; i++)
                {
                    if (aiCode[i] != "")
                    {
                        string activityDir = GetActivityDir(baseDir, aiCode[i]);
                        if (activityDir != null && System.IO.Directory.Exists(activityDir))
                        {
                            // Deletes the folder recursively, with all of its files.
                            System.IO.Directory.Delete(activityDir, true);
                        }
                    }
                }

                ActivityDB adb = new ActivityDB();
                // The original ids string, empty entries included, goes to DeleteActivity.
                flag = adb.DeleteActivity(ids);
            }
            
            Response.Write(flag);
        }

        /// <summary>
        /// Returns the full folder path for a code, or null when that path is the base itself or
        /// lies outside it. "abc" gives the base folder plus "abc"; ".." resolves to the parent
        /// folder and gives null; a rooted code makes Path.Combine return the code alone, which
        /// fails the prefix test.
        /// </summary>
        private static string GetActivityDir(string baseDir, string code)
        {
            string dir = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, code))
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            if (dir.Length <= baseDir.Length || !dir.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return dir;
        }
        #endregion

        #region 绑定已有品牌
        /// <summary>
        ///绑定已有品牌到下拉列表
        /// </summary>
        private void BindBrand()
        {
            BrandDB bdb = new BrandDB();
            SqlDataReader dr = bdb.GetBrands();

            ddlBrand.Items.Clear();
            // The placeholder item uses the value "0".
            ddlBrand.Items.Add(new ListItem("选择品牌", "0"));

            while (dr.Read())
            {
                ddlBrand.Items.Add(new ListItem(dr["BrandName"].ToString(), dr["BrandID"].ToString()));
            }
            // The reader is closed only after the loop ends normally.
            dr.Close();
        }
        #endregion

        #region 获取活动列表
        private void GetList()
        {
            // These defaults apply when the query leaves a value out: 30 rows, page 1, status 2.
            int pageSize = 30;
            string type = "0";
            string year = "0";
            string keywords = Request.QueryString["keyword"];
            int page = 1;
            int status = 2;
            int totalCount = 0;
            if (Request.QueryString["bid"] != null && Request.QueryString["bid"] != "")
            {
                // The bid value is stored in year and passed to GetList in that position.
                year = Request.QueryString["bid"].Trim();                //品牌ID
            }
            if (Request.QueryString["PageSize"] != null)
            {
                // PageSize, Page and Status go through int.Parse, which throws on non-numeric
                // text.
                pageSize = int.Parse(Request.QueryString["PageSize"]);   //每页显示数量
            }
            if (Request.QueryString["Page"] != null)
            {
                page = int.Parse(Request.QueryString["Page"].Trim());    //页码
            }
            if (Request.QueryString["Status"] != null)
            {
                status = int.Parse(Request.QueryString["Status"]);       //状态
            }

            ActivityDB adb = new ActivityDB();
            DataTable dt = adb.GetList(keywords, type, year, page, pageSize, status, 2, ref totalCount).Tables[0];

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"totalCount\":");
            // totalCount is written as a quoted string, for example "totalCount":"42", followed by
            // a comma.
            sb.Append("\"" + totalCount + "\",");

            dt.TableName = "Activity";
            string strJson = MeltaRoJson.DtToJSON(dt);
            if (strJson.Trim() != "")
            {
                // Removes the first and last characters of the serialized table so its contents
                // sit inside the object opened above, after totalCount.
                strJson = strJson.Remove(0, 1);
                strJson = strJson.Remove(strJson.Length - 1, 1);
            }

            sb.Append(strJson);
            sb.Append("}");

            Response.Write(sb);
        }
        #endregion
    }
}
