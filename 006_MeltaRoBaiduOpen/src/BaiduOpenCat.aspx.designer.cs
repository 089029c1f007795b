namespace MeltaRo.BaiduOpen
{
    public partial class BaiduOpenCat
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
