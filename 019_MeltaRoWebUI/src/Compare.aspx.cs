/*
 * Shows a side-by-side comparison for the comma-separated product ids in the pids query value.
 * Page_Load writes a window-closing script when HaveCompare rejects the URL or pids is absent,
 * then binds on the first request. BindCompare builds one row per id and binds the rows to
 * rptCompare. Each row pairs the product's base data, serialized to JSON, with its property text
 * from GetPara.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data.SqlClient;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class Compare : WebUIBase
    {

        protected Repeater rptCompare;
        protected Header Header1;
        protected LeftNavTop2Level LeftNavTop2Level1;
        protected DataList dlSubCatList;
        protected DataList dlProducts;
        protected HyperLink hplPrev;
        protected Label lbPage;
        protected HyperLink hplNext;
        protected Label lblTotalPage;
        protected Label lblPagerInfo;
        protected Label lblCurrentPage;
        protected Helper Helper1;
        protected System.Web.UI.UserControl Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Write only adds the script to the output and processing continues.
            // BindCompare still runs, and it binds an empty table when pids is missing.
            if (!HaveCompare(Request.Url.ToString()))
            {
                Response.Write("<script>window.opener=null;window.close();</script>");
            }
            if (Request.QueryString["pids"] == null)
            {
                Response.Write("<script>window.opener=null;window.close();</script>");
            }

            if (!IsPostBack)
            {
                BindCompare();
            }
            
        }
        private void BindCompare()
        {
            
            // Rows are filled by position: dr[0] is PBaseInfo and dr[1] is PProperties, so the
            // column order here must match those indexes.
            DataTable dt = new DataTable();
            dt.Columns.Add("PBaseInfo",typeof(string));
            dt.Columns.Add("PProperties", typeof(string));

            if (Request.QueryString["pids"] != null && Request.QueryString["pids"]!= "")
            {
                ProductDB PDB = new ProductDB();
                string[] pids = Request.QueryString["pids"].Split(',');
                for (int i = 0; i < pids.Length; i++)
                {
                    // An id whose lookup, serialization or int.Parse throws gets no row. For
                    // example, pids "3,,x,7" yields rows for 3 and 7 at most.
                    try
                    {
                        DataTable pt = PDB.GetCompareProducts(pids[i]).Tables[0];
                        pt.TableName = "PBaseInfo";
                        DataRow dr = dt.NewRow();
                        dr[0] = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(pt);
                        dr[1] = GetPara(int.Parse(pids[i]));
                        dt.Rows.Add(dr);
                    }
                    catch
                    { }
                }
            }
            rptCompare.DataSource = dt;
            rptCompare.DataBind();
        }

        /// <summary>
        /// Opens a new ProductDB on each call and returns its property text for one product.
        /// </summary>
        public string GetPara(int pid)
        {
            ProductDB PDB = new ProductDB();
            return PDB.GetProperties(pid);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
    }
}
