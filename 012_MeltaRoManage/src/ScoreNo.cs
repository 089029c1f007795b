/*
 * Serves the admin score-card page: it checks the score-card permission and then stores delete and
 * export rights in flags that gate actions and hide both export buttons. A GET with type=ajax runs
 * GetList, which returns a page of cards as JSON, or ChangeStatus, and then ends the response. The
 * export buttons fetch either the ticked cards or all cards matching the activation filter. Both
 * pass the result to CreateExcel, which streams tab-separated text under an .xls file name.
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
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.Manage
{
	public class ScoreNo : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnExport;
		protected System.Web.UI.WebControls.Button btnExportAll;
		private ScoreDB ScoreDB = new ScoreDB();

		protected bool CanDeleteScoreCard = false;
		protected bool CanExportScoreCard = false;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.ScoreCard);
			CanDeleteScoreCard = CurrentAdmin.Powers.ScoreCardDelete;
			CanExportScoreCard = CurrentAdmin.Powers.ExportScoreCard;
			if(!CanExportScoreCard)
			{
				btnExport.Visible = false;
				btnExportAll.Visible = false;
			}
			if (!IsPostBack)
			{
				#region Ajax调用
				if(Request.QueryString["type"] == "ajax")
				{
					switch(Request.QueryString["Action"])
					{
						case "GetList":
							GetList();
							break;
						case "ChangeStatus":
							ChangeStatus();
							break;
						default:
							break;
					}
					// Ends every AJAX request, even for an unknown Action, so no page markup
					// follows the handler's output.
					Response.End();
				}
				#endregion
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
		/// 获取列表数据
		/// </summary>
		private void GetList()
		{
			int pageIndex = 1;
			int pageSize = 20;
			int theCount = 0;
			int activefilter = -1;
			int sortfiter = 1;
			// Sort=2 gives ascending ScoreID order. Any other Sort value, or none, keeps
			// descending order.
			string sortorder = "ScoreID desc";


			if(Request.QueryString["Sort"] == "1")
			{
				sortorder = "ScoreID desc";
			}
			else if(Request.QueryString["Sort"] == "2")
			{
				sortorder = "ScoreID asc";
			}
			if(Request.QueryString["Active"] != null)
			{
				// Active defaults to -1 and Status to 1 when absent, and both are passed to
				// ScoreDB.GetList as filters.
				activefilter = int.Parse(Request.QueryString["Active"]);
			}
			if(Request.QueryString["Status"] != null)
			{
				sortfiter = int.Parse(Request.QueryString["Status"]);
			}

			if(Request.QueryString["Page"] != null)
			{
				pageIndex = int.Parse(Request.QueryString["Page"]);
			}

			if(Request.QueryString["PageSize"] != null)
			{
				pageSize = int.Parse(Request.QueryString["PageSize"]);
			}
			DataTable DT = ScoreDB.GetList( activefilter,sortfiter,sortorder,pageIndex,pageSize,ref theCount);
			DT.TableName = "Score";
			StringBuilder sbJson = new StringBuilder();
			sbJson.Append("{");
			sbJson.Append("\"totalCount\":");
			// The total is quoted as a string, and the converted table loses its outer first and
			// last characters so it can merge into the same object.
			sbJson.Append("\""+theCount+"\",");
			string json = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(DT);
			if(json.Trim() != "")
			{
				json = json.Remove(0,1);
				json = json.Remove(json.Length-1,1);
			}
			sbJson.Append(json);
			sbJson.Append("}");
			Response.Write(sbJson.ToString());
		}

		/// <summary>
		/// 更改状态
		/// </summary>
		private void ChangeStatus()
		{
			if(CanDeleteScoreCard)
			{
				int retVal = 0;
				string ids = Request.QueryString["ids"];
				if(ids != "")
				{
					// The new status comes from the query string and is applied to every card in
					// ids. An empty ids value writes 0 without calling ChangeStatus.
					retVal = ScoreDB.ChangeStatus(ids,int.Parse(Request.QueryString["Status"]));
				}
				Response.Write(retVal);
			}
			else
			{
				Response.Write("-1");
			}
		}

		protected void btnExport_Click(object sender, System.EventArgs e)
		{
			if(CanExportScoreCard)
			{
				DataSet ds = ScoreDB.GetExportScores(Request.Form["ids"]);
				// The file name records the row count, so exporting 25 cards produces a name
				// ending in "(25).xls".
				CreateExcel(ds,DateTime.Now.ToString("yyyyMMddhhmmss") + "("  + ds.Tables[0].Rows.Count.ToString() + ").xls");
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出积分卡的权限，请联系超级管理员！");
			}
		}

		protected void btnExportAll_Click(object sender, System.EventArgs e)
		{
			if(CanExportScoreCard)
			{
				int activefilter = -1;
				int sortfiter = 1;
				string sortorder = "ScoreID asc";
				if(Request.Form["ddlActive"] != null)
				{
					// The full export uses the posted activation filter, status 1 and ascending
					// ScoreID order.
					activefilter = int.Parse(Request.Form["ddlActive"] );
				}
				DataSet ds = ScoreDB.GetExportScores(activefilter,sortfiter,sortorder);
				CreateExcel(ds,DateTime.Now.ToString("yyyyMMddhhmmss") + "("  + ds.Tables[0].Rows.Count.ToString() + ").xls");
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出积分卡的权限，请联系超级管理员！");
			}
		}

		/// <summary>
		/// 导出为excel
		/// </summary>
		public void CreateExcel(DataSet ds,string FileName)
		{
			System.Web.HttpResponse Response = this.Page.Response;
			Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
			Response.AppendHeader("Content-Disposition","attachment;filename="+FileName);
			// Clears content already buffered for the page so only the header and data rows reach
			// the download.
			Response.ClearContent();
			string text="" ,datas="";
			DataTable tb = ds.Tables[0];
			DataRow[] drs = tb.Select();  //数据集 
			int i=0 ,len=tb.Columns.Count;
			for(i=0;i<len;i++)
			{
				// Columns are separated by tabs and each line ends with a newline after its last
				// column. Three columns A, B and C give "A\tB\tC\n".
				if(i==len-1)
				{
					text = text + tb.Columns[i].Caption.ToString() + "\n";  
				} 
				else
				{
					text =text + tb.Columns[i].Caption.ToString() + "\t";    
				}
			} 
			Response.Write(text);                                        //写标题 
			foreach (DataRow dr in drs)
			{
				for(i=0;i<len;i++)
				{
					if(i==len-1)
					{
						datas = datas + dr[i].ToString() + "\n";
					}
					else
					{
						datas =datas + dr[i].ToString() + "\t";
					}
				} 
				Response.Write(datas);                                       //写内容
				datas = "";
			} 
			// Ends the response so the page does not render after the exported text.
			Response.End();
		}

	}
	//class
}
//namespace
