/*
 * Binds the top-level software categories to rptTopCategory when BindDownCatNavTopCategory is
 * called. On Load it also replaces the public config field with the stored system configuration,
 * so the templates can read it.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class DownCatNav : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected Repeater rptTopCategory;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Load does not call this, so the host page or markup decides when the repeater is filled.
        /// </summary>
        public void BindDownCatNavTopCategory()
        {
            MeltaRo.Utility.SoftCategoryDB cdb = new MeltaRo.Utility.SoftCategoryDB();
            SqlDataReader dr = cdb.GetTopCategories();
            this.rptTopCategory.DataSource = dr;
            this.rptTopCategory.DataBind();
            // DataBind has already read every row from the reader, so closing it here does not
            // affect the items already created.
            dr.Close();
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
