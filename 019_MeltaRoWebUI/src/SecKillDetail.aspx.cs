using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.Web.Caching;

namespace MeltaRo.WebUI
{
    public class SecKillDetail : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int pid = Utils.ReqIntParams("pid", -1);
        }
    }
}
