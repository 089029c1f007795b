/*
 * Reads the site settings and the current member for a login page. It sets NeedCode to "none" when
 * the fourth '|'-separated field of config.Settings is "0". On the first load it copies
 * CurrentUser into user when one exists.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Sql;
using System.Data.SqlClient;


using MeltaRo.Utility;
using MeltaRo.Encrypt;


using MeltaRo.Interface;
using MeltaRo.Common;
using MeltaRo.WebUI;

namespace MeltaRo.WebUI
{
    public class unionfrmLogin : WebUIBase
    {
        public MeltaRo.Utility.MemberDetails user = new MeltaRo.Utility.MemberDetails();
        public string NeedCode="";
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any failure, such as fewer than four fields, is swallowed and leaves NeedCode empty.
            try
            {
                string setStr = config.Settings;

                if (setStr.Split('|')[3].ToString() == "0")
                {
                    NeedCode = "none";
                }
            }
            catch
            {
            }


            if (!IsPostBack)
            {
                // Without a current user, user stays the MemberDetails created with the field.
                if (CurrentUser != null)
                {
                    
                    user = CurrentUser;
                }
            }
        }
        #region Web 窗体设计器生成的代码

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        #endregion
    }
}
