/*
 * Admin page class with an empty Page_Load, adding no server-side behaviour beyond what AdminBase
 * provides.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo;

namespace MeltaRo.Manage
{
    public class uploadfile : AdminBase
    {
        protected HtmlHead Head1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }



    }
}
