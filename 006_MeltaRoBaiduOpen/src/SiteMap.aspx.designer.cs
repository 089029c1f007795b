namespace MeltaRo.BaiduOpen
{
    public partial class Sitemap
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
