/*
 * An admin page with no behavior of its own beyond AdminBase. InitializeComponent attaches an
 * empty Page_Load before base.OnInit runs.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class ProductEdit : AdminBase
    {
        private void Page_Load(object sender, EventArgs e)
        {

        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
        }
    }
}
