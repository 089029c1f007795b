/*
 * Adds or edits a help category, choosing the mode by whether "CategoryID" is in the query string.
 * In edit mode, the first load fills the form from the stored ArticleCategoryDetails. Saving
 * checks that the name is present, then updates or adds through ArticleCategoryDB with the fixed
 * type argument 4. An update re-reads the stored record so its Number and Sort carry over
 * unchanged. Cancel goes back to the list when editing, or to a blank add form when adding.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    public class HelpCategoryAdd : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1; 
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtUrl;
        protected System.Web.UI.WebControls.DropDownList ddlInNav;
        protected System.Web.UI.WebControls.DropDownList ynNewWindow;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;
        /// <summary>
        /// This one instance is shared by BindDetail and btnSave_Click within a request.
        /// </summary>
        ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.HelpCategory);
            if (!IsPostBack)
            {

                if (Request.QueryString["CategoryID"] != null)
                {
                    // The form is filled only on first load, so postbacks keep what the admin
                    // typed instead of overwriting it with stored values.
                    BindDetail();
                }
            }
        }
        private void BindDetail()
        {
            lbTitle.Text = "帮助类别编辑";
            // int.Parse throws a FormatException when CategoryID is present but not a number.
            int CategoryID = int.Parse(Request.QueryString["CategoryID"]);
            ArticleCategoryDetails cateDetail = articleCategoryDB.GetArticleCategoryDetails(CategoryID);
            txtName.Text = cateDetail.CategoryName;
     
            txtUrl.Text = cateDetail.Url;
            // A true NewWindow selects "1", and false selects "0", matching the values that
            // btnSave_Click reads back.
            ynNewWindow.SelectedValue = cateDetail.NewWindow ? "1" : "0";
            // Any exception from setting SelectedValue (a Status with no matching item) is caught
            // and ignored. The dropdown keeps its default selection, and the rest of the form
            // still shows.
            try
            {
                ddlInNav.SelectedValue = cateDetail.Status.ToString();

            }
            catch { }

        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }
        private void InitializeComponent()
        {

        }
        #endregion

 

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
  
                  // Only an empty box is rejected: the check uses the untrimmed text, while the
                  // value saved below is trimmed.
                  if (this.txtName.Text == "")
                    {
                        Utils.ShowMsg2(this, "分类名必须填写");
                    }
                    else
                    {

                        if (Request.QueryString["CategoryID"] != null)
                        {
                            int CategoryID = int.Parse(Request.QueryString["CategoryID"]);
                            // The stored record is read again only to pass its current Number and
                            // Sort through unchanged.
                            ArticleCategoryDetails cateDetail = articleCategoryDB.GetArticleCategoryDetails(CategoryID);
                            articleCategoryDB.UpdateArticleCategory(CategoryID, this.txtName.Text.Trim(), 4, this.txtUrl.Text.Trim(), this.ynNewWindow.SelectedItem.Value == "1" ? true : false, "", "", cateDetail.Number, cateDetail.Sort,int.Parse(ddlInNav.SelectedValue));
                        }
                        else
                        {
                            // A new category gets 0 in the position where an update passes the
                            // stored Number, and the dropdown value is parsed as its status.
                            articleCategoryDB.AddArticleCategory(this.txtName.Text.Trim(), 4, this.txtUrl.Text.Trim(), this.ynNewWindow.SelectedItem.Value == "1" ? true : false, "", "", 0, int.Parse(ddlInNav.SelectedValue));
                        }
                        ConfigDB ConfigDB = new ConfigDB();


                        Utils.ShowMsg2(this, "操作成功!");
                    }

        }
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["CategoryID"] != null)
            {
                // When editing, cancel returns to the category list; when adding, it reloads an
                // empty add form.
                Response.Redirect("HelpCategory.aspx");
            }
            else
            {
                Response.Redirect("HelpCategoryAdd.aspx");
            }

        }

    }
}
