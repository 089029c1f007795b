/*
 * Serves the event log to script calls. When both type and Action are in the query, GetList writes
 * a page of entries as JSON or Delete removes entries, and the response then ends. GetList turns
 * the query filters into a SQL condition string for EventLogDB and wraps the result with its total
 * count.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	public partial class EventLog : AdminBase
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
			/* 检查是否有权限 */
			CheckPower(CurrentAdmin.Powers.EventLog);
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

		protected override void OnInit(EventArgs e)
		{
			// 
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			// 
			base.OnInit(e);
			InitializeComponent();
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

		}

		private void GetList()
		{
			int pageSize = 30;
			int currentpage = 1;
			int recordCount = 0;
			string strWhere = "";
			if (Request.QueryString["PageSize"] != null)
			{
				// int.Parse throws on a non-numeric PageSize or Page.
				pageSize = int.Parse(Request.QueryString["PageSize"]);
			}
			if (Request.QueryString["Page"] != null)
			{
				currentpage = int.Parse(Request.QueryString["Page"].Trim());
			}
			if (Request.QueryString["CatID"] != null)
			{
				// Each filter begins with " and " and doubles single quotes. CatID matches as a
				// prefix of SubCatID.
				strWhere += " and SubCatID like '" + Request.QueryString["CatID"].Replace("'", "''") + "%'";
			}
			if (Request.QueryString["MemberName"] != null && Request.QueryString["MemberName"] != "")
			{
				strWhere += " and MemberName = '" + Request.QueryString["MemberName"].Replace("'", "''") + "'";
			}

			if (Request.QueryString["StartTime"] != null && Request.QueryString["StartTime"] != "")
			{
				// DateDiff(day, AddTime, start) < 1 keeps entries on or after the start day. With
				// start on day 10, an entry on day 10 gives 0 and stays, while one on day 9 gives
				// 1 and is dropped.
				strWhere += " and DateDiff(day,AddTime,'" + Request.QueryString["StartTime"].Replace("'", "''") + "') < 1";
			}

			if (Request.QueryString["EndTime"] != null && Request.QueryString["EndTime"] != "")
			{
				// The mirror check keeps entries on or before the end day. With end on day 10, an
				// entry on day 11 gives -1 and is dropped.
				strWhere += " and DateDiff(day,AddTime,'" + Request.QueryString["EndTime"].Replace("'", "''") + "') > -1";
			}
			DataTable dtEventLog = new EventLogDB().GetList(currentpage, pageSize, strWhere, ref recordCount).Tables[0];
			StringBuilder json = new StringBuilder();
			json.Append("{");
			json.Append("\"totalCount\":" + "\"" + recordCount + "\",");
			dtEventLog.TableName = "EventLog";
			string jsonString = MeltaRoJson.DtToJSON(dtEventLog);
			if (jsonString.Trim() != "")
			{
				jsonString = jsonString.Remove(0, 1); //删除开始的 “[”
				jsonString = jsonString.Remove(jsonString.Length - 1, 1);//删除最后的 “]”
			}
			json.Append(jsonString);
			json.Append("}");
			Response.Write(json);
			Response.End();
		}

		/// <summary>
		/// 删除
		/// </summary>
		private void Delete()
		{
			string ids = Request.QueryString["IDs"];
			int result = 0;

			// Writes 0 unless IDs is non-empty and every non-empty comma-separated part is an
			// integer.
			if (ids != null && ids != "" && IsIdList(ids))
			{
				EventLogDB elDB = new EventLogDB();
				result = elDB.DeleteEventLog(ids);
			}
			else
			{
				result = 0;
			}

			Response.Write(result);
		}

		private static bool IsIdList(string ids)
		{
			foreach (string id in ids.Split(','))
			{
				int value;
				if (id.Trim() != "" && !int.TryParse(id.Trim(), out value))
					return false;
			}
			return true;
		}
	}
}
