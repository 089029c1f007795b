/*
 * Answers script calls from the category list with plain text instead of a page. The type query
 * value selects a JSON page of categories, the deletion of one category, or a batch of sort
 * updates. Deletion rebuilds the parent's tree data through ResetAllCategory, while sorting
 * flushes the whole removable cache. A ProductCategory right is checked first.
 */
using System;
using System.Data;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Category 的摘要说明。
	/// </summary>
	public class Category : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
        protected System.Web.UI.WebControls.DropDownList showSum;

		private void Page_Load(object sender, System.EventArgs e){
			// 在此处放置用户代码以初始化页面

			//验证权限
			MeltaRo.Utility.AdminDB admin=new MeltaRo.Utility.AdminDB();
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(!IsPostBack)
			{
				// Any non-null type, even an unknown one, ends the response after the switch, so
				// each call returns only the text its branch wrote.
				if(Request.QueryString["type"]!=null)
				{
					switch(Request.QueryString["type"])
					{
						case "GetCategoryList":
							GetCategoryList();
							break;
						case "DeleteCategory":
                            Response.Write(DeleteCategory(int.Parse(Request.QueryString["CatID"])));
							break;
						case "UpdateSortAjax":
							UpdateSortAjax();
							break;
						default:
							break;
					}
					Response.End();
				}

			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
        
		//获取分类列表
		private void GetCategoryList()
		{
			// The defaults are 10 rows, page 1 and category 0 (top level) when the query values
			// are missing or empty; a non-numeric value makes Int32.Parse throw.
			int pageSize=10;
			int currentPageIndex=1;
			int cateID=0;
			int rCount=0;

			MeltaRo.Utility.CategoryDB category=new MeltaRo.Utility.CategoryDB();
			DataTable dtList=new DataTable();
			if(Request.QueryString["PageSize"]!="" && Request.QueryString["PageSize"]!=null)
				
				pageSize=Int32.Parse(Request.QueryString["PageSize"].Trim());
			if(Request.QueryString["Page"]!="" && Request.QueryString["Page"]!=null)
				currentPageIndex=Int32.Parse(Request.QueryString["Page"].Trim());
			if(Request.QueryString["CatID"]!=null && Request.QueryString["CatID"]!="")
				cateID=Int32.Parse(Request.QueryString["CatID"].Trim());
            
			// Only the top-level branch is paged and fills rCount. A subcategory list ignores Page
			// and PageSize and reports totalCount as 0.
			if (cateID==0)///获取总类别列表
				dtList=category.GetSortCategories(cateID,currentPageIndex,pageSize,ref rCount);
			else///获取该类的子类列表
			{
				dtList=category.GetSubCategories(cateID,true,false,false,false,false);
			}
            
			dtList.TableName="Category";

            string tmpStr = DBUtility.MeltaRoJson.DtToJSON(dtList);
            // The serializer's first and last characters are cut off and the rest is placed after
            // a totalCount member inside new braces. With 25 categories the output starts
            // {"totalCount":"25", and totalCount is sent as a quoted string.
            tmpStr = tmpStr.Remove(0, 1);
            tmpStr = tmpStr.Remove(tmpStr.Length - 1, 1);
            string str = "{";
                    str += "\"totalCount\":";
                    str += "\"" + rCount+ "\",";
                    str +=tmpStr;
                    str += "}";
            Response.Write(str);
		}

		//删除分类
		private int DeleteCategory(int categoryID)
		{
			int returnValue=0;

			MeltaRo.Utility.CategoryDB category=new MeltaRo.Utility.CategoryDB();
			// The parent ID is read before the delete because ResetAllCategory needs it once the
			// row is gone.
			MeltaRo.Utility.CategoryDetails cInfo=category.GetCategoryDetails(categoryID);
			int oldParentID=cInfo.ParentID;

			returnValue=category.DeleteCategory(categoryID);

			category.ResetAllCategory(oldParentID);

			return returnValue;
		}

		private void UpdateSortAjax()
		{
			int rowAffected=0;
			string sortInfo=Request.QueryString["SortInfo"];
			// SortInfo holds pairs such as 5,1|7,2. Each pair's two integers go to UpdateCatSort
			// in that order, and the affected rows are summed. A pair that fails to parse or
			// update is skipped by the empty catch, but a missing SortInfo throws at Split.
			string[] _str=sortInfo.Split('|');
			MeltaRo.Utility.CategoryDB category=new MeltaRo.Utility.CategoryDB();
			for(int j=0;j<_str.Length;j++)
			{
				try{
					string array=_str[j];
					string[] array_Str=array.Split(',');
					rowAffected+=category.UpdateCatSort(int.Parse(array_Str[0]),int.Parse(array_Str[1]));
				}
				catch{}
			}

			RemoveAllCaches();
			
			Response.Write(rowAffected);
		}

		private void RemoveAllCaches()
		{
			// Removes every cache entry that IncludeInList accepts. An error on one entry during
			// enumeration is swallowed and the loop goes on.
			System.Collections.IDictionaryEnumerator CacheEnum=Cache.GetEnumerator(); 
			while (CacheEnum.MoveNext()) 
			{ 
				try 
				{ 
					if(IncludeInList(CacheEnum.Key.ToString()))
						Cache.Remove(CacheEnum.Key.ToString()); 
				} 
				catch {}//处理在遍历中删除Cache出错的问题
			} 

			//写入刷新缓存记录
			try
			{
				// The current time is then written to allpages.txt under the CachePath setting.
				// BinaryWriter stores it length-prefixed from the start of the file, and any file
				// error is ignored.
				string path=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt"; 
				System.IO.FileStream fs=new System.IO.FileStream(path,System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.Write); 
				System.IO.BinaryWriter sw=new System.IO.BinaryWriter(fs); 
				sw.Write(DateTime.Now.ToString()); 
				sw.Close(); 
				fs.Close(); 
			} 
			catch {}
		}

		// 检查字符串开始部分是否一致
		private bool IncludeInList(string text)
		{
			bool boolret=true; 
            
			// This is a case-insensitive test on the first 7 or 6 characters. A key such as
			// dtCategories returns true and is removed, while system.x or any key starting with
			// isapiwo returns false.
			if (string.Compare(text,0,"ISAPIWo",0,7,true) == 0) 
				boolret=false; 

			if (string.Compare(text,0,"System",0,6,true) == 0) 
				boolret=false; 

			return boolret; 
		} 

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
