/*
 * Serves keyword-link data as AJAX responses rather than as a rendered page. When the query has
 * type=ajax and an Action, GetList writes a paged JSON list and Delete writes the count returned
 * for the given ids. The response is then ended so no page markup follows. All other requests
 * render the page normally.
 */
using System;
using System.Data;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	public class KeyLink : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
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
                        default:
                            break;
                    } 
                    // Ends the response even for an unknown action, which therefore returns an
                    // empty body.
                    Response.End();
                }
            }
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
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

        //获取关键词链接列表
        private void GetList()
        {
            string keyword = "";
            // These defaults apply when Page or PageSize are absent: page 1 with 20 rows.
            int pageNumber = 1;
            int pageSize = 20;
            int totalCount = 0;

            if (Request.QueryString["keyword"] != null)
                keyword = Request.QueryString["keyword"];
            if (Request.QueryString["Page"] != null)
                pageNumber = int.Parse(Request.QueryString["Page"]);
            if (Request.QueryString["PageSize"] != null)
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            
            KeyLinkDB bll = new KeyLinkDB();
            // totalCount is filled by reference with the total number of matching rows, separately
            // from the page of rows returned.
            DataTable dt = bll.GetList(keyword, pageNumber, pageSize, ref totalCount);
            dt.TableName = "KeyLink";

            StringBuilder builder = new StringBuilder();

            builder.Append("{");
            builder.Append("\"totalCount\":");
            // totalCount is written as a quoted JSON string.
            builder.Append("\"" + totalCount + "\",");

            // Strips the first and last characters of the table JSON so its inner members join the
            // object opened above, after the totalCount member.
            string dateString = MeltaRoJson.DtToJSON(dt);
            if (dateString.Trim() != "")
            {
                dateString = dateString.Remove(0, 1);
                dateString = dateString.Remove(dateString.Length - 1, 1);
            }

            builder.Append(dateString);
            builder.Append("}");

            Response.Write(builder.ToString());

        }

        //删除关键词链接
        private void Delete()
        {
            int result = 0;
            string ids = Request.QueryString["ids"];

            // An empty ids value skips the delete and writes 0.
            if (ids != "")
            {
                KeyLinkDB bll = new KeyLinkDB();
                result = bll.DeleteKeyLink(ids);
            }

            Response.Write(result);
        }


    }
}
