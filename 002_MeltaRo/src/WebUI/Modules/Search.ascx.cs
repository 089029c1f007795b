/*
 * Renders a search box user control. Page_Load refreshes the system configuration on each Load,
 * and the markup can ask for two HTML select lists built as strings: a category list indented by
 * tree depth, and a brand list that keeps the brand chosen through the bid query parameter. Labels
 * come from the resource strings behind WebUtils.GetString.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
	using System.Resources;
	using MeltaRo.Language;


	/// <summary>
	///		Search 的摘要说明。
	/// </summary>
	public class Search : System.Web.UI.UserControl
	{

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB  configdb=new MeltaRo.Utility.ConfigDB();
			config = configdb.GetSystemConfig();

		}
		
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public string SelectCategory()
		{
			// Option value 0 stands for all categories; each row then gets one full-width space
			// per Depth level before the branch mark, so a row with Depth 2 shows two spaces and
			// then ├Name.
			string CustomOption = "<select id=\"select1\" name=\"select1\" class=\"search_select\">";
			CustomOption += "<option value=\"0\">" + "----" + GetResourceString("Search_AllCategory") + "----</option>";
			MeltaRo.Utility.CategoryDB categorydb=new MeltaRo.Utility.CategoryDB();
			DataTable dt = categorydb.GetSortCategories(true, false, false, true ,false);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string pad = "";
				for (int j = 0; j < (int)dt.Rows[i]["Depth"] ; j++)
					pad += "　";
				CustomOption += "<option value=\"" + dt.Rows[i]["CategoryID"] + "\">"  + pad + "├" + dt.Rows[i]["Name"] + "</option>";
			}
			// The table is emptied once its rows have been written into the markup.
			dt.Clear();
			


			CustomOption += "</select>";
			return CustomOption;
	
		}
		public string GetBrands()
		{
			string CustomBrand;
			CustomBrand ="<select name='bid' id='bid'>";
			MeltaRo.Utility.BrandDB branddb=new MeltaRo.Utility.BrandDB();
			System.Data.SqlClient.SqlDataReader dr=branddb.GetCatBrand("0");
			CustomBrand +="<option value='0'>"+GetResourceString("Search_AllBrand")+"</option>";
			while(dr.Read())
			{
				string IsSec="";
				// An option is marked selected only when bid is present and equals the row's
				// BrandID as text, so bid=7 selects brand 7, and a bid that matches no row selects
				// nothing.
				if(Request.QueryString["bid"]!=null)
				{
					if (dr["BrandID"].ToString()==Request.QueryString["bid"].ToString())
						IsSec ="selected";
				}
				CustomBrand +="<option value='" + dr["BrandID"].ToString() + "' " + IsSec + ">" + dr["BrandName"].ToString() + "</option>";
			}
			dr.Close();
			CustomBrand +="</select>";
			return CustomBrand;
		}


		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			// 设计器支持所需的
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
		/// <summary>
		/// Starts as an empty ConfigDetails so it is never null, and Page_Load then replaces it
		/// with the stored configuration.
		/// </summary>
		public ConfigDetails config=new ConfigDetails();
	}
}
