namespace MeltaRo.Manage
{
    public partial class ModifyPrice
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::System.Web.UI.WebControls.Label lblAction;

        protected global::System.Web.UI.WebControls.DropDownList ddlCategory;

        protected global::System.Web.UI.WebControls.DropDownList ddlMarketModify;

        protected global::System.Web.UI.WebControls.TextBox txtMarketModify;

        protected global::System.Web.UI.WebControls.DropDownList ddlMemberModify;

        protected global::System.Web.UI.WebControls.TextBox txtMemberModify;

        protected global::System.Web.UI.WebControls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
