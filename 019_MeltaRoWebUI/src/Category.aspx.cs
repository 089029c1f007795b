/*
 * Feeds category data to the category page's markup. BindTopCategory binds rptTopList to what
 * CategoryDB.GetSortCategories returns for id 0. GetSubCategory runs the same query for any other
 * id, so nested lists can be bound one row at a time. SetHtCategory copies the shared
 * CategoryDir.DirTable into htCategory.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class Category : WebUIBase
    {
        protected Header Header1;
        protected Helper Helper1;
        protected Footer Footer1;
        protected Repeater rptTopList;
        protected Repeater rptSubList;
        protected Hashtable htCategory;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
            }
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            
        }
        public void SetHtCategory()
        {
            htCategory = CategoryDir.DirTable;
        }
        private CategoryDB categoryDB = new CategoryDB();
        public void BindTopCategory()
        {
            rptTopList.DataSource = categoryDB.GetSortCategories(0, false, false, false, true, false, true);
            rptTopList.DataBind();
        }
        public DataTable GetSubCategory(int catID)
        {
            // Uses the same six flags as BindTopCategory, so sub-lists and the top list are
            // filtered and sorted alike.
            return categoryDB.GetSortCategories(catID, false, false, false, true, false, true);
        }
    }
}
