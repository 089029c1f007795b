namespace MeltaRo.Manage
{
    public partial class Specs
    {
        protected global::System.Web.UI.WebControls.TextBox txtFieldValues;

        protected global::System.Web.UI.WebControls.CheckBox chkIsMain;

        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.DataGrid dgSpec;

        protected global::System.Web.UI.WebControls.TextBox txtSpecName;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
