/*
 * Builds the left category navigation from a category table cached under the key dtcategories. On
 * the first request Page_Load calls BindLeftNav. It picks the rows to show from the CatID or PID
 * query string, copies them into a five-column table and binds rptTopCategory. GetSubCategory then
 * reads a parent's children from the same dtCategories field, so it depends on BindLeftNav having
 * filled that field earlier in the same request.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class LeftNav : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        /// <summary>
        /// Holds the whole category table for this request. It starts as an empty table with no
        /// columns, so GetSubCategory needs BindLeftNav to have run first.
        /// </summary>
        public DataTable dtCategories = new DataTable();
        protected DataList dlLeftNav;
        protected Repeater rptSubCategory;
        protected Repeater rptTopCategory;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
            if (!IsPostBack)
            {
                this.BindLeftNav();
            }
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public void BindLeftNav()
        {
            int catIndex = 0;
            MeltaRo.Utility.CategoryDB cdb = new MeltaRo.Utility.CategoryDB();
            //获取缓存，如不存在或为空则刷新缓存
            string cacheName = "dtcategories";
            // The key is spelled "dtcategories"; LeftNavTop2Level uses "dtCategories". Whether
            // both reach the same entry depends on how Cache compares keys.
            MeltaRo.Utility.Cache cache = new MeltaRo.Utility.Cache(cacheName);
            if (cache.CheckCache(cacheName) == false || cache.Values.Rows.Count == 0)
            {
                // The freshly queried table is stored back so later requests read it from the
                // cache.
                this.dtCategories = cdb.GetSortCategories(0, false, false, true, true, false);
                cache.Values = dtCategories;
            }
            else
            {
                this.dtCategories = cache.Values;
            }
            DataRow[] levelrows = null;



            // With a CatID, that category's CategoryNo is looked up, and its first three
            // characters, parsed as a number, give the top-level CategoryNo to show. For example,
            // 101003 gives "101", selecting the row whose CategoryNo is 101. A non-numeric CatID,
            // an unknown ID or a CategoryNo shorter than three characters throws, and the catch
            // falls back to every ParentID 0 row.
            if (base.Request.QueryString["CatID"] != null && base.Request.QueryString["CatID"] != "")
            {
                try
                {
                    catIndex = int.Parse(base.Request.QueryString["CatID"].ToString());
                    DataRow[] nrows = this.dtCategories.Select("CategoryID=" + catIndex);
                    decimal no = decimal.Parse(nrows[0]["CategoryNo"].ToString());
                    // The top-level branch is found by digit prefix, so this depends on top-level
                    // numbers being three digits and child numbers extending them.
                    decimal topno = decimal.Parse(no.ToString().Substring(0, 3));
                    levelrows = this.dtCategories.Select("CategoryNo=" + topno);
                }
                catch
                {
                    levelrows = this.dtCategories.Select("ParentID=0");
                }
            }
            else if (base.Request.QueryString["PID"] != null && base.Request.QueryString["PID"] != "")
            {
                // Same branch lookup as CatID, but the category comes from the product in PID
                // through GetCatIDByPdtID. Any failure falls back to every top-level row.
                try
                {
                    MeltaRo.Utility.ProductDB pdb = new MeltaRo.Utility.ProductDB();
                    catIndex = pdb.GetCatIDByPdtID(int.Parse(base.Request.QueryString["PID"]));
                    DataRow[] nrows = this.dtCategories.Select("CategoryID=" + catIndex);
                    decimal no = decimal.Parse(nrows[0]["CategoryNo"].ToString());
                    decimal topno = decimal.Parse(no.ToString().Substring(0, 3));
                    levelrows = this.dtCategories.Select("CategoryNo=" + topno);
                }
                catch
                {
                    levelrows = this.dtCategories.Select("ParentID=0");
                }
            }
            else
            {
                levelrows = this.dtCategories.Select("ParentID=0");
            }

            // The repeater gets a new table holding only these five columns of the chosen rows.
            // With a valid CatID or PID that is the one matching top-level branch; otherwise it is
            // every top-level category.
            DataTable dtNewTopCategory = new DataTable();
            dtNewTopCategory.Columns.Add(new DataColumn("CategoryID", typeof(int)));
            dtNewTopCategory.Columns.Add(new DataColumn("Name", typeof(string)));
            dtNewTopCategory.Columns.Add(new DataColumn("Logo", typeof(string)));
            dtNewTopCategory.Columns.Add(new DataColumn("ProductNum", typeof(int)));
            dtNewTopCategory.Columns.Add(new DataColumn("CategoryNo", typeof(decimal)));

            for (int i = 0; i < levelrows.Length; i++)
            {
                DataRow newRow = dtNewTopCategory.NewRow();
                newRow["CategoryID"] = levelrows[i]["CategoryID"];
                newRow["Name"] = levelrows[i]["Name"];
                newRow["Logo"] = levelrows[i]["Logo"];
                newRow["ProductNum"] = levelrows[i]["ProductNum"];
                newRow["CategoryNo"] = levelrows[i]["CategoryNo"];
                dtNewTopCategory.Rows.Add(newRow);
            }
            this.rptTopCategory.DataSource = dtNewTopCategory;
            this.rptTopCategory.DataBind();
        }

        /// <summary>
        /// Returns the children of parentID in the same five-column shape. parentID is inserted
        /// into the Select filter as text, so it should be a number in text form. For example, "12"
        /// returns rows with ParentID 12, and an ID with no children returns an empty table.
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
