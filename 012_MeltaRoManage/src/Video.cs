/*
 * Handles the AJAX calls behind the video admin page once the Video power check passes. On a GET
 * with type=ajax, the Action query value picks a list, delete or status-change operation. That
 * operation writes plain text or JSON, and the response is then ended so no page markup follows.
 * GetCategory builds the option HTML for a category dropdown.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.IO;

namespace MeltaRo.Manage
{
    public class Video : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //权限检测
            base.CheckPower(this.CurrentAdmin.Powers.Video);

            if (!IsPostBack)
            {
                // Requests without type=ajax fall through and render the page as usual.
                if (Request.QueryString["type"] == "ajax")
                {
                    string action = Request.QueryString["Action"];
                    switch (action)
                    {
                        case "GetList":
                            GetList();
                            break;
                        case "Delete":
                            Delete();
                            break;
                        case "ChangeStatus":
                            ChangeStatus();
                            break;
                        default:
                            break;
                    }

                    // Response.End stops processing after the handler's output, so the client gets
                    // only that text. An unknown Action gets an empty response.
                    Response.End();

                }
            }
        }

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


        public string GetCategory()
        {
            // The first option, value 0, stands for all categories. Each category row is indented
            // by one full-width space per Depth level before the "├" marker.
            string strResult = "<option value='0'>所有分类</option>";
            VideoCatDB vc = new VideoCatDB();
            DataTable dt = vc.GetSortCategories(0, -1, "", false);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string temp = "";
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    temp += "　"; ;
                }
                strResult = strResult + "<option value='" + dt.Rows[i]["VideoCatID"].ToString() + "'>" + temp + "├" + dt.Rows[i]["Name"] + "</option>";
            }
            return strResult;
        }


        private void GetList()
        {
            // Defaults used when a parameter is absent: no keyword, category "0", source type 2,
            // status 2, page 1, 30 rows per page.
            string key = "";
            string cat = "0";
            int src = 2;
            int status = 2;
            int page = 1;
            int pageSize = 30;
            int state = 0;

            // Keyword, CatIDs and SrcType replace their defaults only when present and non-empty.
            // Status, Page and PageSize are parsed whenever present, so an empty value throws.
            if (Request.QueryString["Keyword"] != null)
            {
                if (Request.QueryString["Keyword"] != "")
                {
                    key = Request.QueryString["Keyword"];
                }
            }

            if (Request.QueryString["CatIDs"] != null)
            {
                if (Request.QueryString["CatIDs"] != "")
                {
                    cat = Request.QueryString["CatIDs"];
                }
            }

            if (Request.QueryString["SrcType"] != null)
            {
                if (Request.QueryString["SrcType"] != "")
                {
                    src = int.Parse(Request.QueryString["SrcType"]);
                }
            }

            if (Request.QueryString["Status"] != null)
            {
                status = int.Parse(Request.QueryString["Status"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                page = int.Parse(Request.QueryString["Page"]);
            }
            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }

            VideoDB db = new VideoDB();
            // state is passed by reference and comes back holding the total number of matching
            // records, which is sent as totalCount.
            DataTable dt = db.GetList(key, cat, src, status, "", page, pageSize, ref state);
            dt.TableName = "Video";

            StringBuilder strJson = new StringBuilder();
            strJson.Append("{");
            //records
            strJson.Append("\"totalCount\":");
            strJson.Append("\"" + state + "\",");
            string itemsTemp = MeltaRoJson.DtToJSON(dt);
            // The first and last characters of the table JSON are removed, so its members merge
            // into the outer object that already holds totalCount.
            if (itemsTemp.Trim() != "")
            {
                itemsTemp = itemsTemp.Remove(0, 1);
                itemsTemp = itemsTemp.Remove(itemsTemp.Length - 1, 1);
            }
            //items
            strJson.Append(itemsTemp);

            strJson.Append("}");
            Response.Write(strJson.ToString());
        }

        private void Delete()
        {
            VideoDB db = new VideoDB();
            VideoDetails vd = new VideoDetails();
            int result = 0;
            string[] arr = Request.QueryString["ids"].Split(',');

            // Uploaded files are deleted first, one per id. Videos whose SrcType is true have no
            // local file and are skipped.
            for (int i = 0; i < arr.Length; i++)
            {
                vd = db.GetVideoDetails(int.Parse(arr[i]));
                if (!vd.SrcType)
                {
                    string path = Server.MapPath("../upload/video/file/" + vd.FileName);
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
            // All records are then deleted in one call using the original comma-separated ids
            // string, and the result is written back as plain text.
            result = db.DeleteVideo(Request.QueryString["ids"]);
            Response.Write(result);
        }

        private void ChangeStatus()
        {
            VideoDB db = new VideoDB();
            // The ids string is passed on unchanged, and a missing or non-numeric status throws
            // before the database call.
            int result = db.ChangeStatus(Request.QueryString["ids"], int.Parse(Request.QueryString["status"]));
            Response.Write(result);
        }

    }
}
