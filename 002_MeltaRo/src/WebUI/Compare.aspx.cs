/*
 * Shows a side-by-side listing of the products whose ids arrive in the "pids" query string. On
 * each load it reads the system configuration and validates the license against the request URL.
 * It writes a window-closing script when the license check fails or when "pids" is absent. On the
 * first request only, it reduces the id list to integers and binds the rows returned by
 * ProductDB.GetCompareProducts to the repeater. Postbacks skip binding, so the repeater keeps
 * whatever it already holds.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    public class Compare : System.Web.UI.Page
    {
        public ConfigDetails config=new ConfigDetails();
        protected System.Web.UI.WebControls.Repeater rptCompare;

        private void Page_Load(object sender, System.EventArgs e)
        {

            ConfigDB crowInfo = new ConfigDB();
            config = crowInfo.GetSystemConfig();

            LicxDetails ld=crowInfo.ValidateLicense(Request.Url.ToString());
            // The result of WebUtils.LeeAddSign on the license's module list must contain ",1,";
            // otherwise script is written that clears window.opener and closes the browser window.
            if(WebUtils.LeeAddSign(ld.Modules).IndexOf(",1,") <0 )
                Response .Write ("<script>window.opener=null;window.close();</script>");

            if(Request.QueryString["pids"] == null)
                Response .Write ("<script>window.opener=null;window.close();</script>");
            if(!IsPostBack)
                  BindCompare();
        }

        private void BindCompare()
        {
            // Starts as an empty table, so the repeater binds to no rows when "pids" is missing or
            // contains no valid ids.
            DataTable pInfo=new DataTable();
            if(Request.QueryString["pids"] !=null)
            {
                string pids=GetIdList(Request.QueryString["pids"]);
                // An empty cleaned list means no part parsed as an integer, so the database is not
                // queried.
                if(pids.Length >0)
                {
                    ProductDB p=new ProductDB();
                    pInfo=p.GetCompareProducts(pids).Tables[0];
                }
            }
            rptCompare.DataSource=pInfo;
            rptCompare.DataBind();

        }

        /// <summary>
        /// Rebuilds the list from integers only, so only digits and commas reach
        /// GetCompareProducts. For example, " 3, x,07" becomes "3,7": "x" fails TryParse, and "07"
        /// parses to 7. An empty input gives "".
        /// </summary>
        private static string GetIdList(string ids)
        {
            string list="";
            foreach(string part in ids.Split(','))
            {
                int id;
                if(int.TryParse(part.Trim(), out id))
                    list += (list.Length >0 ? "," : "") + id.ToString();
            }
            return list;
        }
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
