/*
 * Serves the admin member-management page, where every request first passes the member-management
 * permission check and then copies four finer permissions into flags that later handlers test. A
 * GET with type=ajax and an Action is sent to one handler (list, score change, soft delete, status
 * change or sub-area options), which writes a bare result and ends the response. Any other first
 * load builds the member-group options. GetKeys turns the posted search form into a SQL condition,
 * and both the AJAX list and the full export use it. Export buttons go through CreateXls. A
 * missing permission yields "-1" for AJAX calls or a message for buttons.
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
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	public class Member : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		private MemberDB memberDB = new MemberDB();
		protected bool CanDeleteScore = false;
		protected bool CanExportMember = false;
		protected bool CanDeleteMember = false;
		protected bool CanModifyMember = false;
		protected System.Web.UI.WebControls.Button bt_ExportPart;
		protected System.Web.UI.WebControls.Button bt_Export;

		/// <summary>
		/// 页面载入
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs before any branch, so every AJAX action and button click goes through the same
			// check.
			CheckPower(CurrentAdmin.Powers.MemberManage);
			CanDeleteScore = CurrentAdmin.Powers.MemberScore;
			CanExportMember = CurrentAdmin.Powers.ExportMember;
			CanDeleteMember = CurrentAdmin.Powers.MemberDelete;
			CanModifyMember = CurrentAdmin.Powers.MemberModify;
			// Runs on postbacks too, so the export buttons stay hidden on every render for admins
			// without export rights.
			if(!CanExportMember)
			{
				bt_ExportPart.Visible = false;
				bt_Export.Visible = false;
			}
			if (!IsPostBack)
			{
				//Ajax异步调用
				if(Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
				{
					switch(Request.QueryString["Action"])
					{
						case "GetList":
							GetList();
							break;
						case "ClearMemberScore":
							// When MemberIDs is absent, "-1" is passed on as the ID list.
							ClearMemberScore(Utils.ReqStrParams("MemberIDs","-1"));
							break;
						case "ClearAllScore":
							ClearAllScore();
							break;
						case "Delete":
							Delete();
							break;
						case "ChangeStatus":
							ChangeStatus();
							break;
						case "GetSubArea":
							Response.Write(GetSubArea(int.Parse(Request.QueryString["ParentID"])));
							break;
						default:
							break;
					}
					// Ends the request after any Action, including unknown ones, so the caller
					// receives only the handler's text and never the page markup.
					Response.End();
				}
				else
				{
					BindMemberGroup();
				}
			}
		}
		//Page_Load

		/// <summary>
		/// 清除会员积分
		/// </summary>
		private void ClearMemberScore(string memberIDs)
		{
			// Starts at 1 and is passed by ref, so the value written is whatever UpdateMemberScore
			// leaves in it.
			int result = 1;
			string message = "";
			if(CanDeleteScore)
			{
				string changScores = Utils.ReqStrParams("changScores","");
				// A missing or non-numeric flag becomes -1 as the score type.
				int scoreType = Utils.ReqIntParams("flag",-1);
				MemberDB.UpdateMemberScore(memberIDs,changScores,CurrentAdmin.AdminID,CurrentAdmin.RealName,scoreType,Utils.GetIP(),ref result,ref message);
				Response.Write(result);
			}
			else
			{
				Response.Write("-1");
			}
		}

		/// <summary>
		/// 清除所有会员积分
		/// </summary>
		private void ClearAllScore()
		{
			int result = 1;
			string message = "";
			if(CanDeleteScore)
			{
				// Differs from ClearMemberScore only in where the IDs come from: the lowercase
				// memberIDs key, defaulting to an empty string rather than "-1".
				string memberIDs = Utils.ReqStrParams("memberIDs","");
				string changScores = Utils.ReqStrParams("changScores","");
				int scoreType = Utils.ReqIntParams("flag",-1);
				MemberDB.UpdateMemberScore(memberIDs,changScores,CurrentAdmin.AdminID,CurrentAdmin.RealName,scoreType,Utils.GetIP(),ref result,ref message);
				Response.Write(result);
			}
			else
			{
				Response.Write("-1");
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

		/// <summary>
		/// 更改状态
		/// </summary>
		private void ChangeStatus()
		{
			if(CanModifyMember)
			{
				// A missing or non-numeric Status makes int.Parse throw before the update. The
				// update's return value is written back as the AJAX result.
				Response.Write(memberDB.UpdateMemberStatus(Request.QueryString["MemberID"],int.Parse(Request.QueryString["Status"])));
			}
			else
			{
				Response.Write("-1");
			}
		}

		/// <summary>
		/// 动态绑定会员组
		/// </summary>
		public string BindMemberGroup()
		{
			// The leading option has an empty value, so picking it sends an empty selGroup, which
			// GetKeys skips.
			string strOption = "<option value=''>全部会员组</option>";
			MemberGroupDB memberGroupDB = new MemberGroupDB();
			IDataReader dr = memberGroupDB.GetMemberGroups();

			while(dr.Read())
			{
				strOption = strOption + "<option value='" + dr["MemberGroupID"].ToString() + "'>"
					+ dr["GroupName"].ToString() + "</option>";
			}
			// The reader is closed only after the loop has read every row.
			dr.Close();
			return strOption;

		}

		/// <summary>
        /// 获得子地区列表
        /// </summary>
        public string GetSubArea(int parentID)
        {
            // Only this placeholder option carries the child, ztd and hdfk attributes. The area
            // rows added below have just a value and text.
            string strOption = "<option value='0' child='false' ztd='0' hdfk='0'>选择地区</option>";
            ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
	        SqlDataReader dr = shippingAreaDB.GetSubAreas(parentID);

            while(dr.Read())
			{
                strOption = strOption + "<option value='"+ dr["ShippingAreaID"] +"'>"+ dr["Name"] +"</option>";
			}
			dr.Close();
            return strOption;
		}

		/// <summary>
		/// Accepts a comma-separated list whose items are each an integer, which may be negative,
		/// or a single-quoted run of word characters, spaces and hyphens. Leading commas are
		/// allowed. ",3, 5" and "'a','b'" match, while "1,x" does not.
		/// </summary>
		private static bool IsSafeList(string value)
		{
			return Regex.IsMatch(value, @"^,*\s*(-?[0-9]+|'[\w\s-]*')(\s*,\s*(-?[0-9]+|'[\w\s-]*'))*\s*\z");
		}

		/// <summary>
		/// Accepts an optionally negative integer or decimal with digits on both sides of the
		/// point, padded by whitespace. "12.5" matches, while ".5" and "1e3" do not.
		/// </summary>
		private static bool IsNumber(string value)
		{
			return Regex.IsMatch(value, @"^\s*-?\d+(\.\d+)?\s*$");
		}

		/// <summary>
		/// Accepts only letters, digits, underscores and dots, e.g. "UserName" or "m.Email". The
		/// value is used as a column name in GetKeys.
		/// </summary>
		private static bool IsSafeName(string value)
		{
			return Regex.IsMatch(value, @"^[\w\.]+$");
		}

		private string GetKeys()
		{
			// Starts from an always-true condition so every filter below can be appended with "
			// and " regardless of which ones apply.
			string keys = " 1=1 ";
			//高级搜索

			if(Request.Form["selGroup"] != null && Request.Form["selGroup"] != "" && IsSafeList(Request.Form["selGroup"]))
			{
				// Leading commas are removed here because IsSafeList lets them through. ",3,5"
				// becomes "GroupID in (3,5)".
				keys += " and GroupID in (" + Request.Form["selGroup"].TrimStart(',') + ")";
			}
			if(Request.Form["selFrom"] != null && Request.Form["selFrom"] != "" && IsSafeList(Request.Form["selFrom"]))
			{
				keys += " and [From] in (" + Request.Form["selFrom"] + ")";
			}
			if(Request.Form["selSex"] != null && Request.Form["selSex"] != "" && IsSafeList(Request.Form["selSex"]))
			{
				keys += " and Sex in (" + Request.Form["selSex"] + ")";
			}
			string AreaText = "";
			// Joins the chosen area levels with commas and skips any level left at "0". Top 5, sub
			// 12 and third 0 give "5,12".
			if (Request.Form["ddlTopAreas"] != null && Request.Form["ddlTopAreas"] != "0")
			{
				AreaText += Request.Form["ddlTopAreas"];
			}
			if (Request.Form["ddlSubAreas"] != null && Request.Form["ddlSubAreas"] != "0")
			{
				AreaText += "," +  Request.Form["ddlSubAreas"];
			}
			if (Request.Form["ddlThirdAreas"] != null && Request.Form["ddlThirdAreas"] != "0")
			{
				AreaText += "," + Request.Form["ddlThirdAreas"];
			}
			if(AreaText != "")
			{
				// Both the chosen path and the stored AddressIDs go through the same f_addsign
				// function. The condition requires the chosen path to occur at position 1, i.e. as
				// a prefix of the member's stored area path.
				keys += " and charindex(" + Utils.dbo + "f_addsign('" + AreaText.Replace("'","''") + "')," + Utils.dbo + "f_addsign(AddressIDs)) = 1";
			}
			if(Request.Form["txtStartScore"] != null && Request.Form["txtStartScore"] != "" && IsNumber(Request.Form["txtStartScore"]))
			{
				// Only numbers that pass IsNumber are concatenated. A blank or non-numeric bound
				// leaves that side of the range open.
				keys += " and Score >= " +Request.Form["txtStartScore"];
			}
			if(Request.Form["txtEndScore"] != null && Request.Form["txtEndScore"] != "" && IsNumber(Request.Form["txtEndScore"]))
			{
				keys += " and Score <= " + Request.Form["txtEndScore"];
			}
			if(Request.Form["txtStartMoney"] != null && Request.Form["txtStartMoney"] != "" && IsNumber(Request.Form["txtStartMoney"]))
			{
				keys += " and AdvancePayment >= " + Request.Form["txtStartMoney"];
			}
			if(Request.Form["txtEndMoney"] != null && Request.Form["txtEndMoney"] != "" && IsNumber(Request.Form["txtEndMoney"]))
			{
				keys += " and AdvancePayment <= " + Request.Form["txtEndMoney"];
			}
			if(Request.Form["txtStartTime"] != null && Request.Form["txtStartTime"] != "")
			{
				// DateDiff(day, AddDate, start) is start minus AddDate in days. Being below 1
				// keeps members added on or after the start day, and a member added on the start
				// day gives 0.
				keys += " and DateDiff(day, AddDate, '" + Request.Form["txtStartTime"].Replace("'","''") + "') < 1";
			}
			if(Request.Form["txtEndTime"] != null && Request.Form["txtEndTime"] != "")
			{
				// end minus AddDate being above -1 keeps members added on or before the end day,
				// whatever the time of day.
				keys += " and DateDiff(day, AddDate, '" + Request.Form["txtEndTime"].Replace("'","''") + "') > -1";
			}
			if(Request.Form["ddlKeyType"] != null && Request.Form["txtKeyword"] != null && IsSafeName(Request.Form["ddlKeyType"]))
			{
				// ddlKeyType is used as a column name only after IsSafeName passes. The keyword is
				// wrapped in % for a contains match, so an empty keyword becomes like '%%'.
				keys += " and " + Request.Form["ddlKeyType"] + " like '%" + Request.Form["txtKeyword"].Replace("'","''") + "%'";
			}
			return keys;
		}

		/// <summary>
		/// 获取列表数据
		/// </summary>
		private void GetList()
		{
			// Defaults of page 1 and 30 rows apply when the query string omits Page or PageSize.
			// Non-numeric values make int.Parse throw.
			int pageIndex = 1;
            int theCount = 0;
            int pageSize = 30;


			if (Request.QueryString["Page"] != null)
			{
				pageIndex = int.Parse(Request.QueryString["Page"]);
			}
			if(Request.QueryString["PageSize"] != null)
			{
				pageSize = int.Parse(Request.QueryString["PageSize"]);
			}
            // GetList fills theCount through ref with the total number of matches, while DT holds
            // only the requested page.
            DataTable DT = memberDB.GetList(GetKeys(),pageIndex,pageSize,ref theCount);
			StringBuilder sbJson = new StringBuilder();
			sbJson.Append("{");
			sbJson.Append("\"totalCount\":");
			// totalCount is written as a quoted string, e.g. "totalCount":"57".
			sbJson.Append("\""+theCount+"\",");
			DT.TableName = "Member";
			string json = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(DT);
			if(json.Trim() != "")
			{
				// Drops the first and last characters of the converted text so its content can sit
				// inside the outer object after totalCount instead of nesting a second object.
				json = json.Remove(0,1);
				json = json.Remove(json.Length-1,1);
			}
			sbJson.Append(json);
			sbJson.Append("}");
			Response.Write(sbJson.ToString());
		}

		/// <summary>
		/// 删除
		/// </summary>
		private void Delete()
		{
			if(CanDeleteMember)
			{
				int retVal = 0;
				string ids = Request.QueryString["ids"];
				if(ids != "")
				{
					// Deletion passes status -1 to UpdateMemberStatus rather than removing rows.
					// An empty ids value skips the call and writes 0.
					retVal = memberDB.UpdateMemberStatus(ids,-1);
				}
				Response.Write(retVal);
			}
			else
			{
				Response.Write("-1");
			}
		}

		protected void bt_ExportPart_Click(object sender, System.EventArgs e)
		{
			if(CanExportMember)
			{
				// Checkboxes sharing the chkItem name post their checked values joined by commas,
				// so this is the ID list of the ticked rows.
				string memberIds = Request.Form["chkItem"];
				DataTable dt = memberDB.GetExcelMemberPart(memberIds);
				// Stamped to the second, e.g. "Members-" followed by year, month, day, hour,
				// minute and second digits.
				string migrateName = @"Members-" + DateTime.Now.ToString("yyyyMMddHHmmss");
				CreateXls(dt,migrateName);
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出会员资料的权限，请联系超级管理员！");
			}
		}

		protected void bt_Export_Click(object sender, System.EventArgs e)
		{
			if(CanExportMember)
			{
				// Reuses GetKeys, so the full export applies the same search filters the admin has
				// posted with the form.
				DataTable dt = memberDB.GetExcelMember(GetKeys());
				string migrateName = @"Members-" + DateTime.Now.ToString("yyyyMMddHHmmss");
				CreateXls(dt,migrateName);
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出会员资料的权限，请联系超级管理员！");
			}
		}

		/// <summary>
		/// 创建csv文件
		/// </summary>
		public void CreateCsv(DataTable dt,string FileName)
		{
			// Uses the page's own response. The GB2312 encoding applies to both the header row and
			// the data rows.
			System.Web.HttpResponse Response = this.Page.Response;
			Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
			Response.ContentType="text/csv";
			Response.AddHeader("Content-Disposition", "attachment; filename="+System.Web.HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8)+".csv");
			this.EnableViewState = false;
			string text="" ,datas="";

			int i=0;
			DataRow[] drs = dt.Select();  //数据集
			              
			// The header names seven columns and rows are written positionally, so the table is
			// expected to hold the same seven columns in this order.
			text= "\"帐号\",\"Email\",\"QQ\",\"电话\",\"MSN\",\"积分\",\"注册时间\"";
			text = text + "\n";
			Response.Write(text); //写标题 
			foreach(DataRow dr in drs)
			{
				for(i = 0; i < dt.Columns.Count; i++)
				{
					// Values are joined with bare commas and no quoting. The trailing comma is
					// trimmed on the next line.
					datas =datas + dr[i].ToString() + ",";
				} 
				if(datas != "") datas = datas.Remove(datas.Length-1, 1);
				datas = datas + "\n";
				Response.Write(datas);  //写内容
				datas = "";
			} 
			Response.End();
		}

		public void CreateXls(DataTable dtData, string FileName)
		{
			// Labels the table with seven captions in fixed order, the same fields as the CSV
			// header, and sends the workbook to the client under FileName.
			MeltaRo.Utility.ExcelBook excelBook = new MeltaRo.Utility.ExcelBook(dtData,FileName);
			ExcelColumnCollection columns = new MeltaRo.Utility.ExcelColumnCollection();
			columns.Add(new ExcelColumn("会员帐号"));
			columns.Add(new ExcelColumn("Email"));
			columns.Add(new ExcelColumn("QQ"));
			columns.Add(new ExcelColumn("电话"));
			columns.Add(new ExcelColumn("MSN"));
			columns.Add(new ExcelColumn("积分"));
			columns.Add(new ExcelColumn("注册时间"));
			excelBook.AddColumnNamesCollection(columns);
			excelBook.IsAutoFitWidth = true;
			excelBook.WriteExcelToClient(FileName);
		}
	}
}
