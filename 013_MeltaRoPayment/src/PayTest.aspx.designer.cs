namespace MeltaRo.Payment
{
    public partial class PayTest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
