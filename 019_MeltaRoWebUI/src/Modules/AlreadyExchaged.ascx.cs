/*
 * A user control that shows gifts already exchanged. The hosting page calls
 * GetAlreadyExchagedTable with a row limit, which binds GiftDB's table to rptPdts; Page_Load does
 * nothing.
 */
using System;
using System.Data;
using MeltaRo.Utility;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Modules
{
    public partial class AlreadyExchaged : UserControlBase
    {
        protected Repeater rptPdts;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void GetAlreadyExchagedTable(int top)
        {
            GiftDB dAdmin = new GiftDB();
            DataTable dt = new DataTable();
            // The empty table created above is replaced by the one GiftDB returns.
            dt = dAdmin.GetAlreadyExchagedTable(top);
            rptPdts.DataSource = dt;
            rptPdts.DataBind();
        }

        override protected void OnInit(EventArgs e)
        {

            // Here InitializeComponent runs before base.OnInit. Because the method is empty, the
            // order has no effect.
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {

        }
    }
}
