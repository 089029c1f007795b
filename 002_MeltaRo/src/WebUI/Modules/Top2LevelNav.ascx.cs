/*
 * Builds a two-level category navigation block as one HTML string. Each category returned for
 * parent 0 becomes a bold link, followed by links to its direct sub-categories, with one line per
 * top category; deeper levels are not listed.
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
	///		Top2LevelNav 的摘要说明。
	/// </summary>
	public class Top2LevelNav : System.Web.UI.UserControl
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
		public string GetNavList() 
		{		
			string strNav="";
			MeltaRo.Utility.CategoryDB categorydb =new MeltaRo.Utility.CategoryDB();
			System.Data.SqlClient.SqlDataReader dr =categorydb.GetSubCategories(0);
			while(dr.Read())
			{
				strNav=strNav+"<a href='List.aspx?CatID="+dr["CategoryID"].ToString() +"'><b>"+dr["Name"].ToString()+"</b></a> --- ";
				// A second query runs for each top category while the outer reader is still open,
				// so N top categories cost N+1 queries; a category with subs A and B yields Top
				// --- A B followed by a line break.
				System.Data.SqlClient.SqlDataReader dr2=categorydb.GetSubCategories(int.Parse(dr["CategoryID"].ToString()));
				while(dr2.Read())
				{
					strNav=strNav+"<a href='List.aspx?CatID="+dr2["CategoryID"].ToString() +"'>"+dr2["Name"].ToString()+"</a> ";
				}
				dr2.Close();
				strNav +="<br>";
			}
			dr.Close();
			return strNav;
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
		public ConfigDetails config=new ConfigDetails();
	}
}
