/*
 * Code-behind for the header user control; it inherits SuppControlBase and adds only an empty
 * Page_Load handler.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.Supplier.Modules
{
    public class Header : SuppControlBase
    {
       
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
