/*
 * Admin page that creates a help article, or edits the one named by the ArticleID query value, for
 * admins whose Power grants Help. The ArticleID value alone decides add versus edit on both load
 * and save, so it must stay on the URL across postbacks. Each save also adjusts the article counts
 * stored on the categories.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class HelpAdd : System.Web.UI.Page {

		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		ArticleDB articleDB = new ArticleDB();
		ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();

		private void Page_Load(object sender, System.EventArgs e){ 
			// 在此处放置用户代码以初始化页面
			ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			AdminDB adminDB = new AdminDB();
			AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// The lookarounds require Help as a whole token of letters, digits or underscores, so
			// a Power of "HelpCategory" alone fails while "Link,Help" passes.
			if(!System.Text.RegularExpressions.Regex.IsMatch(admin.Power,@"(?<![A-Za-z0-9_])Help(?![A-Za-z0-9_])")){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!Page.IsPostBack){
				BindCategory();
				if(Request.QueryString["ArticleID"]!=null){
					lbTitle.Text="帮助信息编辑";
					ArticleDetails article = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
					// BindCategory has to run first, because setting SelectedValue to an ID that
					// is not among the bound items throws.
					this.ddlCategory.SelectedValue = article.ArticleCategoryID.ToString();
					this.txtName.Text = article.Title;
					this.ftbContent.Text = article.Content;
				}
			}
		}

		private void BindCategory(){
			ddlCategory.Items.Clear();
			// Type 4 is the category type the help pages share. The "0" placeholder is added first
			// so the save handlers can tell that no real category was picked.
			SqlDataReader reader = articleCategoryDB.GetArticleCategorysByType(4, false);
			ListItem allItem = new ListItem("请选择帮助类别","0");
			ddlCategory.Items.Add(allItem);
			while(reader.Read()){
				ListItem item = new ListItem(reader["CategoryName"].ToString(),reader["ArticleCategoryID"].ToString());
				ddlCategory.Items.Add(item);
			}
			reader.Close();
		}

        protected override void OnInit(EventArgs e)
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

		private void btnSave_Click(object sender, System.EventArgs e){
			if(this.txtName.Text==""){
				Response.Write(WebUtils.ShowMsg("文章标题必须填写"));
				return;
			}

			if(Request.QueryString["ArticleID"]==null){
				if(this.ddlCategory.SelectedItem.Value=="0"){
					Response.Write(WebUtils.ShowMsg("请先选择帮助类别"));
					return;
				}
				articleDB.AddArticle(this.txtName.Text.Trim(),this.ftbContent.Text,int.Parse(this.ddlCategory.SelectedItem.Value),System.DateTime.Now);
				articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(this.ddlCategory.SelectedItem.Value),1);
				Response.Write(WebUtils.ShowMsg("添加成功!"));
			}else{
				if(this.ddlCategory.SelectedItem.Value=="0"){
					Response.Write(WebUtils.ShowMsg("请先选择帮助类别"));
					return;
				}
				ArticleDetails article = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
				// The article is read before the update so its old category is still known. Its
				// AddTime is written back so that editing keeps the original time.
				articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]),this.txtName.Text,this.ftbContent.Text,int.Parse(this.ddlCategory.SelectedItem.Value),article.AddTime);
				// Counts move only when the category changed. For example, moving an article from
				// category 5 to category 7 gives 5 one less and 7 one more.
				if(article.ArticleCategoryID!=int.Parse(this.ddlCategory.SelectedItem.Value)){
					articleCategoryDB.UpdateArticleCategoryNumber(article.ArticleCategoryID,-1);
					articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(this.ddlCategory.SelectedItem.Value),1);
				}
				Response.Write(WebUtils.ShowMsg("保存成功!"));
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e){
			if(Request.QueryString["ArticleID"]!=null){
				Response.Redirect("Help.aspx");
			}else{
				Response.Redirect("HelpAdd.aspx");
			}
		}
}
}
