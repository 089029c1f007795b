namespace MeltaRo.TPLogin
{
    public partial class taobao
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
