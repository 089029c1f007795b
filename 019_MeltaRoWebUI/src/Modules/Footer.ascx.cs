/*
 * Footer user control whose code only runs the base OnInit and an empty InitializeComponent, so it
 * loads no data itself.
 */
#region Using Directives

using MeltaRo.Utility;

using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

#endregion

namespace MeltaRo.WebUI.Modules
{
    public class Footer : UserControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
    }
}
