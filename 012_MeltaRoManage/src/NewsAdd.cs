/*
 * Adds or edits a news article in the admin area, and a NewsID in the query string selects edit
 * mode in every step. Page_Load loads the existing record into the shared news field on every
 * request, so the save handler can keep its image. On first load it also fills the controls or
 * defaults the date, then lists the news categories. btnSave_Click checks the title and date,
 * stores an optional gif or jpg upload, and applies keyword-link replacements to the content. It
 * then updates or inserts the article, writes event logs and syncs related products from hidden
 * form fields. Finally it can generate a static page and sends the browser back to the news list.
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
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
namespace MeltaRo.Manage
{
	public class NewsAdd : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.CheckBox ckIsFormatRed;
		protected System.Web.UI.WebControls.TextBox txtKeys;
		protected System.Web.UI.WebControls.DropDownList ddlNewsCategories;
		protected System.Web.UI.WebControls.CheckBox cbxIsTop;
		protected System.Web.UI.WebControls.CheckBox cbxIsBest;
		protected System.Web.UI.WebControls.TextBox txtAuthor;
		protected System.Web.UI.WebControls.TextBox txtFrom;
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		protected System.Web.UI.WebControls.RadioButtonList rblPass;
		protected System.Web.UI.WebControls.TextBox txtDate;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnBack;

		protected System.Web.UI.WebControls.Repeater rptRltPdts;

		private NewsDB newsDB = new NewsDB();
		private NewsDetails news = new NewsDetails();
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Article);
			// The gallery path is built from the VirtualDir app setting plus config.Path, the same
			// upload/uploadfiles folder that btnSave_Click writes uploads into.
			ftbContent.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			ftbContent.RemoveServerNameFromUrls = false;

			if (Request.QueryString["NewsID"] != null)
			{
				// Loaded on postbacks as well, because btnSave_Click reads news.images and
				// BindNewsCategoryList compares against news.CategoryID.
				news = newsDB.GetNewsDetails(int.Parse(Request.QueryString["NewsID"]));
				lblAction.Text = "编辑";
			}
			if (!IsPostBack)
			{
				
				if (Request.QueryString["NewsID"] != null)
				{
					// Strips HTML tags because a red title is stored wrapped in markup. "<font
					// color=red><b>Sale</font></b>" shows as "Sale", and the ckIsFormatRed box
					// restores the wrapping on save.
					txtTitle.Text = Regex.Replace(news.Title,"<[^>]*?>","");
					txtKeys.Text = news.Keys;
					cbxIsBest.Checked = news.IsBest;
					cbxIsTop.Checked = news.IsTop;
					txtAuthor.Text = news.Writer;
					txtFrom.Text = news.ArticleFrom;
					ftbContent.Text = news.Content;
					txtDate.Text = news.AddTime.ToString("yyyy-MM-dd HH:mm");
					// Status 0 leaves the radio list on its markup default.
					if(news.Status != 0)
					{
						rblPass.SelectedValue = news.Status.ToString();
					}
					if(news.isFormatRed == 1)
					{
						ckIsFormatRed.Checked = true;
					}

					BindRltPdts(news.ArticleID);
				}
				else
				{
					//添加产品时,默认为当前时间
					txtDate.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
				}
				BindNewsCategoryList();
			}
		}

		/// <summary>
		/// 动态绑定信息类别列表
		/// </summary>
		private void BindNewsCategoryList()
		{
			NewsCategoryDB ncdb = new NewsCategoryDB();
			ddlNewsCategories.Items.Clear();
			DataTable dt = ncdb.GetSortCategories(true);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string pre = "";
				// Indents by one full-width space per Depth level, so a depth-2 category shows as
				// two spaces, then ├ and its name.
				for (int k = 0; k < (int)dt.Rows[i]["Depth"]; k++)
				{
					pre += "　";
				}
				ListItem item = new ListItem(pre + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
				ddlNewsCategories.Items.Add(item);
				if(Request.QueryString["NewsID"] != null)
				{
					// In edit mode, the article's current category is preselected.
					if(dt.Rows[i]["CategoryID"].ToString() == news.CategoryID.ToString())
					{
						item.Selected = true;
					}
				}
			}
			dt.Clear();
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

		/// <summary>
		/// 动态绑定类别列表
		/// </summary>
		public string BindCategories()
		{
			StringBuilder strOption = new StringBuilder();
			strOption.Append("<option value='0'>所有类别</option>");

			CategoryDB categoryDB = new CategoryDB();
			// Builds product-category options, prefixed with an "all" option whose value is 0,
			// using the same depth indentation as the news category list.
			DataTable dt = categoryDB.GetSortCategories(0, true, false, false, false, false, false);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string pre = "";
				for (int k = 0; k < (int)dt.Rows[i]["Depth"]; k++)
				{
					pre += "　";
				}
				strOption.Append("<option value='"+dt.Rows[i]["CategoryID"].ToString()+"'>");
				strOption.Append(pre+"├"+dt.Rows[i]["Name"].ToString());
				strOption.Append("</option>");

			}
			dt.Clear();
			return strOption.ToString();

		}

		/// <summary>
		/// 动态绑定品牌列表
		/// </summary>
		public string BindBrand(string categoryIDs)
		{
			StringBuilder strOption = new StringBuilder();
			strOption.Append("<option value='0'>所有品牌</option>");
			BrandDB brandDB = new BrandDB();
			// Options list the brands GetCatBrand returns for categoryIDs, after an "all" option
			// whose value is 0.
			SqlDataReader dr = brandDB.GetCatBrand(categoryIDs);

			while(dr.Read())
			{
				strOption.Append("<option value='"+dr["BrandID"]+"' >"+dr["BrandName"]+"</option>");
			}
			dr.Close();
			return strOption.ToString();
		}

		private void BindRltPdts(int newsID)
		{
			// Shows the products already linked to the article. The form's RltPID_* fields later
			// add or remove links.
			DataTable dt = new MeltaRo.Utility.NewsPdtDB().GetRltPdts(newsID);

			rptRltPdts.DataSource = dt;
			rptRltPdts.DataBind();
		}
		#region Button Click事件

		/// <summary>
		/// 保存新闻
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			int theid = 0;

			string title = txtTitle.Text.Trim();
			if (title == "")
			{
				Utils.ShowMsg2(this,"请输入文章标题");
				return;
			}

			DateTime auddate = DateTime.Now;
			try
			{
				// Reads the raw posted txtDate value. Any text DateTime.Parse rejects shows a
				// message and stops the save before anything is written.
				auddate = DateTime.Parse(Request.Form["txtDate"].Trim());
			}
			catch
			{
				Utils.ShowMsg2(this,"时间填写有误");
				return;
			}
			int bIsFormatRed = 0 ;
			//标题是否使用醒目的颜色
			if(ckIsFormatRed.Checked == true)
			{
				bIsFormatRed = 1;
				// The stored title carries the markup and bIsFormatRed records the choice.
				// Page_Load strips the tags again when editing.
				title = "<font color=red><b>" + title+"</font></b>";
			}
			string keys = txtKeys.Text.Trim();
			// Despite its name, brandid holds the selected news category ID and is passed in two
			// argument positions below. Its category name comes from the next lookup.
			int brandid = int.Parse(ddlNewsCategories.SelectedValue);
			NewsCategoryDB ncdb = new NewsCategoryDB();
			string priorityArticleCatTitle = ncdb.GetNewsCategoryDetails(brandid).CategoryName;
			//是否推荐
			bool bIsPriorityArticle = cbxIsTop.Checked;
			//是否精华
			bool bIsArticleofPDA = cbxIsBest.Checked;
			string sAuthor = txtAuthor.Text.Trim();
			string sArticleFrom = txtFrom.Text.Trim();

			// Holds the editor's content HTML. It goes to the save calls unchanged, while the
			// keyword-replaced copy in sb is passed as the last argument.
			String sSmallImageURL = ftbContent.Text;
			// Editing keeps the stored image unless a new file is uploaded. Adding starts with no
			// image.
			string sOriginalImageURL = Request.QueryString["NewsID"] != null ? news.images : "";
			int status = 0;
			HttpPostedFile objPostedFile = File1.PostedFile;
			if(objPostedFile.ContentLength >0)
			{
				// The extension check is case-insensitive, so "A.JPG" passes while ".png" stops
				// the save with a message.
				if(Path.GetExtension(objPostedFile.FileName).ToLower() != ".gif" 
					&& Path.GetExtension(objPostedFile.FileName).ToLower() != ".jpg")
				{
					Utils.ShowMsg2(this,"图片只支持.gif或者.jpg格式");
					return;
				}
				//原始图片地址
				sOriginalImageURL = DateTime.Now.ToString("yyMMddhhmmss") + Path.GetFileName(objPostedFile.FileName);

				// The saved name is a timestamp of year through second followed by the uploaded
				// file name, e.g. a timestamp plus "a.jpg", so repeated uploads of the same name
				// get distinct files.
				File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/uploadfiles/") + sOriginalImageURL);
			}

			if(rblPass.SelectedValue != "")
			{
				// With no radio selected, status stays 0.
				status = int.Parse(rblPass.SelectedValue);
			}

			//遍历关键字
			StringBuilder sb = new StringBuilder(sSmallImageURL);
			KeyLinkDB keyLinkDB = new KeyLinkDB();
			SqlDataReader dr = keyLinkDB.GetKeyLinks(1);
			while(dr.Read())
			{
				// Each keyword-link pair replaces every occurrence in the content, applied in
				// reader order. Text produced by one pair can therefore be matched by a later one.
				sb = sb.Replace(dr["Keywords"].ToString(),dr["NewKeywords"].ToString());
			}
			dr.Close();

			#region 修改
			if(Request.QueryString["NewsID"] != null)
			{
				theid = int.Parse(Request.QueryString["NewsID"]);

				//管理日志
				EventLogDB eventLogDB = new EventLogDB();
				eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,(int)InfoCategory.NewsManage,(int)EventLogType.UpdateInfo,"修改新闻:" + title,Request.UserHostAddress,DateTime.Now);

				// Re-read from the database before UpdateNews runs, so it still holds the stored
				// status and IsBest values for the comparisons below.
				NewsDetails oldNews = newsDB.GetNewsDetails(theid);
				if((oldNews.Status != status))
				{
					//管理日志
					eventLogDB = new EventLogDB();
					// Logged only when status changes. The message says approved when the new
					// status is 1 and not approved otherwise.
					eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,(int)InfoCategory.NewsManage,37,"修改新闻审核状态(" + title + "),当前状态改为:" + (status==1?"审核通过":"审核不通过"),Request.UserHostAddress,DateTime.Now);
				}
				if(!(oldNews.IsBest) && bIsArticleofPDA)
				{
					//管理日志
					eventLogDB = new EventLogDB();
					// Logged only when the article goes from not best to best. Clearing the flag
					// writes no entry.
					eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,(int)InfoCategory.NewsManage,38,"修改新闻为推荐状态:("+title+")",Request.UserHostAddress,DateTime.Now);
				}

				int u=newsDB.UpdateNews(int.Parse(Request.QueryString["NewsID"]),title,sSmallImageURL,brandid,brandid,priorityArticleCatTitle,sOriginalImageURL,auddate,sAuthor,sArticleFrom,1,keys,true,false,bIsPriorityArticle,true,CurrentAdmin.AdminName,bIsArticleofPDA,true,0, bIsFormatRed, status,sb.ToString());
				// Related products are synced only after a successful update, so a failed update
				// leaves existing links untouched.
				if(u>0)
				{
					MeltaRo.Utility.NewsPdtDB npDB = new NewsPdtDB();
					//先删除要删除的
					if(Request.Form["RltPID_deleted"] != null && Request.Form["RltPID_deleted"] != "")
						npDB.DeleteNewsPdt(theid,Request.Form["RltPID_deleted"]);
					//再添加要添加的
					if(Request.Form["RltPID_new"] != null && Request.Form["RltPID_new"] != "")
					{
						// IDs are comma-separated and each one goes through int.Parse, so a blank
						// or non-numeric item throws before the remaining ones are added.
						string[] pids = Request.Form ["RltPID_new"].Split(',');
						for(int i=0; i<pids.Length; i++)
							npDB.AddNewsPdt(theid,int.Parse(pids[i]));
					}
				}
			}
			#endregion

			#region 添加
			else
			{
				// AddNews returns the new article ID. The event log and product links are written
				// only when it is positive.
				theid = newsDB.AddNews(title,sSmallImageURL,brandid,brandid,priorityArticleCatTitle,sOriginalImageURL,auddate,sAuthor,sArticleFrom,1,keys,true,false,bIsPriorityArticle,true,CurrentAdmin.AdminName,bIsArticleofPDA,true,0, bIsFormatRed, status,sb.ToString());
				if(theid>0)
				{
					//管理日志
					EventLogDB eventLogDB = new EventLogDB();
					eventLogDB.AddEventLog(CurrentAdmin.AdminID,CurrentAdmin.AdminName,(int)InfoCategory.NewsManage,(int)EventLogType.AddInfo,"添加新闻:" + title,Request.UserHostAddress,DateTime.Now);
					//相关产品
					if(Request.Form["RltPID_curr"] != null && Request.Form["RltPID_curr"] != "")
					{
						MeltaRo.Utility.NewsPdtDB npDB = new NewsPdtDB();
						// For a new article, RltPID_curr holds the full set of products to link.
						string[] pids = Request.Form ["RltPID_curr"].Split(',');
						for(int i=0; i<pids.Length; i++)
							npDB.AddNewsPdt(theid,int.Parse(pids[i]));
					}
				}
			}
			#endregion

			//静态化该文章;
			if(config.Static == true)
			{
				// Regenerates the article's page by fetching NewsShow.aspx for this ID from the
				// current server name and ShopFolder, then storing it as News_{id} under
				// articles/.
				string strUrl ="http://"+Request.ServerVariables["server_name"]+"/" + ShopFolder + "NewsShow.aspx?NewsID="+theid;
				string fName = @"News_" + theid.ToString();
				Utils.CreateHtml(strUrl,fName,"articles/");
			}

			Response.Write(Utils.ShowMsg("操作成功"));
			// Returns to the list with the incoming Status, defaulting to "0", and with CatID when
			// one was given.
			Response.Write(Utils.Redirect("News.aspx?Status=" + (Request.QueryString["Status"] != null?Request.QueryString["Status"]:"0") + (Request.QueryString["CatID"] != null?"&CatID=" + Request.QueryString["CatID"]:"")));
		}

		#endregion

		/// <summary>
		/// 返回
		/// </summary>
		protected void btnBack_Click(object sender, EventArgs e)
		{
			// Unlike the save path, Status is passed without a default, so a missing value leaves
			// "Status=" empty.
			Response.Redirect("News.aspx?Status=" + Request.QueryString["Status"] + (Request.QueryString["CatID"] != null?"&CatID=" + Request.QueryString["CatID"]:""));
		}
	}
	//class
}
//namespace
