/*
 * Serves one form for both adding and editing a company information record. The presence of
 * CompanyInfoID in the query string switches it to edit mode. On the first request the category
 * list is filled and, when editing, the record's category, title and rich-text content are loaded
 * into the controls. Saving checks the title and category, then adds or updates through
 * CompanyInfoDB and writes an alert into the response. Cancel uses the same query key to choose
 * where to redirect.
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
	/// CompanyInfoAdd 的摘要说明。
	/// </summary>
	public class CompanyInfoAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		CompanyInfoCatDB catDB=new CompanyInfoCatDB();
		CompanyInfoDB infoDB=new CompanyInfoDB();

		/// <summary>
		/// On every request, postbacks included, this points the editor's image gallery at
		/// upload/uploadfiles under the VirtualDir app setting. On the first request only, it fills
		/// the categories and, in edit mode, the record's fields.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "upload/uploadfiles";
			if(! Page.IsPostBack)
			{
				BindCategory();
			
				if(Request.QueryString["CompanyInfoID"]!=null)
				{
					lbTitle.Text="企业信息编辑";
					int id=int.Parse(Request.QueryString["CompanyInfoID"]);
				
					CompanyInfoDetails detail=infoDB.GetCompanyInfoDetails(id);
				
					// BindCategory has already run, so the stored category id is among the list
					// items when it is selected.
					ddlCategory.SelectedValue=detail.CompanyInfoCatID.ToString();
					txtName.Text=detail.InfoTitle;
					ftbContent.Text=detail.InfoContent;
				}
			}
		}
		
		// 绑定类别
		void BindCategory()
		{
			ddlCategory.Items.Clear();
			System.Data.SqlClient.SqlDataReader dr=catDB.GetCompanyInfoCats();
			
			// The placeholder item carries value 0, which both save paths reject, so a real
			// category must be chosen.
			ListItem li=new ListItem("请选择企业信息类别","0");
			ddlCategory.Items.Add(li);
			while(dr.Read())
			{
				li=new ListItem(dr["CategoryName"].ToString(),dr["CompanyInfoCatID"].ToString());
				ddlCategory.Items.Add(li);
			}
			dr.Close();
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
			// An empty title stops the save before any category check or database call.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("信息标题必须填写")) ;
				return ;
			}
			
			// 添加企业信息
			if(Request.QueryString["CompanyInfoID"]==null)
			{
				if(ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择类别")) ;
					return ;
				}
			
				infoDB.AddCompanyInfo(txtName.Text.Trim(),ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),1,1 );

				Response.Write(WebUtils.ShowMsg("添加成功!")) ;
			}
			// 修改企业信息
			else
			{
				if(ddlCategory.SelectedItem.Value=="0")
				{
					Response.Write(WebUtils.ShowMsg("请先选择类别")) ;
					return ;
				}
				int id=int.Parse(Request.QueryString["CompanyInfoID"]);
				infoDB.GetCompanyInfoDetails(id);
				// The update passes the title as typed, while the add path trims it first.
				infoDB.UpdateCompanyInfo(int.Parse(Request.QueryString["CompanyInfoID"]),txtName.Text,ftbContent.Text,int.Parse(ddlCategory.SelectedItem.Value),1,1);

				Response.Write(WebUtils.ShowMsg("保存成功!")) ;
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// 取消编辑
			
			if(Request.QueryString["CompanyInfoID"]!=null)
			{
				// 如果已经选择企业信息，则跳转到企业信息列表
				Response.Redirect("CompanyInfo.aspx");
			}
			else
			{
				// 如果未选择企业信息，则跳转到企业信息添加
				Response.Redirect("CompanyInfoAdd.aspx");
			}
		}
	}
}
