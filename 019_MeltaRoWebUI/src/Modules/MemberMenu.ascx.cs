/*
 * Member menu control that exposes the signed-in member through user, keeping an empty
 * MemberDetails when nobody is signed in. IsAgent answers by querying AgentDB.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Entity;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using CBMD5;

    public class MemberMenu : UserControlBase
    {
        public MemberDetails user = new MemberDetails();
        /// <summary>
        /// Never set in this class; IsAgent below computes the answer instead.
        /// </summary>
        public bool isAgent = false;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentUser != null)
            {
                user = CurrentUser;
            }
        }

        /// <summary>
        /// Queries AgentDB on every call and returns false when no member is signed in.
        /// </summary>
        public bool IsAgent()
        {
            if (CurrentUser != null)
            {
                return AgentDB.IsAgent(CurrentUser.MemberID);
            }
            else
                return false;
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
