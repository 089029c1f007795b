/*
 * Creates or edits one help article. Page_Load switches to edit mode when ArticleID is in the
 * query and fills the form from the stored article. btnSave_Click validates the input, writes the
 * article and keeps per-category article counts in step. When config.Static is set, it also
 * regenerates the affected static pages. btnCancel_Click returns to the list when editing and to a
 * blank form when adding.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Encrypt;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Utility;
using SyvaRo;

namespace MeltaRo.Manage
{
	/// <summary>
	/// HelpAdd 的摘要说明。
	/// </summary>
	public class HelpAdd :AdminBase
	{
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected DropDownList ddlCategory;
        protected TextBox txtName;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected Button btnSave;
        protected Button btnCancel;

        private ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
        private ArticleDB articleDB = new ArticleDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            this.CheckPower(CurrentAdmin.Powers.Help);//检查是否有管理用户的权限
            // The gallery path is built from the VirtualDir app setting plus config.Path and is
            // set on every request.
            ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            // Keeps the server name in URLs produced by the editor.
            ftbContent.RemoveServerNameFromUrls = false;
            if (!IsPostBack)
            {
                // Bound before the stored category is selected, so its value exists in the list.
                BindCategory();
                if (Request.QueryString["ArticleID"] != null)
                {
                    this.lbTitle.Text = "帮助信息编辑";
                    ArticleDetails model = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
                    this.ddlCategory.SelectedValue = model.ArticleCategoryID.ToString();
                    this.txtName.Text = model.Title;
                    this.ftbContent.Text = model.Content;
                }
            }
        }

        private void BindCategory()
        {
            ddlCategory.Items.Clear();
            SqlDataReader dr = articleCategoryDB.GetArticleCategorysByType(4, false);
            ListItem li = new ListItem("请选择帮助类别", "0");
            ddlCategory.Items.Add(li);
            while(dr.Read())
            {
                ListItem li1 = new ListItem(dr["CategoryName"].ToString(), dr["ArticleCategoryID"].ToString());
                ddlCategory.Items.Add(li1);
            }
            dr.Close();
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // id holds the saved article's ID, and oldCategoryID holds the category before an
            // edit. Both stay 0 when adding, which later skips the old-category page.
            int id = 0;
            int oldCategoryID = 0;
            // Only an exactly empty title is rejected here.
            if (txtName.Text == "")
            {
                Utils.ShowMsg2(this, "文章标题必须填写");
            }
            else
            {
                if (Request.QueryString["ArticleID"] == null)
                {
                    // Value 0 is the placeholder; returning here prevents any write.
                    if (ddlCategory.SelectedItem.Value == "0")
                    {
                        Utils.ShowMsg2(this, "请先选择帮助类别");
                        return;
                    }
                    // Stores the trimmed title with the current time, then raises the chosen
                    // category's count by one.
                    id = articleDB.AddArticle(txtName.Text.Trim(), ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), DateTime.Now);
                    articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(ddlCategory.SelectedItem.Value), 1);
                    SetMetaRefresh(2, "添加成功!", "Help.aspx");
                }
                else
                {
                    if (ddlCategory.SelectedItem.Value == "0")
                    {
                        Utils.ShowMsg2(this, "请先选择帮助类别");
                        return;
                    }
                    id=int.Parse(Request.QueryString["ArticleID"]);
                    // The stored row is read before updating, so its AddTime is kept and the
                    // previous category is known.
                    ArticleDetails model = articleDB.GetArticleDetails(int.Parse(Request.QueryString["ArticleID"]));
                    articleDB.UpdateArticle(int.Parse(Request.QueryString["ArticleID"]), txtName.Text, ftbContent.Text, int.Parse(ddlCategory.SelectedItem.Value), model.AddTime);
                    oldCategoryID = model.ArticleCategoryID;
                    // Counts change only when the category changed. For example, moving from 3 to
                    // 5 gives category 3 minus one and category 5 plus one.
                    if (oldCategoryID != int.Parse(ddlCategory.SelectedItem.Value))
                    {
                        articleCategoryDB.UpdateArticleCategoryNumber(oldCategoryID, -1);
                        articleCategoryDB.UpdateArticleCategoryNumber(int.Parse(ddlCategory.SelectedItem.Value), 1);
                    }
                    SetMetaRefresh(2, "修改成功!", "Help.aspx");
                }
                // Builds static pages from HelpList.aspx URLs on this server, saved under helps/.
                // These are the article page, the old category list page if the article moved, and
                // the current category list page. For example, article 12 moved from 3 to 5 writes
                // Help_5_12, Help_3 and Help_5.
                if (config.Static)
                {//创建静态文件
                    string url = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder + "HelpList.aspx?id=" + ddlCategory.SelectedValue.ToString() + "&aid=" + id.ToString();
                    string filename = "Help_" + ddlCategory.SelectedValue.ToString() + "_" + id.ToString();
                    Utils.CreateHtml(url, filename, "helps/");
                    // oldCategoryID is 0 when adding, so this runs only for an edit that changed
                    // the category.
                    if (oldCategoryID != 0 && oldCategoryID.ToString() != ddlCategory.SelectedValue.ToString())
                        Utils.CreateHtml("http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder + "HelpList.aspx?id=" + oldCategoryID.ToString(), "Help_" + oldCategoryID.ToString(), "helps/");
                    url = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder + "HelpList.aspx?id=" + ddlCategory.SelectedValue.ToString();
                    filename = "Help_" + ddlCategory.SelectedValue.ToString();
                    Utils.CreateHtml(url, filename, "helps/");
                }
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Editing returns to the list; adding reloads an empty add form.
            if (Request.QueryString["ArticleID"] != null)
            {
                Response.Redirect("Help.aspx");
            }
            else
            {
                Response.Redirect("HelpAdd.aspx");
            }
        }
	}
}
