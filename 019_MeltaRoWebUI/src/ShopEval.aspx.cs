/*
 * Lets a signed-in member rate the supplier of one of their orders. Page_Load needs integer
 * orderid and sid in the query string and sends anonymous users to login. It then loads the
 * supplier into supplierDetail and sets canEval when CheckShopEval reports the order not yet
 * rated. btnSubmit_Click saves the title, text and four radio-button ratings, then redirects back
 * to MyOrders.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.WebUI
{
    public class ShopEval : WebUIBase
    {
        protected System.Web.UI.UserControl Header1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.RadioButtonList rblPj1;
        protected System.Web.UI.WebControls.RadioButtonList rblPj2;
        protected System.Web.UI.WebControls.RadioButtonList rblPj3;
        protected System.Web.UI.WebControls.RadioButtonList rblPj4;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.UserControl Helper1;
        protected System.Web.UI.UserControl Footer1;

        /// <summary>
        /// Stays false when parameters are missing, the user is anonymous, or the order was already
        /// rated.
        /// </summary>
        protected bool canEval = false;
        protected SupplierDetail supplierDetail = new SupplierDetail();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //必要参数是否齐全

            if (Utils.request(Request.QueryString["orderid"]) && Utils.IsInt(Request.QueryString["orderid"]) &&
                Utils.request(Request.QueryString["sid"]) && Utils.IsInt(Request.QueryString["sid"]))
            {
                //检查是否登录
                if (CurrentUser == null || CurrentUser.Name == "anonymous")
                {
                    //用户未登录返回到登录页面
                    string s = "Login.aspx?ReturnUrl=/" + ShopFolder + "ShopEval.aspx?orderid=" + Request.QueryString["orderid"] + "%26sid=" + Request.QueryString["sid"];
                    // Both orderid and sid are carried in the return URL.
                    Response.Redirect("/" + ShopFolder + s);
                }
                else
                {
                    // The supplier is loaded regardless of whether the order was already rated.
                    supplierDetail = SupplierDB.GetSupplierDetail(Convert.ToInt32(Request.QueryString["sid"]));

                    if (CurrentUser != null)
                    {
                        //检查这条订单是否评论过
                        int iretcode = 0;
                        string sretmsg = "";

                        // Code 0 means no rating exists yet for this order and member; any other
                        // code keeps the form closed.
                        ShopEvalDB.CheckShopEval(Convert.ToInt32(Request.QueryString["orderid"]), CurrentUser.MemberID, ref iretcode, ref sretmsg);

                        if (iretcode == 0)
                        {
                            canEval = true;
                        }
                    }
                }
            }
        }

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // int.Parse throws if orderid is absent from the postback URL.
            int oid = int.Parse(Request.QueryString["orderid"]);
            string s = "";
            string goback = "";
            // This return URL carries orderid only.
            s = "Login.aspx?ReturnUrl=/" + ShopFolder + "ShopEval.aspx?orderid=" + Request.QueryString["orderid"];
            goback = "/" + ShopFolder + "MyOrders.html";

            //检查是否登录
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                //用户未登录返回到登录页面
                Response.Redirect("/" + ShopFolder + s);
            }
            else
            {
                int iretcode = 0;
                string sretmsg = "";

                // Each of the four ratings must have a selected item, since int.Parse fails on an
                // empty SelectedValue. The score argument is fixed at 0 here.
                ShopEvalDB.AddShopEval(oid, CurrentUser.MemberID, txtTitle.Text.Trim(), txtContent.Text, 
                     Request.ServerVariables["REMOTE_ADDR"], CurrentUser.Name, 0, false,
                     int.Parse(rblPj1.SelectedValue), int.Parse(rblPj2.SelectedValue), int.Parse(rblPj3.SelectedValue), int.Parse(rblPj4.SelectedValue), 
                     ref iretcode, ref sretmsg);

                if (iretcode == 0)
                {
                    Response.Write(Utils.ShowMsg("感谢您的评论,审核后显示"));
                }
                else
                {
                    // Any nonzero code is reported as an already-rated order; the database message
                    // in sretmsg is not shown.
                    Response.Write(Utils.ShowMsg("您这次交易已评价过商家！"));
                }
                Response.Write(Utils.Redirect(goback));
            }
        }
    }

}
