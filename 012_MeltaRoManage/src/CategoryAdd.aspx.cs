/*
 * Creates or edits a product category. On first load Page_Load reads the category named by the
 * CategoryID query value into the category field. It then fills the parent, product type, brand
 * and news category lists, each of which uses that field to preselect the current value.
 * btnSave_Click builds a new CategoryDetails from the form and passes it to CategoryDB's add or
 * update method, which report success through a ref code and message. After saving it drops the
 * cached category table and, when static pages are on, regenerates the index page and clears most
 * of the cache.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using FreeTextBoxControls;

namespace MeltaRo.Manage
{

    public partial class CategoryAdd : AdminBase
    {
        /// <summary>
        /// This is filled only on the first, non-postback load in edit mode. On a postback it is a
        /// freshly constructed object, so any values btnSave_Click reads from it are its defaults.
        /// </summary>
        private CategoryDetails category = new CategoryDetails();

        /// <summary>
        /// Holds a cache key, a type and a count, with the count kept as a string and exposed
        /// read-only.
        /// </summary>
        public class CachedItem
        {
            private string _cacheKey;
            private string _cacheType;
            private string _count;

            public CachedItem() { }
            public CachedItem(string key, string type, int count)
            {
                CacheKey = key;
                CacheType = type;
                // The count is fixed at construction, so Count for new CachedItem(k, t, 5) is "5".
                _count = count.ToString();
            }

            /// <summary>
            /// Chains with a count of zero, so Count reads "0".
            /// </summary>
            public CachedItem(string key, string type)
                : this(key, type, 0)
            {

            }

            public string CacheKey
            {
                get { return _cacheKey; }
                set { _cacheKey = value; }
            }
            public string CacheType
            {
                get { return _cacheType; }
                set { _cacheType = value; }
            }
            public string Count
            {
                get { return _count; }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            /* 检查是否有权限 */
            CheckPower(CurrentAdmin.Powers.ProductCategory);

            // The same toolbar layout and gallery path are applied to all three editors on every
            // request, postbacks included.
            ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            ftbAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            ftbLogo.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            ftbLogo.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            ftbTopAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
            ftbTopAD.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
            if (!IsPostBack)
            {
                if (Request.QueryString["CategoryID"] != null)
                {
                    lblAction.Text = "修改";
                    CategoryDB cat = new CategoryDB();
                    category = cat.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
                    txtName.Text = category.Name;
                    txtProductPageSize.Text = category.ProductPageSize.ToString();
                    // Index 0 stands for true and index 1 for false in both yes/no lists.
                    ynInBar.SelectedIndex = category.InBar ? 0 : 1;
                    ynInNav.SelectedIndex = category.InNav ? 0 : 1;
                    ftbLogo.Text = category.Logo;
                    ftbAD.Text = category.ProductAd;
                    ftbTopAD.Text = category.HeadAd;
                    txtScoreRate.Text = category.ScoreRate.ToString();

                    // The category's own brands are listed only in edit mode, since the lookup
                    // needs the CategoryID.
                    BindCatBrand();
                }
                else
                {
                    // New categories default to not being in the bar, being in the navigation, and
                    // using the site's configured product page size.
                    ynInBar.SelectedIndex = 1;
                    ynInNav.SelectedIndex = 0;
                    txtProductPageSize.Text = config.ProductPageSize.ToString();
                }

                // These binders run after the category has been loaded so that their preselection
                // can compare against it.
                BindParentCategory();

                BindPdtType();

                BindAllBrands();

                BindNewsCat();
            }
        }

        private void BindPdtType()
        {
            ddlPdtType.Items.Clear();
            // The placeholder has the value "0", which btnSave_Click parses as the type ID when
            // nothing is chosen.
            ddlPdtType.Items.Add(new ListItem("选择商品类型", "0"));

            PdtTypeDB pdtType = new PdtTypeDB();
            SqlDataReader dr = pdtType.GetTypes();
            while (dr.Read())
            {
                // Column 0 is the type ID and column 1 is its name.
                ListItem item = new ListItem(dr.GetString(1), dr.GetInt32(0).ToString());
                ddlPdtType.Items.Add(item);
                if (Request.QueryString["CategoryID"] != null)
                {
                    if (dr.GetInt32(0) == category.TypeID)
                        item.Selected = true;
                }
            }
            dr.Close();
        }

        private void BindParentCategory()
        {
            ddlCategory.Items.Clear();
            CategoryDB cat = new CategoryDB();
            DataTable dt = cat.GetSortCategories(0, true, false, false, false, false, false);

            // A parent ID of "0" means the category is saved as a top-level one.
            ListItem li = new ListItem("作为一级分类", "0");
            ddlCategory.Items.Add(li);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string spaceText = "";
                // Each level of Depth adds one full-width space before the branch mark. A row at
                // Depth 2 shows two spaces, then "├", then its name.
                for (int depth = 0; depth < (int)dt.Rows[i]["Depth"]; depth++)
                {
                    spaceText += "　";
                }
                li = new ListItem(spaceText + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(li);

                if (Request.QueryString["CategoryID"] != null)
                {
                    // Preselection matches the row's CategoryNo against the category's ParentNo,
                    // while the item value stays the CategoryID that is posted back as the parent.
                    if (dt.Rows[i]["CategoryNo"].ToString() == category.ParentNo.ToString())
                        li.Selected = true;
                }

            }
            dt.Clear();
        }

        private void BindAllBrands()
        {
            DataSet ds = new MeltaRo.Utility.BrandDB().GetBrandsBySort();
            ListItem li = new ListItem();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // The list is not cleared first; it is only filled once, on the first load.
                li = new ListItem(ds.Tables[0].Rows[i]["BrandName"].ToString(), ds.Tables[0].Rows[i]["BrandID"].ToString());
                lbxBrands.Items.Add(li);
            }
        }

        private void BindCatBrand()
        {
            // The CategoryID query value is passed through as given.
            SqlDataReader reader = new BrandDB().GetBrandByCat(Request.QueryString["CategoryID"]);
            ListItem li = new ListItem();
            while (reader.Read())
            {
                li = new ListItem(reader["BrandName"].ToString(), reader["BrandID"].ToString());
                lbxCatBrands.Items.Add(li);
            }
            reader.Close();

        }

        private void BindNewsCat()
        {
            ddlNewsCat.Items.Clear();
            NewsCategoryDB cat = new NewsCategoryDB();
            DataTable dt = cat.GetSortCategories(true);

            ListItem li = new ListItem("关联新闻分类", "0");
            ddlNewsCat.Items.Add(li);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string spaceText = "";
                for (int depth = 0; depth < (int)dt.Rows[i]["Depth"]; depth++)
                {
                    spaceText += "　";
                }
                li = new ListItem(spaceText + "├" + dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlNewsCat.Items.Add(li);

                if (Request.QueryString["CategoryID"] != null)
                {
                    // Here the match is on CategoryID against the category's NewsCatID.
                    if (dt.Rows[i]["CategoryID"].ToString() == category.NewsCatID.ToString())
                        li.Selected = true;
                }

            }
            dt.Clear();
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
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

            CategoryDetails categoryDetails = new CategoryDetails();

            if (txtName.Text == "")
                Utils.ShowMsg2(this, "分类名必须填写");
            else
            {

                int typeId = int.Parse(ddlPdtType.SelectedValue.Trim());
                // The selected category brands and the category ID are read through
                // Utils.ReqStrParams with defaults "" and "-1". The "-1" default is what later
                // selects the add branch.
                string strbxCatBrands = Utils.ReqStrParams("lbxCatBrands", "");
                string categoryId = Utils.ReqStrParams("CategoryID", "-1");
                categoryDetails.Name = txtName.Text.Trim();
                categoryDetails.TypeID = typeId;
                categoryDetails.BrandIDs = strbxCatBrands;
                categoryDetails.CategoryID = int.Parse(categoryId);


                categoryDetails.Name = txtName.Text.Trim();
                categoryDetails.TypeID = typeId;

                categoryDetails.CanAdd = true;
                // This parse and the later parses of the news category and score rate throw on
                // empty or non-numeric input.
                categoryDetails.ProductPageSize = int.Parse(txtProductPageSize.Text.Trim());
                // Only the value "1" counts as yes in both lists.
                categoryDetails.InBar = (ynInBar.SelectedValue.Trim() == "1") ? true : false;
                categoryDetails.InNav = (ynInNav.SelectedValue.Trim() == "1") ? true : false;

                categoryDetails.PicsAndCSS = "";
                categoryDetails.Logo = ftbLogo.Text.Trim();
                categoryDetails.ProductAd = ftbAD.Text.Trim();
                
                categoryDetails.HeadAd = ftbTopAD.Text.Trim();

                categoryDetails.Child = category.Child;
                categoryDetails.BrandIDs = strbxCatBrands;
                categoryDetails.NewsCatID = int.Parse(ddlNewsCat.SelectedValue.Trim());
                categoryDetails.ScoreRate = float.Parse(txtScoreRate.Text.Trim());

                string iparentId = ddlCategory.SelectedValue.Trim();
                // CategoryDB sets i and msg through ref. The code treats i equal to 0 as success
                // and shows msg either way.
                int i = 1;
                string msg = "";
                if (categoryId == "-1")
                {
                    CategoryDB.AddCategory(int.Parse(iparentId), categoryDetails, CurrentAdmin.AdminID, CurrentAdmin.AdminName, CurrentAdmin.RealName, Utils.GetIP(), ref i, ref msg);
                    if (i == 0)
                    {
                        Response.Write(Utils.ShowMsg(msg));
                        Response.Write(Utils.Redirect("Category.aspx"));

                    }
                    else
                    {
                        // A failed add only shows the message. Unlike a failed update it does not
                        // return, so the cache clearing below still runs.
                        Response.Write(Utils.ShowMsg(msg));
                    }
                }
                else
                {
                    CategoryDB.UpdateCategory(int.Parse(iparentId), categoryDetails, CurrentAdmin.AdminID, CurrentAdmin.AdminName, CurrentAdmin.RealName, Utils.GetIP(), ref i, ref msg);
                    if (i == 0)
                    {
                        Response.Write(Utils.ShowMsg(msg));
                        // A "from" query value means the page is shown inside a frame of a list
                        // page. The script hides the frmModify element in the parent document,
                        // shows its other siblings except loadingContainer, and calls the parent's
                        // BindList to reload the current page of the category list.
                        if (Request.QueryString["from"] != null)
                        {
                            Response.Write("<script type=\"text/javascript\" src=\"inc/jquery.js\"></script>"
                                + "<script type=\"text/javascript\">"
                                + "$(document).ready(function(){"
                                + "$('#frmModify',window.parent.document).hide().siblings(':not(\"#loadingContainer\")').show();"
                                + "window.parent.BindList('type=GetCategoryList&PageSize=' + window.parent.PageSize + '&Page=' + window.parent.CurrentPage,0);"
                                + "})"
                                + "</script>");
                        }
                        else
                        {
                            Response.Write(Utils.Redirect("Category.aspx"));
                        }
                    }
                    else
                    {
                        Utils.ShowMsg2(this, msg);
                        return;
                    }
                }

                // This runs after any add and after a successful update, so the "dtcategories"
                // entry is no longer served from the cache.
                Cache.Remove("dtcategories");
                //创建静态页面

                if (config.Static)
                {
                    string href = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                    string url = "";
                    url = href + "Default.aspx";
                    Utils.CreateHtml(url, "Index", "");
                    RemoveAllCaches();
                }

                if (Request.QueryString["from"] != null)
                {
                    // Ends the response so that, in the framed case, the page markup is not
                    // rendered after the script.
                    Response.End();
                }
            }
        }

        private void RemoveAllCaches()
        {
            // Every cache entry whose key passes IncludeInList is removed. Each removal is wrapped
            // so that an error on one entry does not stop the loop.
            System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                try
                {
                    if (IncludeInList(CacheEnum.Key.ToString()))
                    {
                        Cache.Remove(CacheEnum.Key.ToString());
                    }
                }
                catch
                {

                }
            }

            try
            {
                string Filename;
                // The current time is written to allpages.txt under the configured CachePath,
                // creating the file if needed. BinaryWriter stores the string length-prefixed, and
                // any I/O failure is ignored.
                Filename = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                System.IO.FileStream fs = new System.IO.FileStream(Filename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter w = new System.IO.BinaryWriter(fs);
                w.Write(System.DateTime.Now.ToString());
                w.Close();
                fs.Close();
            }
            catch { }
        }

        private bool IncludeInList(string text)
        {
            // Keys starting with "ISAPIWo" or "System", compared case-insensitively over those
            // prefixes, are kept. For example, "SystemX" and "systemx" return false, while
            // "dtcategories" and "ShopConfig" return true.
            if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
                return false;
            else if (string.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;

            return true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("Category.aspx");
        }
    }
}
