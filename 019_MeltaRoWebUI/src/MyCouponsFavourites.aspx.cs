/*
 * Lists the signed-in member's coupons in a DataGrid chosen by ID. Page_Load only sends guests and
 * the anonymous user to login and binds nothing. BindCoupons must be called with the target grid's
 * ID and a page size; it then reads Page and flag from the query string, asks CouponDB for that
 * page and binds the result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class MyCouponsFavourites : WebUIBase
    {
        protected Modules.Header Header1;
        protected Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            
            if ((CurrentUser == null) || (CurrentUser.Name == "anonymous"))
            {
                string url = "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "MyCouponsFavourites.aspx";
                Response.Redirect(url);
            }

            if (!IsPostBack)
            {
            }
            
        }

        /// <summary>
        /// flag defaults to active, and an error flag of 1 is thrown as an exception. controlID
        /// must name a DataGrid that FindControl can reach from this page, or the cast or DataBind
        /// fails.
        /// </summary>
        public void BindCoupons(string controlID,int num)
        {
            int pSize = num;
            int pIndex = Utils.ReqIntParams("Page", 1);
            string flag = Utils.ReqStrParams("flag", "active");
            int memberID = CurrentUser.MemberID;
            int total = 0; int pageCount = 0; int hasError = 0; string errMsg = "";
            DataTable dt = CouponDB.GetMemberCoupons(flag, memberID, pIndex, pSize,ref pageCount,ref total, ref hasError, ref errMsg);
            if (hasError.Equals(1)){ throw new Exception(errMsg); }
            DataGrid dg = (DataGrid)FindControl(controlID);
            dg.DataSource = dt;
            dg.DataBind();
        }
    }
}
