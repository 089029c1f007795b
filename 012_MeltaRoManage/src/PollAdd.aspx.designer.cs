namespace MeltaRo.Manage
{
    public partial class PollAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lbTitle;

        protected global::System.Web.UI.WebControls.TextBox txtTitle;

        protected global::System.Web.UI.WebControls.TextBox txtItem;

        protected global::System.Web.UI.WebControls.DropDownList ddlMultiple;

        protected global::System.Web.UI.WebControls.DropDownList ddlinIndex;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
