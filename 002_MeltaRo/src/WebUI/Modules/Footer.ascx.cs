/*
 * Gives the footer markup the system configuration and resource-string lookup. Page_Load swaps in
 * the stored configuration before rendering.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class Footer : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

        /// <summary>
        /// config starts as a new ConfigDetails, so it is not null before this handler replaces it.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);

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
