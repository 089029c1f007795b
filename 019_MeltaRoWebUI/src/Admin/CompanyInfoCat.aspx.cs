/*
 * Lists company information categories and deletes a category together with every record filed
 * under it. A delete walks the category's records through CompanyInfoDB and removes each one. It
 * then closes the reader, removes the category itself and rebinds the grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfoCat 的摘要说明。
	/// </summary>
	public class CompanyInfoCat : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		
		private CompanyInfoCatDB catDB=new CompanyInfoCatDB();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				Bind();
			}
		}

		// 绑定
		void Bind()
		{
			System.Data.SqlClient.SqlDataReader dr=catDB.GetCompanyInfoCats();
			dgCategoryList.DataSource=dr;
			dgCategoryList.DataBind();
			// DataBind has read the reader to its end, so it can be closed before the rows are
			// decorated.
			dr.Close();

			for(int i=0; i<dgCategoryList.Items.Count; i++)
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
			// 删除一个企业信息分类
			// 删除该分类下属的企业信息
			CompanyInfoDB infoDB=new CompanyInfoDB();
			// The category id comes from DataKeys at the clicked row's index, and it is read the
			// same way again for the category delete below.
			System.Data.SqlClient.SqlDataReader dr=infoDB.GetCompanyInfos(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
			while(dr.Read())
			{
				infoDB.DeleteCompanyInfo(int.Parse(dr["CompanyInfoID"].ToString()));
			}
			dr.Close();
			// 删除企业信息类别
			catDB.DeleteCompanyInfoCat(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));	

			// 重新绑定
			Bind();
		}
	}
}
