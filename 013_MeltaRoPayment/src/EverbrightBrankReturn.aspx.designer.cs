namespace MeltaRo.Payment
{
    public partial class EverbrightBrankReturn
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
