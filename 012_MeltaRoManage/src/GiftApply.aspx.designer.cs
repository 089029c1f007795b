namespace MeltaRo.Manage
{
    public partial class GiftApply
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblTitleInfo;
        protected global::System.Web.UI.WebControls.DataGrid dgList;
    }
}
