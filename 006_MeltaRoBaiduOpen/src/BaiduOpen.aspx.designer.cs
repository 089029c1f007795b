namespace MeltaRo.BaiduOpen
{
    public partial class BaiduOpen
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
