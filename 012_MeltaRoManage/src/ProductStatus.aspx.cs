/*
 * Manages product tag assignments, per tag and home-page flag, on an AJAX-driven admin page. After
 * the ProductStatus power check, a first request carrying type and Action runs one handler and
 * ends the response. GetList pages tagged products into JSON, Save adds and removes assignments
 * from posted id lists, and UpdateSort reorders them. GetSubCategory returns one category's
 * children as options, and BindTopCategory renders the top-level dropdown for the markup.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// ProductStatus 的摘要说明。
	/// </summary>
	public class ProductStatus : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
            base.CheckPower(base.CurrentAdmin.Powers.ProductStatus);
            if (!IsPostBack)
			{
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
				{
                    switch (Request.QueryString["Action"])
					{
						case "Save":
							Save();
							break;
						case "GetList":
							GetList();
							break;
						case "UpdateSort":
							UpdateSort();
							break;
						case "GetSubCategory":
							GetSubCategory();
							break;
					}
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
		/// <summary>
		/// 绑定商品大类
		/// </summary>
		/// <returns></returns>
		public string BindTopCategory()
		{
			
			// Lists the categories under parent 0 inside a select named ddlCategory, led by an
			// all-categories option with value 0.
			DataTable dtRoot =new CategoryDB().GetSortCategories(0,true,false,false,false,false,true);
            string strSort = "<select id='ddlCategory' name='ddlCategory'>";
            strSort += "<option value='0'>所有类别</option>";
			for(int i =0 ; i< dtRoot.Rows.Count;i++)
			{
				strSort += "<option value='"+dtRoot.Rows[i]["CategoryID"]+"'>"+dtRoot.Rows[i]["Name"]+"</option>";
			}
			strSort += "</select>";
			return strSort;
		}
		/// <summary>
		/// 绑定商品子类
		/// </summary>
		/// <returns></returns>
		public void GetSubCategory()
		{
            string strSort = "<option value='0'>所有子分类</option>";
            // CatID is required; int.Parse throws when it is missing or not a number, and nothing
            // in this method catches the exception.
            DataTable dtSub=new CategoryDB().GetSortCategories(int.Parse(Request.QueryString["CatID"]),true,false,false,false,false,true);
			for(int i=0;i<dtSub.Rows.Count;i++)
			{
				strSort += "<option value='"+dtSub.Rows[i]["CategoryID"]+"'>"+dtSub.Rows[i]["Name"]+"</option>";
			}
            Response.Write(strSort);
		}
		/// <summary>
		/// 获取商品列表，ajax调用
		/// </summary>
		public void GetList()
		{
			int curPage=1;
			int totalcount = 0;
			int pageSize = 30;
            // CatID and TagID are required and parsed with int.Parse, while IsHomeShow is true
            // only for the exact value 1. Page size defaults to 30 and the page to 1.
            int CatID = int.Parse(Request.QueryString["CatID"]);
            int TagID = int.Parse(Request.QueryString["TagID"]);
            bool IsHomeShow = (Request.QueryString["IsHomeShow"] == "1") ? true : false;

            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                curPage = int.Parse(Request.QueryString["Page"].Trim());
            }
            PdtTagDB tagdb = new PdtTagDB();
            DataTable dt = tagdb.GetPdtTags(CatID, TagID, IsHomeShow, pageSize, curPage, ref totalcount);

			#region 输出json
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("{");
			sb.Append("\"totalCount\":");
			sb.Append("\"" + totalcount + "\",");
			dt.TableName="Product";
			string result = MeltaRoJson.DtToJSON(dt);
			if(result.Trim() != "")
			{
				// The serializer's outer characters are trimmed so the Product rows sit inside the
				// object after totalCount.
				result = result.Remove(0,1);
				result = result.Remove(result.Length-1,1);
			}
			sb.Append(result);
			sb.Append("}");
            Response.Write(sb);
			#endregion
		}

		private void Save()
		{
			try
			{
                // ddlTags and ddlIsHome choose the tag and the home flag. NewPIDs, CatIDs and
                // Sorts are comma lists passed together to AddPdtTag, and DeletedPIDs lists the
                // products to remove.
                int TagID=int.Parse(Request.Form["ddlTags"]);
                bool IsHomeShow=(Request.Form["ddlIsHome"]=="1")?true:false;
                string PIDs=Request.Form["NewPIDs"];
                string CatIDs = Request.Form["CatIDs"];
                string Sorts=Request.Form["Sorts"];
                string DeleteIDs=Request.Form["DeletedPIDs"];

				int result = 0;
                PdtTagDB tagdb = new PdtTagDB();
				
				int res = 0;
                string msg = string.Empty;
                // A non-numeric piece in any of the four lists throws, and the catch below reports
                // it before any tag is touched.
                if (!IsIdList(PIDs) || !IsIdList(CatIDs) || !IsIdList(Sorts) || !IsIdList(DeleteIDs))
                {
                    throw new FormatException();
                }
                if (PIDs != null && PIDs != "")
                {
                    PdtTagDB.AddPdtTag(TagID, IsHomeShow, PIDs, CatIDs, Sorts, ref res, ref msg);
                    // When AddPdtTag sets res to 1, its msg is written and the deletion step is
                    // skipped.
                    if (res.Equals(1))
                    {
                        Response.Write(msg);
                        return;
                    }
                }

                if (DeleteIDs != null && DeleteIDs != "")
                {
					tagdb.DeletePdtTag(DeleteIDs,TagID,IsHomeShow);
				}
				// ok is written only when both steps finish without an exception.
				Response.Write("ok");
			}
			catch (Exception ex)
			{
                // The exception text, target method and message are written as one |-separated
                // string.
                Response.Write(ex.ToString() + "|" + ex.TargetSite + "|" + ex.Message);
			}
		}
		/// <summary>
		/// 单个商品排序
		/// </summary>
		private void UpdateSort()
		{
			int result = 0;
            // SortInfo comes from the posted form as ID,Sort pairs joined by |, such as 8,2|9,5.
            // Both parts must parse as ints, and UpdatePdtSort then receives them as strings. A
            // missing SortInfo writes 0.
            string sortInfo = Request.Form["SortInfo"];
            if (sortInfo != null && sortInfo != "")
			{
                PdtTagDB tagdb = new PdtTagDB();

                string[] sortIDs = sortInfo.Split('|');//ID,Sort|ID,Sort
                for (int i = 0; i < sortIDs.Length; i++)
                {
                    try
                    {
                        string[] _a = sortIDs[i].Split(',');
                        int id, sort;
                        if (int.TryParse(_a[0], out id) && int.TryParse(_a[1], out sort))
                        {
                            result += tagdb.UpdatePdtSort(_a[0], _a[1]);
                        }
                    }
                    catch
                    {
                    }
                }
			}
            Response.Write(result);
		}

		/// <summary>
		/// Null, empty pieces and int pieces pass, so 2,,5 passes and 2,b fails.
		/// </summary>
		private static bool IsIdList(string ids)
		{
			if (ids == null) return true;
			foreach (string id in ids.Split(','))
			{
				int n;
				if (id.Trim().Length > 0 && !int.TryParse(id, out n)) return false;
			}
			return true;
		}
	}
}
