/*
 * Creates or edits one help article, depending on whether the query string carries ArticleID. On
 * first load it fills the category list and, when editing, preloads the title, content and
 * category. Saving checks the title and category, writes the article and keeps per-category
 * article counts in step. When static output is enabled, it then rebuilds the article page, the
 * current category's list page and, after a category move, the old category's list page.
 */
using System; 
using System.Web.UI.WebControls;
using System.Configuration;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
    /// HelpAdd 的摘要说明。
	/// </summary>
	public class HelpAdd :AdminBase
	{
		ArticleCategoryDB articleCategoryDB= new ArticleCategoryDB();
		ArticleDB articleDB= new ArticleDB();
		
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;	
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		
		private void Page_Load(object sender, System.EventArgs e)
		{  
			//绑定图片上传目录(使用虚拟目录)
			ftbContent.ImageGalleryPath =ConfigurationSettings.AppSettings["VirtualDir"]+ config.Path + "upload/uploadfiles";
			
			// 检验是否有权限
			AdminDB adminData =new AdminDB();
			AdminDetails admin=adminData.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// Uses the same standalone "Help" match as the list page.
			if(!System.Text.RegularExpressions.Regex.IsMatch(admin.Power,@"(?<![A-Za-z0-9_])Help(?![A-Za-z0-9_])"))
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{
				// Categories must be loaded before SelectedValue is set below, or the stored
				// category would not be found in the list.
				BindCategory(); 
				// 如果包含ArticleID，则表示为编辑，否则为新加。
				if(Request.QueryString["ArticleID"]!=null)
				{
					lbTitle.Text="帮助信息编辑"; 
					ArticleDetails articleInfo =articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					ddlCategory.SelectedValue=articleInfo.ArticleCategoryID.ToString(); 
					txtName.Text=articleInfo.Title;
					ftbContent.Text=articleInfo.Content;
					
				}
			}
		} 

		private void BindCategory()
		{ 
			ddlCategory.Items.Clear();
			SqlDataReader reader= articleCategoryDB.GetArticleCategorysByType(4);
			ListItem li = new ListItem("请选择帮助类别","0"); 
			ddlCategory.Items.Add(li); 
			while (reader.Read())
			{
				li = new ListItem(reader["CategoryName"].ToString(),reader["ArticleCategoryID"].ToString());  
				ddlCategory.Items.Add(li); 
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{  
			// Both values stay 0 unless set. An oldCategoryID of 0 means a new article, and the
			// static-page step relies on that to skip rebuilding an old category page.
			int id=0;
			int oldCategoryID=0;
			// The title is checked before trimming, so a title of only spaces passes this check.
			if(txtName.Text=="") 
				WebUtils.ShowMsg2(this,"文章标题必须填写"); 
			else
			{ 
				if(Request.QueryString["ArticleID"]==null)
				{
					// Value "0" is the placeholder item, meaning no category was picked.
					if(ddlCategory.SelectedItem.Value=="0")
					{
						WebUtils.ShowMsg2(this,"请先选择帮助类别");
						return;
					} 
					// AddArticle returns the new ID, which names the static page below; the chosen
					// category's count then goes up by one.
					id=articleDB.AddArticle(txtName.Text.Trim(),ftbContent.Text.ToString(),int.Parse(ddlCategory.SelectedItem.Value),System.DateTime.Now); 
					articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(ddlCategory.SelectedItem.Value),1);
					WebUtils.ShowMsg2(this,"添加成功!");
				}else
				{
					if(ddlCategory.SelectedItem.Value=="0")
					{
						WebUtils.ShowMsg2(this,"请先选择帮助类别");
						return;
					} 
					id=int.Parse(Request.QueryString["ArticleID"]);
					// The stored record is read to keep its original AddTime and to learn the
					// category it had before this edit.
					ArticleDetails articleInfo =articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),txtName.Text,ftbContent.Text.ToString(),int.Parse(ddlCategory.SelectedItem.Value),articleInfo.AddTime);
					oldCategoryID=articleInfo.ArticleCategoryID;
					// Counts move only when the category changes. For example, moving from 3 to 5
					// gives category 3 minus one and category 5 plus one.
					if(oldCategoryID!=int.Parse(ddlCategory.SelectedItem.Value))
					{
						articleCategoryDB.UpdateArticleCategoryNumber(oldCategoryID,-1);
						articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(ddlCategory.SelectedItem.Value),1);
					}
					WebUtils.ShowMsg2(this,"保存成功!");					
				}
				// Static pages are produced only when config.html is non-empty.
				if(config.html!="")
				{
					// 生成静态页面

					string path=webSite+"HelpList.aspx?id="+ddlCategory.SelectedValue.ToString()+"&aid="+id.ToString();
					string filename="Help_"+ddlCategory.SelectedValue.ToString()+"_"+id.ToString(); 					 
					WebUtils.CreateHtml(path,filename,"helps/");	
					
					// When an edit moved the article, the old category's list page is rebuilt so
					// that it no longer lists the article.
					if(oldCategoryID!=0 && oldCategoryID.ToString()!=ddlCategory.SelectedValue.ToString())
						WebUtils.CreateHtml(webSite+"HelpList.aspx?id="+oldCategoryID.ToString(),"Help_"+oldCategoryID.ToString(),"helps/");

					// The current category's list page, Help_{category}, is always rebuilt.
					path=webSite+"HelpList.aspx?id="+ddlCategory.SelectedValue.ToString();
					filename="Help_"+ddlCategory.SelectedValue.ToString(); 					 
					WebUtils.CreateHtml(path,filename,"helps/");	
				}

			}  
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{  
 
			// When editing, cancel returns to the article list; when adding, it reloads a blank
			// add form.
			if(Request.QueryString["ArticleID"]!=null)
				Response.Redirect("Help.aspx"); 
			else
				Response.Redirect("HelpAdd.aspx"); 
		}
	}
}
