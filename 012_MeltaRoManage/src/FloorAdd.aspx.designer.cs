namespace MeltaRo.Manage
{
    public partial class FloorAdd
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::MeltaRo.Manage.Modules.commond Commond1;
        protected global::System.Web.UI.WebControls.TextBox txtFloorName;
        protected global::System.Web.UI.WebControls.DropDownList ddlTopCat;
        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileBackgroundimage;
        protected global::System.Web.UI.WebControls.HiddenField hiddenBackgroundimage;
        protected global::System.Web.UI.WebControls.TextBox txtSort;
        protected global::System.Web.UI.WebControls.RadioButton rbtnStatusOn;
        protected global::System.Web.UI.WebControls.RadioButton rbtnStatusOff;
        protected global::FreeTextBoxControls.FreeTextBox ftbTopAD;
        protected global::FreeTextBoxControls.FreeTextBox ftbContentAD;
        protected global::System.Web.UI.WebControls.Button btnSave;
    }
}
