/*
 * Renders the top two levels of the category tree. On the first request BindLeftNavTopCategory
 * loads the category table, from the cache key dtCategories or from CategoryDB. It binds every
 * ParentID 0 category to rptTopCategory and keeps the table in dtCategories. Item templates can
 * then call GetSubCategory for each top category's children from that field, and GetCategoryHeadAD
 * for a category's HeadAd, which queries CategoryDB directly.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class LeftNavTop2Level : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        /// <summary>
        /// Filled by BindLeftNavTopCategory and read by GetSubCategory. It has no columns until
        /// then, so the bind must run first in the request.
        /// </summary>
        public DataTable dtCategories = new DataTable();
        protected Repeater rptSubCategory;
        protected Repeater rptTopCategory;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
            if (!IsPostBack)
            {
                this.BindLeftNavTopCategory();
            }
        }

        //获取当前类别头部广告
        public string GetCategoryHeadAD(string catID)
        {
            // catID is parsed as int, so a non-numeric value throws. Each call loads the full
            // category details to return HeadAd.
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            return cdb.GetCategoryDetails(int.Parse(catID)).HeadAd;
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Unlike LeftNav, this ignores the query string and always shows every top-level category.
        /// </summary>
        public void BindLeftNavTopCategory()
        {
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            //获取缓存，如不存在或为空则刷新缓存
            string cacheName = "dtCategories";
            // The key "dtCategories" differs in case from the one LeftNav uses. An empty cached
            // table counts as missing and is reloaded.
            MeltaRo.Utility.Cache cache = new MeltaRo.Utility.Cache(cacheName);
            if (cache.CheckCache(cacheName) == false || cache.Values.Rows.Count == 0)
            {
                this.dtCategories = cdb.GetSortCategories(0, false, false, true, true, false);
                cache.Values = dtCategories;
            }
            else
            {
                this.dtCategories = cache.Values;
            }
            // Top-level categories are the rows with ParentID 0, copied below into a new
            // five-column table for the repeater.
            DataRow[] topRows = this.dtCategories.Select("ParentID=0");
            DataTable dtNewTopCategory = new DataTable();
            dtNewTopCategory.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dtNewTopCategory.Columns.Add(new DataColumn("Name", typeof(string)));
            dtNewTopCategory.Columns.Add(new DataColumn("Logo", typeof(string)));
            dtNewTopCategory.Columns.Add(new DataColumn("ProductNum", typeof(int)));
            dtNewTopCategory.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));

            for (int i = 0; i < topRows.Length; i++)
            {
                DataRow newRow = dtNewTopCategory.NewRow();
                newRow["CategoryID"] = topRows[i]["CategoryID"];
                newRow["Name"] = topRows[i]["Name"];
                newRow["Logo"] = topRows[i]["Logo"];
                newRow["ProductNum"] = topRows[i]["ProductNum"];
                newRow["CategoryNo"] = topRows[i]["CategoryNo"];
                dtNewTopCategory.Rows.Add(newRow);
            }
            this.rptTopCategory.DataSource = dtNewTopCategory;
            this.rptTopCategory.DataBind();
        }

        /// <summary>
        /// Returns the children of parentID in the same five-column shape, read from the table
        /// loaded by BindLeftNavTopCategory. For example, "7" gives the rows whose ParentID is 7,
        /// or an empty table when there are none.
        /// </summary>
        public DataTable GetSubCategory(string parentID)
        {
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dt.Columns.Add(new DataColumn("Name", typeof(string)));
            dt.Columns.Add(new DataColumn("Logo", typeof(string)));
            dt.Columns.Add(new DataColumn("ProductNum", typeof(int)));
            dt.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));
            DataRow[] drCategories = this.dtCategories.Select("ParentID=" + parentID);
            for (int i = 0; i < drCategories.Length; i++)
            {
                DataRow newRow = dt.NewRow();
                newRow["CategoryID"] = drCategories[i]["CategoryID"];
                newRow["Name"] = drCategories[i]["Name"];
                newRow["Logo"] = drCategories[i]["Logo"];
                newRow["ProductNum"] = drCategories[i]["ProductNum"];
                newRow["CategoryNo"] = drCategories[i]["CategoryNo"];
                dt.Rows.Add(newRow);
            }


            return dt;
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
