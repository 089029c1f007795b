/*
 * Creates a news article, or edits the one named by NewsID in the query string, with a rich text
 * editor for the body and an optional image upload. In edit mode the article is loaded on every
 * request, because both the first-load field filling and the save handler depend on it (for the
 * category selection and the existing image name). Saving validates the input and stores any
 * upload. It then calls UpdateNews or AddNews with the same argument list and resets category data
 * before returning to the news list.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using System.Configuration;
	using System.IO;
	using FreeTextBoxControls;
	using MeltaRo.Utility;

	/// <summary>
	///		NewsAdd 的摘要说明。
	/// </summary>
	public class NewsAdd : Page
	{
		private NewsDB			  		newsDB = new NewsDB();
		/// <summary>
		/// Holds empty details in add mode; Page_Load replaces them with the stored article
		/// whenever NewsID is present.
		/// </summary>
		private NewsDetails				news = new NewsDetails();

		#region 表单控件
		
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlNewsCategories;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtKeys;
		protected System.Web.UI.WebControls.TextBox txtAuthor;
		protected System.Web.UI.WebControls.TextBox txtFrom;
		protected System.Web.UI.WebControls.CheckBox cbxIsTop;
		protected System.Web.UI.WebControls.CheckBox cbxIsBest;
		protected System.Web.UI.WebControls.Button btnBack;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		#endregion

		// 事件处理程序

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The editor's image gallery is upload/uploadfiles appended directly to the VirtualDir
			// app setting, so that setting must end with a path separator.
			ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			if(Request.QueryString["NewsID"]!=null)
			{
				// Loaded on postbacks too, so btnSave_Click can keep news.images when no new file
				// is uploaded.
				news = newsDB.GetNewsDetails(int.Parse(Request.QueryString["NewsID"]));
				lblAction.Text = "编辑";
			}
			if(!IsPostBack)
			{
				if(Request.QueryString["NewsID"]!=null)
				{
					txtTitle.Text = news.Title;
					txtKeys.Text = news.Keys;
					cbxIsBest.Checked = news.IsBest;
					cbxIsTop.Checked = news.IsTop;
					txtAuthor.Text = news.Writer;
					txtFrom.Text = news.ArticleFrom;
					ftbContent.Text = news.Content;
				}
				// Runs after news is loaded, so the article's current category can be
				// pre-selected.
				BindNewsCategoryList();
			}
		}
		#endregion

		#region BindNewsCategoryList
		private void BindNewsCategoryList()
		{			
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			ddlNewsCategories.Items.Clear();
			DataTable dt = newsCategoryDB.GetSortCategories(true);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string temp = "";
				// Uses the same tree indentation as the news list: one full-width space per Depth
				// level before "├".
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					temp += "　";
				}
				System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(temp + "├" + dt.Rows[i]["CategoryName"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				ddlNewsCategories.Items.Add(li);
				// Only in edit mode is the article's CategoryID selected; in add mode the first
				// entry stays selected. There is no "all categories" entry here, so every value is
				// a real category ID.
				if(Request.QueryString["NewsID"]!=null && dt.Rows[i]["CategoryID"].ToString()==news.CategoryID.ToString())
					li.Selected = true;
			}
			dt.Clear();
		}
		#endregion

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
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region btnSave_Click
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			#region 获取过来的变量
			string Title = txtTitle.Text.Trim();
			if (Title == "" )
			{
				Response.Write(WebUtils.ShowMsg("请输入文章标题"));
				return;
			}
			string Keys  = txtKeys.Text.Trim();
			int catID = int.Parse(ddlNewsCategories.SelectedValue);
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			// The category name is looked up here and saved with the article alongside its ID.
			string catName = newsCategoryDB.GetNewsCategoryDetails(catID).CategoryName;
			bool	isTop   = cbxIsTop.Checked;	
			bool	isBest  = cbxIsBest.Checked;
			string	writer = txtAuthor.Text.Trim();
			string  from = txtFrom.Text.Trim();
            string Content = ftbContent.Text;
            // When editing, the existing image name is kept unless a new file replaces it; new
            // articles start with none.
            string images = (Request.QueryString["NewsID"] != null) ? news.images : "";

			HttpPostedFile photo_File = File1.PostedFile;
			if (photo_File.ContentLength>0) 
			{
                // A non-image upload stops the save before anything is written.
                if (!MeltaRo.Common.Utils.IsImage(photo_File))
                {
                    Response.Write(WebUtils.ShowMsg("只允许上传图片文件"));
                    return;
                }
                // The stored name is a timestamp prefix plus the original file name, with any
                // client path removed by GetFileName. The prefix keeps two uploads with the same
                // name from overwriting each other, unless they arrive within the same second.
                string strFileName = System.DateTime.Now.ToString("yyMMddhhmmss") + System.IO.Path.GetFileName(photo_File.FileName);
                images = strFileName;
				// The path is resolved relative to the Admin folder, so files land in
				// Upload/uploadfiles at the site level.
				File1.PostedFile.SaveAs(Server.MapPath ("../Upload/uploadfiles/") + strFileName );
			}
			#endregion
			if(Request.QueryString["NewsID"]!=null)
			{
				// catID is passed twice and the current time is used as the date, both here and in
				// AddNews; the logged-in user's name is recorded with the article.
				newsDB.UpdateNews(int.Parse(Request.QueryString["NewsID"]),Title,Content,catID,catID,catName,images,DateTime.Now,writer,from,1,Keys,true,false,isTop,true,WebUtils.CurrentUser.Name,isBest,true,0);
			}
			else
			{
				newsDB.AddNews(Title,Content,catID,catID,catName,images,DateTime.Now,writer,from,1,Keys,true,false,isTop,true,WebUtils.CurrentUser.Name,isBest,true,0);
			}
			// Category data is reset after every save, as it is after deletes on the news list.
			newsCategoryDB.ResetAllNewsCategories();
			Response.Write(WebUtils.ShowMsg("操作成功"));
			// The alert and the redirect are written as client script so the message shows before
			// navigating; Response.Redirect would send a redirect response without it.
			Response.Write(WebUtils.Redirect("News.aspx"));			
		}
		#endregion

		#region btnBack_Click
		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("News.aspx");
		}
		#endregion
	}
}
