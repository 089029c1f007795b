/*
 * Lists company information categories in a DataGrid with row highlighting and a delete command.
 * Deleting a category first reads every entry that belongs to it and deletes each one. It then
 * deletes the category itself and rebinds the grid.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		CompanyInfoCat 的摘要说明。
	/// </summary>
	public class CompanyInfoCat : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;

		private CompanyInfoCatDB catDB = new CompanyInfoCatDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
				Bind();
		}

		private void Bind()
		{
			SqlDataReader reader = catDB.GetCompanyInfoCats();
			dgCategoryList.DataSource = reader;
			dgCategoryList.DataBind();
			// The reader is closed right after DataBind, because the highlight loop only needs the
			// grid rows that DataBind has already built.
			reader.Close();
			for(int i = 0;i < dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);

		}
		#endregion

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			CompanyInfoDB infoDB = new CompanyInfoDB();
			// The entries are removed one by one while the reader over them is still open, and
			// only afterwards is the category deleted. The same row key is parsed for both steps.
			SqlDataReader reader = infoDB.GetCompanyInfos(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(reader.Read())
				infoDB.DeleteCompanyInfo(int.Parse(reader["CompanyInfoID"].ToString()));
			reader.Close();
			
			// This runs after the entry loop, so the category is removed only once all of its
			// entries have been deleted.
			catDB.DeleteCompanyInfoCat(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}
	}
}
