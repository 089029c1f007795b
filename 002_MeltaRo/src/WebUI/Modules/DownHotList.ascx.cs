/*
 * Lists software entries, highest AllHits first, in rptSoftHotList, limited to the category named
 * by the CatID query string when one is present. BindDownHotList does the query and binding and
 * must be called by the host. Load only refreshes config.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class DownHotList : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        protected Repeater rptSoftHotList;

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        public void BindDownHotList(int count)
        {
            // A missing CatID gives 0. A present but non-numeric CatID makes int.Parse throw.
            int CatID = base.Request.QueryString["CatID"] != null ? int.Parse(base.Request.QueryString["CatID"]) : 0;
            MeltaRo.Utility.SoftInfoDB sdb = new MeltaRo.Utility.SoftInfoDB();
            // count and the ordering text are passed to SearchSoftwares as given. For example,
            // count 10 on ?CatID=5 passes 5 and 10 with "Order By AllHits DESC". Only the first
            // table of the returned DataSet is bound, through its DefaultView.
            this.rptSoftHotList.DataSource = sdb.SearchSoftwares("", CatID, count, "Order By AllHits DESC").Tables[0].DefaultView;
            this.rptSoftHotList.DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
