/*
 * Shows the current member's bids. It applies the same sign-in checks as the other member pages:
 * no user goes to login, and anonymous users get a message and an index redirect. On first load,
 * Bind fills dgList from NewBidDB.GetNewBidTable for the member's ID.
 */
#region Using Directives
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

#endregion
namespace MeltaRo.WebUI
{
    public class MyBid : WebUIBase
    {
        #region Web 窗体设计器生成的代码

        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 用户安全检查
            if (CurrentUser == null)
            {
                //用户未登录
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyBid.aspx";
                // Response.Redirect with a single argument ends the response, so Bind is not
                // reached for visitors without a user.
                Response.Redirect("/" + ShopFolder + url);
            }
            else
            {
                if (CurrentUser.Name == "anonymous")
                {
                    //匿名用户
                    string gotoURL = "index." + config.html;
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + gotoURL));
                    // Ends the response after the script redirect, so the grid is never bound for
                    // anonymous users.
                    Response.End();
                }
                // Binding happens only on first load; on postback the grid is restored from view
                // state.
                if (!IsPostBack)
                {
                    Bind();
                }
            }

            #endregion
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
        #endregion

        private void Bind()
        {
            NewBidDB newBidDB = new NewBidDB();

            // CurrentUser is known to be non-null here because Bind is only called from the
            // signed-in branch.
            DataTable dt = newBidDB.GetNewBidTable(CurrentUser.MemberID);

            dgList.DataSource = dt;

            dgList.DataBind();
        }
    }
}
