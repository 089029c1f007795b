/*
 * On the first request, loads a `DataSet` of limit-time rules and products. Table 0 becomes
 * `dtRule` and table 1 becomes `dtPdt`, which the page markup reads.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
#pragma warning disable 0168
using System.Data.SqlClient;
#pragma warning restore 0168
#pragma warning disable 0168
using System.Web;
#pragma warning restore 0168
using System.Web.SessionState;
    using System.Web.UI;
#pragma warning disable 0168
using System.Web.UI.HtmlControls;
#pragma warning restore 0168
using System.Web.UI.WebControls;
#pragma warning disable 0168
using MeltaRo.Common;
#pragma warning restore 0168
#pragma warning disable 0168
using MeltaRo.Utility;
#pragma warning restore 0168

    public class LimitTime : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        /// <summary>
        /// These are public so the markup can read them. They are set only on non-postback
        /// requests, so they stay null on a postback.
        /// </summary>
        public DataTable dtPdt;
        public DataTable dtRule;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                int countDown = 0;
                string startTime = string.Empty;
                // `countDown` and `startTime` are filled by reference by this call but are not
                // read again on this page.
                DataSet limitTimePdtDS = PmtProductDB.GetLimitTimeRuleAndPdt(ref countDown, ref startTime);
                this.dtRule = limitTimePdtDS.Tables[0];
                this.dtPdt = limitTimePdtDS.Tables[1];
            }
        }
    }
}
