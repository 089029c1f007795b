/*
 * Binds left-side ads to rptLeftADs. Page_Load loads config on every request but binds only on the
 * first request, not on postbacks.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class LeftAD : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected Repeater rptLeftADs;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
            // On postbacks the repeater is not rebound here, so it keeps only what it restores
            // itself.
            if (!IsPostBack)
            {
                this.BindActiveLeftADs();
            }
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// The arguments 2 and true go to GetADs as given. The reader is closed once DataBind has
        /// read its rows.
        /// </summary>
        private void BindActiveLeftADs()
        {
            MeltaRo.Utility.ADDB adb = new MeltaRo.Utility.ADDB();
            SqlDataReader dr = adb.GetADs(2, true);
            this.rptLeftADs.DataSource = dr;
            this.rptLeftADs.DataBind();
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
