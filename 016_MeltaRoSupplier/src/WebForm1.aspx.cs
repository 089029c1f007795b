/*
 * Page with one form field whose Page_Load is empty, so a request to it does no work of its own.
 */
namespace MeltaRo.Supplier
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using DundasWebChart;

    public class WebForm1 : System.Web.UI.Page
    {
		protected System.Web.UI.HtmlControls.HtmlForm form1;



        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}
