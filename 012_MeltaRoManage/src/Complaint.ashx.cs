/*
 * Answers complaint-management requests for admins with the Complaint power, but only when both
 * type and Action query values are present. GetList returns one page of complaints as a JSON
 * object with a totalCount member. Delete removes a complaint by CID and writes the result.
 * Response.End stops the page after either action, and an unknown Action yields an empty response.
 */
using System;
using System.Data;
using System.Text;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Common;
namespace MeltaRo.Manage
{
	/// <summary>
	/// 投诉管理页面类
	/// </summary>
	public class Complaint : AdminBase
	{
		protected HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Complaint);

            // type must be present, but its value is not checked here.
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetList":
                        GetList();

                        break;
                    case "Delete":
                        Delete();

                        break;
                }
                Response.End();
            }
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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

        /// <summary>
        /// 投诉查询
        /// </summary>
        private void GetList()
        {
            // Defaults are 30 rows, page 1 and status 1. Each query value overrides its default,
            // and int.Parse throws on non-numeric input.
            int pageSize = 30;
            int currency_Page = 1;
            int status = 1;
            int totalCount = 0;

            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }

            if (Request.QueryString["Page"] != null)
            {
                currency_Page = int.Parse(Request.QueryString["Page"]);
            }

            if (Request.QueryString["Status"] != null)
            {
                status = int.Parse(Request.QueryString["Status"]);
            }

            ComplaintDB EXP = new ComplaintDB();
            DataTable dt = EXP.GetList(currency_Page, pageSize, status,ref totalCount).Tables[0];
            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("{");
            sbJson.Append("\"totalCount\":");
            // totalCount, filled through ref by ComplaintDB.GetList, is written as a JSON string
            // rather than a number.
            sbJson.Append("\"" + totalCount + "\",");

            dt.TableName = "Complaint";
            string jsonRecords = MeltaRoJson.DtToJSON(dt);
            if (jsonRecords.Trim() != "")
            {
                // Removes the first and last character of the DtToJSON text so its contents follow
                // the totalCount member inside this object's braces.
                jsonRecords = jsonRecords.Remove(0, 1);
                jsonRecords = jsonRecords.Remove(jsonRecords.Length - 1, 1);
            }
            sbJson.Append(jsonRecords);
            sbJson.Append("}");

            Response.Write(sbJson.ToString());
        }

        private void Delete()
        {
            ComplaintDB EXP = new ComplaintDB();
            // The integer returned by DeleteComplaint is written as the whole response body; a
            // missing or non-numeric CID makes int.Parse throw.
            int ret = EXP.DeleteComplaint(int.Parse(Request.QueryString["CID"]),true);
            Response.Write(ret);

        }
	}
}
