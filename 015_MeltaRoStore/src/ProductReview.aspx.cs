/*
 * Declares the server controls of a product review form: header, navigation, title and content
 * boxes, a score list, a submit button, helper and footer. The class has no base type and no
 * behavior.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Store
{
    public class ProductReview
    {
        protected UserControl Header1;
        protected UserControl LeftNavTop2Level1;
        protected HtmlForm Form1;
        protected TextBox txtTitle;
        protected TextBox txtContent;
        protected RadioButtonList rblScore;
        protected Button btnSubmit;
        protected UserControl Helper1;
        protected UserControl Footer1;
	}
}
