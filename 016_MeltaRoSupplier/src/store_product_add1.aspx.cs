/*
 * Declares header and supplier-menu user controls for a supplier page and leaves Page_Load empty,
 * so no code of its own runs on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.Supplier
{
    public partial class store_product_add1 : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected System.Web.UI.UserControl SupplierMenu1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
