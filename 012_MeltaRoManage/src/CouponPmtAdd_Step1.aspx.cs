/*
 * Defines an admin page class deriving from AdminBase whose Page_Load is empty, so it adds no
 * behaviour of its own on load.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    public class CouponPmtAdd_Step1 : AdminBase
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
