/*
 * Serves ajax requests for the video category list: when type=ajax on a first load, Action GetList
 * writes all sorted categories as JSON under "VideoCat", and Delete removes one category and
 * writes the raw result of DeleteVideoCat. Both then end the response, and all other requests
 * render the page normally.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.DBUtility;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// VideoCat 的摘要说明。
	/// </summary>
	public class VideoCat : AdminBase
	{
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Base initialisation runs first; InitializeComponent is empty here.
		/// </summary>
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

		VideoCatDB vcDB=new VideoCatDB();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Ajax actions are handled only on non-postback requests.
			if (!IsPostBack) 
			{
				if (Request.QueryString["type"] == "ajax")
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
		}
		/// <summary>
		/// 获取列表信息
		/// </summary>
		private void GetList()
		{
			DataTable dtResult= vcDB.GetSortCategories(0, -1, "", false);
			dtResult.TableName="VideoCat";
            string strJson = MeltaRoJson.DtToJSON(dtResult);
			Response.Write(strJson);
			return;
		}
		/// <summary>
		/// 删除分类
		/// </summary>
		private void Delete()
		{
			int result=0;			
			// ids is parsed as a single integer, so exactly one category is deleted per request.
			int strUniques= int.Parse(Request.QueryString["ids"]);				
			result = vcDB.DeleteVideoCat(strUniques);
			Response.Write(result);
		}
	}
}
