namespace MeltaRo.Manage
{
    public partial class Template
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblAction;
        protected global::System.Web.UI.WebControls.DataGrid dgTemplate;
        protected global::System.Web.UI.WebControls.TextBox txtFolder;
        protected global::System.Web.UI.WebControls.Button btnGetTemInfo;
        protected global::System.Web.UI.WebControls.TextBox txtTName;
        protected global::System.Web.UI.WebControls.Image imgTemplateImage;
        protected global::System.Web.UI.WebControls.Label lblDescription;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Panel pnlTemplateInfo;
    }
}
