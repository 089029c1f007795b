/*
 * Serves one form for adding or renaming a company information category, switched by whether
 * CategoryID is in the query string. In edit mode, the first request loads the current name into
 * the text box. Save requires a non-empty name, then updates the category with that id or adds a
 * new one, and answers with an alert written into the response. Cancel always returns to the
 * category list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CompanyInfoCatAdd 的摘要说明。
	/// </summary>
	public class CompanyInfoCatAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		CompanyInfoCatDB catDB=new CompanyInfoCatDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!Page.IsPostBack)
			{
				if(Request.QueryString["CategoryID"]!=null)
				{
					// 绑定类别
					BindDetail();
				}
			}
		}

		// 绑定详细资料
		void BindDetail()
		{
			lbTitle.Text="企业信息类别编辑";
			// CategoryID must be an integer, because int.Parse throws on any other text.
			int categoryID=int.Parse(Request.QueryString["CategoryID"]);
			CompanyInfoCatDetails categoryDetail=catDB.GetCompanyInfoCatDetails(categoryID);

			txtName.Text=categoryDetail.CategoryName;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("CompanyInfoCat.aspx");
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Only a completely empty box is rejected. The add path trims the name, while the
			// update path stores it as typed.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写")) ;
				return ;
			}
			
			if(Request.QueryString["CategoryID"]!=null)
			{
				// -------------
				// 编辑分类信息
				// -------------
				int categoryID=int.Parse(Request.QueryString["CategoryID"]);
				CompanyInfoCatDetails categoryDetail=catDB.GetCompanyInfoCatDetails(categoryID);
				// 修改分类
				catDB.UpdateCompanyInfoCat(categoryID,txtName.Text,1,1);

				Response.Write(WebUtils.ShowMsg("保存成功!")) ;

			}
			else
			{
				// -------------
				// 添加分类信息
				// -------------
				catDB.AddCompanyInfoCat(txtName.Text.Trim(),1,1) ;

				Response.Write(WebUtils.ShowMsg("添加成功!")) ;
			}
		}
	}
}
