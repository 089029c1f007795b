namespace MeltaRo.TPLogin
{
    public partial class sina
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
