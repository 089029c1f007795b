// The member's message box (MyMessage.aspx): MsgSend.aspx.cs sends the member here after a message
// (SearchType=1&Status=3); the page class was missing. It lists MessageDB.GetMessages for the member.
namespace MeltaRo.WebUI
{
    using System;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class MyMessage : WebUIBase
    {
        protected Header Header1;
        protected MemberMenu MemberMenu1;
        protected Helper Helper1;
        protected Footer Footer1;
        protected DataGrid dgList;
        public int totalCount = 0;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (base.CurrentUser == null)
            {
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyMessage.aspx?SearchType=" + Utils.ReqIntParams("SearchType", 1) + "&Status=" + Utils.ReqIntParams("Status", 3);
                base.Response.Redirect("/" + ShopFolder + url);
            }
            else if (!base.IsPostBack)
            {
                MessageDB messageDB = new MessageDB();
                dgList.DataSource = messageDB.GetMessages(Utils.ReqIntParams("page", 1), 20, CurrentUser.MemberID, Utils.ReqIntParams("Status", 3), Utils.ReqIntParams("SearchType", 1), out totalCount).Tables[0];
                dgList.DataBind();
            }
        }
    }
}
