/*
 * Declares a file input, an upload button and a label for an import form. Its load handler and
 * upload handler run no code of their own, so pressing the button only posts the page back.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;


namespace MeltaRo.Manage
{
    public class InportFinanceStatistics : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form2;
        protected System.Web.UI.HtmlControls.HtmlInputFile excel1;
        protected System.Web.UI.WebControls.Button btnUpload;
        protected System.Web.UI.WebControls.Label Label1;



        protected void Page_Load(object sender, System.EventArgs e)
        {

        }

        protected void btnUpload_Click(object sender, System.EventArgs e)
        {
        }

    }
}
