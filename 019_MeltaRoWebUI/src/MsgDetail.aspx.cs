/*
 * Shows one message to the signed-in member. On first load it reads the message by the MID query
 * value and sends viewers who neither sent nor received it back to their message list. When the
 * viewer is the recipient of an unread message, it marks that message read. With no current user
 * it sends the visitor to the login page with a return URL back here; the anonymous user gets a
 * sign-in notice and a redirect to the index page.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class MsgDetail : WebUIBase
    {
        protected Header Header1;
        protected MemberMenu MemberMenu1;
        protected Helper Helper1;
        protected Footer Footer1;
        /// <summary>
        /// Starts as an empty MessageDetails so it is not null on postbacks, where no message is
        /// loaded.
        /// </summary>
        public MessageDetails detail = new MessageDetails();
        protected void Page_Load(object sender, EventArgs e)
        {
            String url;
            if (base.CurrentUser == null)
            {
                // With ShopFolder "shop/" and MID 7, the browser lands on
                // /shop/Login.aspx?ReturnUrl=/shop/MsgDetail.aspx?MID=7.
                url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MsgDetail.aspx?MID=" + Request.QueryString["MID"];
                base.Response.Redirect("/" + ShopFolder + url);
            }
            else 
            {
                if (base.CurrentUser.Name == "anonymous")
                {
                    url = "index." + config.html;
                    base.Response.Write(base.GetResourceString("MsgPleaseSignInFirst"));
                    base.Response.Write(Utils.Redirect("/" + ShopFolder + url));
                    // Ends the response after the notice and script, so the message is never
                    // loaded for the anonymous user.
                    base.Response.End();
                }
	    
                if (!base.IsPostBack)
                {
                    MessageDB mdb             = new MessageDB();
                    detail                    = mdb.GetMessageDetails(int.Parse(Request.QueryString["MID"]));
                    // Passes for the sender, the recipient, or any member when ToMemberID is 0.
                    if (detail.FromMemberID != CurrentUser.MemberID && detail.ToMemberID != CurrentUser.MemberID && detail.ToMemberID != 0)
                    {
                        base.Response.Redirect("/" + ShopFolder + "MyMessage.aspx");
                        return;
                    }

                    //更新为已读
                    if (detail.ReceiverStatus == 0 && detail.ToMemberID == CurrentUser.MemberID)
                    {
                        // The sender opening their own message leaves ReceiverStatus untouched.
                        mdb.UpdateMessage(detail.MessageID, "ReceiverStatus", 1);
                    }
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    

        }

        /// <summary>
        /// 根据发送人ID取得用户名
        /// </summary>
        public string GetMemberName(int memberID)
        {
            return MemberDB.GetMemberNameByMemberID(memberID);
        }
    }
}
