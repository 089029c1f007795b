/*
 * Loads one activity and its related tables by the ID query value, only on the first GET.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.WebUI
{
    public partial class Activity : WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        /// <summary>
        /// These stay null on postbacks and when no ID is given, so any reader of them must allow
        /// for null.
        /// </summary>
        public DataTable dtDetail;
        public DataTable dtCat;
        public DataTable dtPdt;
        
        protected void Page_Load(object sender, EventArgs e)
        {         
            if (!this.IsPostBack)
            {                          
                // -1 is the fallback that the next check tests for, so an ID of -1 is treated as
                // absent.
                int ID = Utils.ReqIntParams("ID", -1);               
                if (!ID.Equals(-1))
                {                    
                    // Tables are read by position, so the data set must hold at least three tables
                    // in detail, category and product order.
                    DataSet ds = ActivityDB.GetActDetail(ID);
                    this.dtDetail = ds.Tables[0];
                    this.dtCat = ds.Tables[1];
                    this.dtPdt = ds.Tables[2];
                }
                                
            }
        }

    }
}
