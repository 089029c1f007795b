/*
 * One form both adds and edits a company information entry, and the presence of the CompanyInfoID
 * query parameter selects the mode. On the first load it fills the category list, led by a
 * placeholder valued "0". In edit mode it also copies the entry's category, title and content into
 * the controls. btnSave_Click checks the title and category, then calls AddCompanyInfo or
 * UpdateCompanyInfo with the ID from the query string. Cancel returns to the list in edit mode and
 * reloads a blank form in add mode.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Configuration;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using FreeTextBoxControls;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		CompanyInfoAdd 的摘要说明。
	/// </summary>
	public class CompanyInfoAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;

		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		private CompanyInfoCatDB catDB = new CompanyInfoCatDB();
		private CompanyInfoDB infoDB = new CompanyInfoDB();
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The editor's image gallery path is the VirtualDir app setting, followed by
			// config.Path and "upload/uploadfiles". It is set on every request, postbacks
			// included.
			this.ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]
				+ config.Path+"upload/uploadfiles";
			
			if(!IsPostBack)
			{
				// The categories must be loaded before SelectedValue is assigned below, because
				// selecting a value needs a matching item to exist.
				BindCategory();
				if(Request.QueryString["CompanyInfoID"] != null)
				{
					lbTitle.Text = "企业信息编辑";
					CompanyInfoDetails detail = infoDB.GetCompanyInfoDetails((int.Parse(Request.QueryString["CompanyInfoID"])));
					ddlCategory.SelectedValue = detail.CompanyInfoCatID.ToString();
					txtName.Text = detail.InfoTitle;
					ftbContent.Text = detail.InfoContent;
				}
			}
		}

		private void BindCategory()
		{
			ddlCategory.Items.Clear();
			SqlDataReader reader = catDB.GetCompanyInfoCats();
			// The placeholder carries the value "0", which btnSave_Click treats as no category
			// chosen.
			ListItem item = new ListItem("请选择企业信息类别","0");
			this.ddlCategory.Items.Add(item);
			while(reader.Read())
			{
				item = new ListItem(reader["CategoryName"].ToString(),reader["CompanyInfoCatID"].ToString());
				this.ddlCategory.Items.Add(item);
			}
			reader.Close();			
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// The untrimmed text is compared, so only a completely empty title is rejected here.
			if(txtName.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("信息标题必须填写"));
				return;
			}
			if(Request.QueryString["CompanyInfoID"] == null)
			{
				if(this.ddlCategory.SelectedItem.Value == "0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择类别"));
					return;
				}
				// The title is trimmed on add and the content is passed as entered. The last two
				// arguments are the constant 1.
				int result = infoDB.AddCompanyInfo(this.txtName.Text.Trim(),
					this.ftbContent.Text,
					int.Parse(this.ddlCategory.SelectedItem.Value),
					1,
					1);
				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}
			else
			{
				if(this.ddlCategory.SelectedItem.Value == "0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择类别"));
					return;
				}
				CompanyInfoDetails detail = infoDB.GetCompanyInfoDetails((int.Parse(Request.QueryString["CompanyInfoID"])));
				// The update uses the same query-string ID that selected edit mode and stores the
				// title text untrimmed.
				infoDB.UpdateCompanyInfo(
					int.Parse(Request.QueryString["CompanyInfoID"]),
					txtName.Text,
					ftbContent.Text,
					int.Parse(ddlCategory.SelectedItem.Value),
					1,
					1);
				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// An edit returns to the list, while an add reloads this page with an empty form.
			if(Request.QueryString["CompanyInfoID"] != null)
				Response.Redirect("CompanyInfo.aspx");
			else
				Response.Redirect("CompanyInfoAdd.aspx");
		}
	}
}
