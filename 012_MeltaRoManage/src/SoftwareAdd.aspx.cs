/*
 * Admin form that creates a software download record, or edits one when the query string carries
 * SoftID. Page_Load loads the record on every request. On the first request it also fills the text
 * boxes and builds the category, platform, level, licence, type and language lists, taking options
 * from comma-separated strings in the soft download config and selections from the record or from
 * defaults. btnSave_Click reads the controls back and calls UpdateSoftInfo or AddSoftInfo on
 * SoftInfoDB. For a new record it also calls UpdateSoftLinks, then writes a success message and a
 * redirect to Software.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// SoftwareAdd 的摘要说明。
    /// </summary>
    public class SoftwareAdd : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.TextBox txtSoftwareName;
        protected System.Web.UI.WebControls.TextBox txtSoftwareVersion;
        protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;
        protected System.Web.UI.WebControls.TextBox txtSoftSize;
        protected System.Web.UI.WebControls.RadioButton rbtKB;
        protected System.Web.UI.WebControls.RadioButton rbtMB;
        protected System.Web.UI.WebControls.CheckBoxList cblSystems;
        protected System.Web.UI.WebControls.RadioButtonList rblSoftwareLevel;
        protected System.Web.UI.WebControls.RadioButtonList rblLicenceType;
        protected System.Web.UI.WebControls.RadioButtonList rblSoftwareType;
        protected System.Web.UI.WebControls.CheckBoxList cbxSoftwareLanguages;
        protected System.Web.UI.WebControls.CheckBox cbxCommend;
        protected System.Web.UI.WebControls.CheckBox cbxTop;
        protected System.Web.UI.WebControls.TextBox txtAuthorWebsite;
        protected System.Web.UI.WebControls.TextBox txtAuthorEmail;
        protected System.Web.UI.WebControls.TextBox txtRegisterUrl;
        protected System.Web.UI.WebControls.TextBox txtImages;
        protected System.Web.UI.WebControls.TextBox txtLogo;
        protected System.Web.UI.WebControls.TextBox txtSoftwareDesc;
        protected System.Web.UI.WebControls.TextBox txtLinkNum;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnBack;
        protected System.Web.UI.WebControls.TextBox Textbox4;
        /// <summary>
        /// Shared by the Bind methods, each of which reads the config again through
        /// GetSoftDownConfig.
        /// </summary>
        SoftDownConfigDB softConfigDB = new SoftDownConfigDB();
        SoftInfoDB siDB = new SoftInfoDB();
        /// <summary>
        /// Stays an empty SoftInfoDetails when there is no SoftID; the Bind methods only read it
        /// after checking SoftID themselves.
        /// </summary>
        SoftInfoDetails softInfo = new SoftInfoDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["SoftID"] != null) {
                // Runs on postbacks too, ahead of the IsPostBack check; a non-numeric SoftID makes
                // int.Parse throw.
                softInfo = siDB.GetSoftInfoDetails(int.Parse(Request.QueryString["SoftID"]));
            }
            // 在此处放置用户代码以初始化页面
            if (!IsPostBack) {
                if (Request.QueryString["SoftID"] != null) {
                    txtSoftwareName.Text = softInfo.SoftName;
                    txtSoftwareDesc.Text = softInfo.Content;
                    txtSoftwareVersion.Text = softInfo.SoftVer;
                    txtSoftSize.Text = softInfo.SoftSize.ToString();
                    txtAuthorWebsite.Text = softInfo.SoftFrom;
                    txtAuthorEmail.Text = softInfo.AuthorEmail;
                    txtRegisterUrl.Text = softInfo.RegURL;
                    txtImages.Text = softInfo.Images;
                    txtLogo.Text = softInfo.SoftViewImg;
                    cbxCommend.Checked = softInfo.IsCommend;
                    cbxTop.Checked = softInfo.IsTop;
                    SoftLinkDB sldb = new SoftLinkDB();
                    // When editing, the link count box shows how many links the record has; for a
                    // new record it starts at 1.
                    txtLinkNum.Text = sldb.GetSoftLinkCount(softInfo.SoftID).ToString();
                }
                else {
                    txtLinkNum.Text = "1";
                }

                // The lists are built only on the first request; btnSave_Click relies on the
                // controls keeping their items and selections across the postback.
                BindSoftwareCategoryList();
                BindSoftwareSystem();
                BindSoftwareLevel();
                BindLicenceType();
                BindSoftwareType();
                BindSoftwareLanguage();
            }
        }

        #region 绑定软件类别
        /// <summary>
        /// Lists every category, indented by its Depth, and in edit mode preselects the one whose
        /// ID equals softInfo.CategoryID.
        /// </summary>
        private void BindSoftwareCategoryList()
        {
            SoftCategoryDB socategory = new SoftCategoryDB();
            ddlSoftCategories.Items.Clear();
            DataTable softcategoryTable = socategory.GetSortCategories(true);

            for (int i = 0; i < softcategoryTable.Rows.Count; i++) {
                string temp = "";
                // Depth must hold a boxed int, because the direct cast throws otherwise; Depth 2
                // gives two full-width spaces before the ├ marker and the name.
                for (int j = 0; j < (int)softcategoryTable.Rows[i]["Depth"]; j++) {
                    temp += "　"; //用全种空格隔开深度
                }
                ListItem categoryItem = new ListItem(temp + "├" + softcategoryTable.Rows[i]["CategoryName"].ToString(), softcategoryTable.Rows[i]["CategoryID"].ToString());
                ddlSoftCategories.Items.Add(categoryItem);

                if (Request.QueryString["SoftID"] != null) {
                    if (softcategoryTable.Rows[i]["CategoryID"].ToString() == softInfo.CategoryID.ToString()) {
                        categoryItem.Selected = true;
                    }
                }
            }
            // The table rows are cleared once the items are built, because only the ListItems are
            // needed after this point.
            softcategoryTable.Clear();
        }
        #endregion

        #region 绑定系统平台
        /// <summary>
        /// Options come from the config's System list; the checked ones come from DefaultSystem for
        /// a new record, or from the record's own System string when editing.
        /// </summary>
        private void BindSoftwareSystem()
        {
            cblSystems.Items.Clear();
            SoftDownConfigDetails softDownConfig = softConfigDB.GetSoftDownConfig();
            string[] softSystem = softDownConfig.System.Split(',');
            string[] defaultSystem = null;
            if (Request.QueryString["SoftID"] == null) {
                defaultSystem = softDownConfig.DefaultSystem.Split(',');
            }
            else {
                defaultSystem = softInfo.System.Split(',');
            }
            foreach (string softS in softSystem) {
                ListItem listItem = new ListItem(softS, softS);
                bool isCheck = false;
                foreach (string defaultS in defaultSystem) {
                    // Both sides are trimmed and lowercased, so a stored " a" still checks an
                    // option written "A"; the option text itself keeps its original spacing.
                    if (softS.Trim().ToLower() == defaultS.Trim().ToLower()) {
                        isCheck = true;
                    }
                }
                listItem.Selected = isCheck;
                cblSystems.Items.Add(listItem);
            }
        }
        #endregion

        #region 绑定软件级别
        private void BindSoftwareLevel()
        {
            rblSoftwareLevel.Items.Clear();
            // New records default to level 3; in edit mode a stored Rank outside 1 to 5 leaves no
            // item selected.
            int level = Request.QueryString["SoftID"] != null ? softInfo.Rank : 3;
            for (int i = 1; i < 6; i++) {
                ListItem listItem = new ListItem(i.ToString() + "星", i.ToString());
                if (i == level) {
                    listItem.Selected = true;
                }
                rblSoftwareLevel.Items.Add(listItem);
            }
        }
        #endregion

        #region 绑定软件授权类型
        private void BindLicenceType()
        {
            rblLicenceType.Items.Clear();
            SoftDownConfigDetails softDownConfig = softConfigDB.GetSoftDownConfig();
            string[] licenceTypes = softDownConfig.LicenceType.Split(',');
            string[] defaultLicenceTypes = null;
            if (Request.QueryString["SoftID"] == null) {
                // "".Split(',') yields a single empty string, so nothing is preselected for a new
                // record unless the config list itself contains an empty entry.
                defaultLicenceTypes = "".Split(',');
            }
            else {
                defaultLicenceTypes = softInfo.LicenceType.Split(',');
            }
            foreach (string licence in licenceTypes) {
                ListItem listItem = new ListItem(licence, licence);
                foreach (string lt in defaultLicenceTypes) {
                    // Unlike the platform list, this match lowercases without trimming, so stored
                    // values must match the spacing of the config entries exactly.
                    if (lt.ToLower() == licence.ToLower()) {
                        listItem.Selected = true;
                    }
                }
                rblLicenceType.Items.Add(listItem);
            }
        }
        #endregion


        #region 绑定软件类型
        /// <summary>
        /// Follows the BindLicenceType pattern, using the config SoftwareType list and the record's
        /// SoftType.
        /// </summary>
        private void BindSoftwareType()
        {
            rblSoftwareType.Items.Clear();
            SoftDownConfigDetails softDownConfig = softConfigDB.GetSoftDownConfig();
            string[] softwareTypes = softDownConfig.SoftwareType.Split(',');
            string[] defaultSoftwareTypes = null;
            if (Request.QueryString["SoftID"] == null) {
                defaultSoftwareTypes = "".Split(',');
            }
            else {
                defaultSoftwareTypes = softInfo.SoftType.Split(',');
            }
            
            foreach (string soft in softwareTypes) {
                ListItem listItem = new ListItem(soft, soft);
                foreach (string lt in defaultSoftwareTypes) {
                    if (lt.ToLower() == soft.ToLower()) {
                        listItem.Selected = true;
                    }
                }
                rblSoftwareType.Items.Add(listItem);
            }
        }

        #region 绑定软件语言
        /// <summary>
        /// Follows the same pattern with SoftwareLanguage and the record's Lang; because this is a
        /// CheckBoxList, several languages can be checked at once.
        /// </summary>
        private void BindSoftwareLanguage( )
        {
            cbxSoftwareLanguages.Items.Clear();
            SoftDownConfigDetails softDownConfig = softConfigDB.GetSoftDownConfig();
            string[] softwareLanguages = softDownConfig.SoftwareLanguage.Split(',');
            string[] defaultSoftwareLanguages = null;
            if (Request.QueryString["SoftID"] == null) {
                defaultSoftwareLanguages = "".Split(',');
            }
            else {
                defaultSoftwareLanguages = softInfo.Lang.Split(',');
            }

            foreach (string soft in softwareLanguages) {
                ListItem listItem = new ListItem(soft, soft);
                foreach (string lt in defaultSoftwareLanguages) {
                    if (lt.ToLower() == soft.ToLower()) {
                        listItem.Selected = true;
                    }
                }
                cbxSoftwareLanguages.Items.Add(listItem);
            }
        }
        #endregion
        #endregion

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
            SoftCategoryDB socategory = new SoftCategoryDB();

            string softName = txtSoftwareName.Text.Trim();
            string softVer = txtSoftwareVersion.Text.Trim();
            int categoryID = int.Parse(ddlSoftCategories.SelectedValue);
            // The category name is looked up again from the selected ID and saved alongside it.
            string categoryName = socategory.GetSoftCategoryDetails(categoryID).CategoryName;
            // The size box is read as KB unless the MB radio is checked, in which case it is
            // multiplied by 1024; e.g. 3 with MB is saved as 3072. An empty or non-numeric entry
            // makes int.Parse throw.
            int softSize = rbtMB.Checked ? int.Parse(txtSoftSize.Text.Trim()) * 1024 : int.Parse(txtSoftSize.Text.Trim());
            string system = "";
            foreach (ListItem li in cblSystems.Items) {
                if (li.Selected) {
                    system += li.Text + ",";
                }
            }
            // Drops the trailing comma from the joined list, so checking A and B gives "A,B" and
            // checking nothing gives an empty string.
            system = system.Length > 0 ? system.Remove(system.Length - 1, 1) : "";

            // int.Parse throws if no level is selected, which a new record avoids because level 3
            // is preselected; licence and type give an empty string when nothing is selected.
            int rank = int.Parse(rblSoftwareLevel.SelectedValue);
            string licenceType = rblLicenceType.SelectedValue.Trim();
            string softType = rblSoftwareType.SelectedValue.Trim();

            string lang = "";
            foreach (ListItem li in cbxSoftwareLanguages.Items) {
                if (li.Selected) {
                    lang += li.Text + ",";
                }
            }
            lang = lang.Length > 0 ? lang.Remove(lang.Length - 1, 1) : "";


            bool isCommend = cbxCommend.Checked;
            bool isTop = cbxTop.Checked;
            string authorWebSite = txtAuthorWebsite.Text;
            string authorEmail = txtAuthorEmail.Text;
            string regUrl = txtRegisterUrl.Text;
            string picture = txtImages.Text;
            string logo = txtLogo.Text;
            string content = txtSoftwareDesc.Text;

            //服务器上的数据保存处理
            SoftInfoDB softDB = new SoftInfoDB();

            // Edit mode updates the record named by SoftID in the query string and stores the
            // current admin's name with it.
            if (Request.QueryString["SoftID"] != null) {
                softDB.UpdateSoftInfo(int.Parse(Request.QueryString["SoftID"]), softName, softVer, content, picture, logo, authorWebSite, licenceType,
                        lang, softType, softSize, system, rank, CurrentAdmin.AdminName, isCommend, isTop,
                        categoryID, categoryName, regUrl, authorEmail);
            }
            else {
                // AddSoftInfo returns the new ID, which UpdateSoftLinks then receives together
                // with the temporary ID from ShoppingCartDB.GetTempID; edits skip this step.
                int softID = softDB.AddSoftInfo(softName, softVer, content, picture, logo, authorWebSite, licenceType, lang,
                        softType, softSize, system, rank, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0, DateTime.Now, 0, CurrentAdmin.AdminName, true, isCommend, 50, 0, isTop,
                        0, categoryID, categoryName, regUrl, authorEmail, 1);
                SoftLinkDB linkDB = new SoftLinkDB();
                ShoppingCartDB shoppingCart = new ShoppingCartDB();
                linkDB.UpdateSoftLinks(softID, shoppingCart.GetTempID());
            }

            // The message and the redirect come from Utils and are written into the response
            // output, whereas btnBack_Click redirects on the server at once.
            Response.Write(Utils.ShowMsg("操作成功"));
            Response.Write(Utils.Redirect("Software.aspx"));
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("Software.aspx");
        }
    }
}
