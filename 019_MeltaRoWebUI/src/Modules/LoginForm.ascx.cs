/*
 * Login form control with no logic of its own beyond the standard init wiring and one public flag.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using CBMD5;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;
    using MeltaRo.Logger;

    public class LoginForm : UserControlBase
    {
        /// <summary>
        /// Public flag, true by default; nothing in this class reads or changes it.
        /// </summary>
        public bool hasCode = true;
        protected void Page_Load(object sender, EventArgs e)
        {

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
