namespace MeltaRo.Manage
{
    public partial class SuitAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtSuitName;

        protected global::System.Web.UI.WebControls.TextBox txtStock;

        protected global::System.Web.UI.WebControls.TextBox txtTimeBegin;

        protected global::System.Web.UI.HtmlControls.HtmlSelect startHour;

        protected global::System.Web.UI.WebControls.TextBox txtTimeEnd;

        protected global::System.Web.UI.HtmlControls.HtmlSelect endHour;

        protected global::System.Web.UI.WebControls.TextBox txtRemark;

        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
