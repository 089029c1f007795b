/*
 * Shows reviews in the dgList DataList. Bind fetches them through ReviewDB.GetDefaultReviews and
 * binds the reader; Load only loads the system configuration.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class Guest : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected DataList dgList;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        /// <summary>
        /// number is passed straight to GetDefaultReviews. Page_Load never calls Bind, so nothing
        /// is listed until the host calls it.
        /// </summary>
        public void Bind(int number)
        {
            MeltaRo.Utility.ReviewDB cdb = new MeltaRo.Utility.ReviewDB();
            SqlDataReader dr = cdb.GetDefaultReviews(number);
            this.dgList.DataSource = dr;
            this.dgList.DataBind();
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
