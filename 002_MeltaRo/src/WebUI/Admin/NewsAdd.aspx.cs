/*
 * Creates a news article, or edits one when the NewsID query string is present, from a form of
 * title, keywords, author, source, rich-text body, category, flags and an optional picture.
 * Page_Load reloads the NewsDetails into the news field on every request, postbacks included,
 * because btnSave_Click keeps the existing picture name from it and BindNewsCategoryList
 * preselects its category. On save, the article goes through NewsDB.AddNews or UpdateNews. Then,
 * if config.html is set, a static page News_{id} is generated in articles/, the same name
 * NewsCategory deletes when a category is removed.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Data.SqlClient;
using System.Text.RegularExpressions;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class NewsAdd : AdminBase
	  {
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
      protected System.Web.UI.WebControls.CheckBox ckIsFormatRed;

      NewsDB newsDB = new NewsDB();
      NewsDetails news = new NewsDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
      // The editor's image gallery points at the upload folder under the VirtualDir setting plus
      // config.Path.
      ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";			
      			
			if(Request.QueryString["NewsID"] != null){
        news=newsDB.GetNewsDetails(int.Parse(Request.QueryString["NewsID"]));
        lblAction.Text="编辑";
      }
		
			if (!IsPostBack)
			{
        if(Request.QueryString["NewsID"] != null){
          // Tags are stripped because a red title is stored wrapped in markup: a stored "<font
          // color=red><b>Hi</font></b>" shows as "Hi", and the checkbox below restores the red
          // flag.
          txtTitle.Text = Regex.Replace(news.Title, "<[^>]*?>","");
          txtKeys.Text = news.Keys;
          cbxIsBest.Checked = news.IsBest;
          cbxIsTop.Checked = news.IsTop;
          txtAuthor.Text = news.Writer;
          txtFrom.Text = news.ArticleFrom; 
          ftbContent.Text = news.Content;
                    if (news.isFormatRed == 1) ckIsFormatRed.Checked = true;
        }
       
        BindNewsCategoryList();
			}
		}

		private void BindNewsCategoryList()
		{
			NewsCategoryDB ncDB = new NewsCategoryDB();
			ddlNewsCategories.Items.Clear();
      DataTable dt;
      dt = ncDB.GetSortCategories(true);
          
			for (int i=0; i<dt.Rows.Count; i++)
			{
				string strPrefix = "";
				// Each depth level adds one full-width space, so a depth-2 category named Sports
				// appears as two spaces, then "├Sports", with its CategoryID as the value.
				for (int j=0; j<(int)dt.Rows[i]["Depth"]; j++)
					strPrefix += "　";
				ListItem li = new ListItem(strPrefix+"├"+dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
				ddlNewsCategories.Items.Add(li);
        // Preselection happens only when editing, using the category of the article loaded in
        // Page_Load.
        if((Request.QueryString["NewsID"] != null) && (dt.Rows[i]["CategoryID"].ToString() == news.CategoryID.ToString()))
            li.Selected = true;
			}
			dt.Clear();
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
			
		private void InitializeComponent()
		{    
      btnSave.Click += new System.EventHandler(btnSave_Click);
      btnBack.Click += new System.EventHandler(btnBack_Click);
      this.Load += new System.EventHandler(Page_Load);
		}
    
    #region --- btnSave_Click 添加新闻  --------------------------------

    private void btnSave_Click(object sender, System.EventArgs e)
    {
      int newsID=0;
      
      string title = txtTitle.Text.Trim();
      // The empty check runs on the trimmed text before any markup is added, so a whitespace-only
      // title is rejected.
      if(title=="")
      {
        WebUtils.ShowMsg2( this,"请输入文章标题");
        return;
      }

      
       int isFormatRed = 0;

       if (ckIsFormatRed.Checked)
       {
          isFormatRed = 1;
         // The markup becomes part of the saved title; isFormatRed is stored too, so the edit form
         // can tick the checkbox again.
         title = "<font color=red><b>" + title + "</font></b>";
       }
     

      string keys = txtKeys.Text.Trim(); 
      int categoryID = int.Parse(ddlNewsCategories.SelectedValue);
      NewsCategoryDB ncDB = new NewsCategoryDB();
      // The category name is looked up and saved next to the ID.
      string categoryName=ncDB.GetNewsCategoryDetails(categoryID).CategoryName;
      bool isTop = cbxIsTop.Checked;
      bool isBest = cbxIsBest.Checked;
      string author = txtAuthor.Text.Trim();
      string articleFrom = txtFrom.Text.Trim();
      string content = ftbContent.Text;
      // An edit keeps the current image unless a new file is uploaded; a new article starts with
      // none.
      string image = Request.QueryString["NewsID"] != null ? news.images : "";

      HttpPostedFile postedFile = File1.PostedFile;
      if (postedFile.ContentLength>0)
      {
        // The extension test is case-insensitive and accepts only .gif and .jpg; anything else
        // returns before the file or the article is saved.
        if (System.IO.Path.GetExtension(postedFile.FileName).ToLower() != ".gif" && System.IO.Path.GetExtension(postedFile.FileName).ToLower() != ".jpg")
        {
          WebUtils.ShowMsg2( this,"图片只支持.gif或者.jpg格式");
          return;
        }
        // The stored name is a 12-digit yyMMddhhmmss timestamp followed by the uploaded file's own
        // name.
        image =DateTime.Now.ToString("yyMMddhhmmss")+System.IO.Path.GetFileName(postedFile.FileName);
        File1.PostedFile.SaveAs(Server.MapPath("../"+config.Path+"Upload/uploadfiles/")+image);
      }
      
      if(Request.QueryString["NewsID"] != null)
      {
        newsID= int.Parse(Request.QueryString["NewsID"]);
        // The existing ID is kept so the static page is regenerated under the same News_{id} name.
        newsDB.UpdateNews(int.Parse(Request.QueryString["NewsID"]), title, content, categoryID, categoryID, categoryName, image, DateTime.Now, author, articleFrom, 1, keys, true, false, isTop, true, WebUtils.CurrentUser.Name, isBest, true, 0, isFormatRed);
      }
      else{
        // AddNews returns the new ID, which names the static page below.
        newsID =  newsDB.AddNews(title, content, categoryID, categoryID, categoryName, image, DateTime.Now, author, articleFrom, 1, keys, true, false, isTop, true, WebUtils.CurrentUser.Name, isBest, true, 0, isFormatRed);
      }

      //生成静态页面
      if(config.html!=""){
        // The page is rendered from the NewsShow.aspx URL and saved as News_{id} under articles/,
        // so ID 42 gives News_42.
        string linkUrl=webSite+"NewsShow.aspx?NewsID="+ newsID.ToString();
        string html="News_"+newsID.ToString();
        WebUtils.CreateHtml(linkUrl,html,"articles/");
      }

      // The message and redirect are written as script; the response is not ended here.
      Response.Write(WebUtils.ShowMsg("操作成功"));
      Response.Write(WebUtils.Redirect("News.aspx"));

    }

    #endregion

    #region --- btnBack_Click 返回  ------------------------------------

    private void btnBack_Click(object sender, System.EventArgs e)
    {
      Response.Redirect("News.aspx");
    }

    #endregion

  }
}
