/*
 * Code-behind for the error page; Page_Load is empty, so only the page markup renders.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    public class ErrorPage : WebUIBase
    {

        protected HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
