/*
 * Lists advertisements in the rptLeftADs Repeater from ADDB.GetADs. It binds only on the first
 * request and leaves postbacks to what the Repeater keeps in view state.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data.SqlClient;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class LeftAD : UserControlBase
    {
        protected Repeater rptLeftADs;

        private void BindActiveLeftADs()
        {
            SqlDataReader reader = new ADDB().GetADs(2, true);
            this.rptLeftADs.DataSource = reader;
            this.rptLeftADs.DataBind();
            // The reader is closed after binding, because the Repeater reads rows from the live
            // reader during DataBind.
            reader.Close();
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                this.BindActiveLeftADs();
            }
        }
    }
}
