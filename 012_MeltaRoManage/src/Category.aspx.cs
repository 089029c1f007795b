/*
 * Admin endpoint for product categories, gated by the ProductCategory power. A first GET with a
 * type parameter runs one of three handlers and then ends the response. The handlers list
 * categories as JSON, delete one by CatID, or save sort numbers. Saving sort numbers removes
 * application cache entries other than system ones and writes the current time to allpages.txt
 * under the configured cache path.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Manage;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Category 的摘要说明。
	/// </summary>
	public class Category : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtGOPage;
        protected System.Web.UI.WebControls.Button btnGo;

        protected System.Web.UI.WebControls.DropDownList showSum;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid Datagrid1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Runs before any handler, so every AJAX action requires this power.
            CheckPower(CurrentAdmin.Powers.ProductCategory);

            if(!IsPostBack)
            {
                if (Request.QueryString["type"] != null)
                {
                    switch (Request.QueryString["type"])
                    {
                        case "GetCategoryList":
                            GetCategoryList();
                            break;
                        case "DeleteCategory":
                            // CatID is parsed with int.Parse, so a missing or non-numeric value
                            // throws before DeleteCategory runs.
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


        private void GetCategoryList()
        {
            //得到查询参数
            int _pageSize = 10;
            int _currentPage = 1;
            int _catID = 0;
            int _totalCount = 0;

            CategoryDB _category = new CategoryDB();
            DataTable dt = new DataTable();
            // A paging or id parameter is used only when it is present and non-empty. int.Parse
            // then throws on non-numeric text.
            if (Request.QueryString["PageSize"] != "" && Request.QueryString["PageSize"] != null)
            {
                _pageSize = int.Parse(Request.QueryString["PageSize"].Trim()); 
            }
            if (Request.QueryString["Page"] != "" && Request.QueryString["Page"] != null)
            {
                _currentPage = int.Parse(Request.QueryString["Page"].Trim());
            }
            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "")
            {
                _catID = int.Parse(Request.QueryString["CatID"].Trim()); 
            }
            // CatID 0 gives the paged listing and fills _totalCount. Any other id uses the flag
            // overload, which is not paged, so totalCount stays 0.
            if (_catID == 0)
            {
                dt = _category.GetSortCategories(_catID, _currentPage, _pageSize, ref _totalCount);//得到默认数据
            }
            else
            {
                dt = _category.GetSortCategories(_catID, true, false, false, false, false, true);//得到指定数据
            }
            //返回结果json字符
            dt.TableName = "Category";
            string _strjson = MeltaRoJson.DtToJSON(dt);
            // Strips the first and last character unconditionally, then wraps the rest as
            // {"totalCount":"N",...}.
            _strjson = _strjson.Remove(0, 1);
            _strjson = _strjson.Remove(_strjson.Length - 1, 1);
            //拼接json字符串
            string strJson = "{";
            strJson += "\"totalCount\":";
            strJson += "\"" + _totalCount + "\",";
            strJson += _strjson;
            strJson += "}";
            Response.Write(strJson);//返回json字符串
        }



        /// <summary>
        /// 删除分类
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        private int DeleteCategory(int categoryID)
        {
            int result = 0;
            string _errorMsg = "";
            // The status and error message come back through ref arguments. Only the status is
            // returned and written to the client.
            CategoryDB.DeleteCategory(categoryID, base.CurrentAdmin.AdminID, base.CurrentAdmin.AdminName, base.CurrentAdmin.RealName, Utils.GetIP(), ref result, ref _errorMsg);
            return result;
        }



		/// <summary>
		/// 保存排序
		/// </summary>
		private void UpdateSortAjax()
		{  
            int result = 0;
            string _sortInfo=Request.QueryString["SortInfo"];
            // SortInfo is pairs separated by '|', each as id,sort. "12,3|15,1" calls
            // UpdateCatSort(12,3) and then UpdateCatSort(15,1).
            string[] _rows= _sortInfo.Split('|');
            CategoryDB _category=new CategoryDB();
            for (int n = 0; n < _rows.Length; n++)
			{
				try
				{
                    string[] _cols = _rows[n].Split(',');
					// result sums the return values of the updates. A malformed pair throws inside
					// the try and is skipped, so it adds nothing.
					result+=_category.UpdateCatSort(int.Parse(_cols[0]),int.Parse(_cols[1]));
				}
				catch
				{
				}
            }
            // Caches are cleared even when no update succeeded.
            RemoveAllCaches();
            Response.Write(result);
		}

        /// <summary>
        /// 清空栏目缓存
        /// </summary>
        private void RemoveAllCaches()
        {
            // Walks every cache entry and removes each key IncludeInList accepts. An exception on
            // one entry is swallowed so the walk continues.
            System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                try
                {
                    if (IncludeInList(CacheEnum.Key.ToString()))
                    {
                        Cache.Remove(CacheEnum.Key.ToString());
                    }
                    else
                    {
                        continue;
                    }
                }
                catch
                {
                }
            }

            try
            {
                // Opens or creates the file and writes the current time with BinaryWriter, which
                // stores a length-prefixed string. Any I/O error is ignored.
                string filepath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                System.IO.FileStream fs_w = new System.IO.FileStream(filepath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter BinWriter = new System.IO.BinaryWriter(fs_w);
                BinWriter.Write(DateTime.Now.ToString());
                BinWriter.Close();
                fs_w.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A key is kept in the cache only if it starts, ignoring case, with "ISAPIWo" or "System".
        /// For example, "SystemData" returns false and "cat_5" returns true.
        /// </summary>
        private bool IncludeInList(string text)
        { 
            //排除的缓存类型
            if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
                return false;
            if (String.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;
            return true;
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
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


    }
}
