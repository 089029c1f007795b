/*
 * Builds HTML option lists for the product search control. BindCategories gives a category list,
 * indented by depth and headed by an all-categories entry with value 0. BindBrand gives the brands
 * of the given categories from BrandDB.GetCatBrand, headed by an all-brands entry with value 0.
 * Both return strings to be written inside select elements.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage.Modules
{
	/// <summary>
	///		SearchPdts 的摘要说明。
	/// </summary>
	public class SearchPdts : System.Web.UI.UserControl
	{

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		public string BindCategories()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("<option value='0'>所有类别</option>");
			CategoryDB cat = new CategoryDB();
			DataTable dt = cat.GetSortCategories(0, true,false,false,false,false,false);
			// Each category gets one full-width space per Depth level before the "├" mark; e.g.
			// Depth 2 gives two spaces and Depth 0 gives none.
			for (int k = 0; k < dt.Rows.Count; k++)
			{
				string z = "";
				for (int j = 0; j < (int)dt.Rows[k]["Depth"]; j++)
				{
					z += "　";
				}
				builder.Append("<option value='" + dt.Rows[k]["CategoryID"].ToString() + "'>" + z + "├" + dt.Rows[k]["Name"].ToString() + "</option>");
			}
			dt.Clear();
			return builder.ToString();
		}
        public string BindBrand(string categoryIDs)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("<option value='0'>所有品牌</option>");
            // The reader is read forward once and closed before the string is returned.
            System.Data.SqlClient.SqlDataReader reader = new BrandDB().GetCatBrand(categoryIDs);
            while(reader.Read())
            {
                builder.Append("<option value='" + reader["BrandID"] + "' >" + reader["BrandName"] + "</option>");
            }
            reader.Close();
            return builder.ToString();
        }
	}
}
