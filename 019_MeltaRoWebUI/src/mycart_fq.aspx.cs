/*
 * Shopping-cart page. If the shop is stopped, it shows the stop message and sends the browser
 * back. Otherwise it resolves memberID, which is -1 when there is no user. On first load, a pid
 * query value adds an item through CartDB.AddCartItem; without pid it loads the existing cart
 * through CartDB.GetCartFQInfo. Both paths fill the public product, gift, choose-gift, supplier
 * and coupon tables, read totals from a summary table, and store the total item count in a "cn"
 * cookie that lasts one month. GetPdts then filters products by supplier.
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
    public class mycart_fq : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
        public ProductDetail product = new ProductDetail();
        public DataTable dtSupplier;
        public DataTable dtPdt;
        public DataTable dtGift;
        public DataTable dtChooseGift;
        public DataTable dtSendCoupon;
        public decimal Total = 0.0M;
        public string CartID = "";
        public decimal NewTotal = 0.0M; //新的总计
        public string couponsCode = "";
        //无保存的参数
        public int memberID = -1;
        public int goodsnumber = 0;
        public int totalnumber = 0;
        public decimal totalmoney = 0.0M;
        public int totalscore = 0;
        public decimal promotionprice = 0.0M;
        public decimal totalweight = 0.0M;


        protected void Page_Load(object sender, EventArgs e)
        {
            //订单暂停处理
            string ReferUrl = webSite + "default.aspx";
            // Shows the configured stop words and redirects to the referring page, or to
            // default.aspx when there is none. Response.End then stops the rest of the page.
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                if (Request.UrlReferrer != null)
                {
                    ReferUrl = Request.UrlReferrer.AbsoluteUri;
                }
                Response.Write(Utils.Redirect(ReferUrl));
                Response.End();
            }

            //判断当前用户是否登录
            memberID = CurrentUser != null ? CurrentUser.MemberID : -1;
            // Both cart paths run only on first load, so a postback binds nothing here.
            if (!IsPostBack)
            {
                string act = Utils.ReqStrParams("ajax", "");
                string pid = Utils.ReqStrParams("pid", "");
                // A non-empty pid selects the add path; AddCartItem reads pid again itself.
                if (pid.Length > 0)
                {
                    AddCartItem();
                }
                else
                {
                    BindShoppingCart();
                }
            }
        }

        private void AddCartItem()
        {
            string pid = Utils.ReqStrParams("pid", "");
            // Defaults are used when a value is missing: gid "0", qty "1" and ptype 5.
            string gid = Utils.ReqStrParams("gid", "0");
            string qty = Utils.ReqStrParams("qty", "1");
            int ptype = Utils.ReqIntParams("ptype", 5);
            int code = 0;
            string msg = "";

            // CartDB reports its outcome through code and msg; a code of 0 means success.
            System.Data.DataSet ds = CartDB.AddCartItem(memberID, pid, gid, qty, ptype, ref code, ref msg);
            // Any non-zero code throws an exception carrying msg, so no cart tables are filled and
            // no cookie is set.
            if (code == 0)
            {
                //代表成功
                dtPdt = ds.Tables[0];
                dtGift = ds.Tables[1];
                dtChooseGift = ds.Tables[2];
                dtSupplier = ds.Tables[3];
                // The summary is read from the first row of table 4. If that table has no rows,
                // all totals stay at 0.
                if (ds.Tables[4].Rows.Count > 0)
                {
                    System.Data.DataRow rd = ds.Tables[4].Rows[0];
                    this.goodsnumber = Utils.Parse<int>(rd["goodsnumber"], 0);
                    this.totalnumber = Utils.Parse<int>(rd["totalnumber"], 0);
                    this.totalmoney = Utils.Parse<decimal>(rd["TotalMoney"], 0.0M);
                    this.totalscore = Utils.Parse<int>(rd["totalscore"], 0);
                    this.promotionprice = Utils.Parse<decimal>(rd["TotalLessMoney"], 0.0M);
                    this.totalweight = Utils.Parse<decimal>(rd["totalweight"], 0.0M);
                }

                // Coupons are table 5 in this result, but table 6 in the GetCartFQInfo result.
                dtSendCoupon = ds.Tables[5];
                HttpCookie ck = new HttpCookie("cn");
                // The cookie holds totalnumber and expires one month from now.
                ck.Expires = DateTime.Now.AddMonths(1);
                ck.Value = this.totalnumber.ToString();
                Response.Cookies.Add(ck);
            }
            else
            {
                //代表出错
                throw new Exception(msg);
            }
        }

        private void BindShoppingCart()
        {
            // Reads the cart for memberID, including -1 when there is no user.
            System.Data.DataSet ds = CartDB.GetCartFQInfo(memberID);
            dtPdt = ds.Tables[0];
            dtGift = ds.Tables[1];
            dtChooseGift = ds.Tables[2];
            dtSupplier = ds.Tables[3];
            if (ds.Tables[4].Rows.Count > 0)
            {
                System.Data.DataRow rd = ds.Tables[4].Rows[0];
                this.goodsnumber = Utils.Parse<int>(rd["goodsnumber"], 0);
                this.totalnumber = Utils.Parse<int>(rd["totalnumber"], 0);
                this.totalmoney = Utils.Parse<decimal>(rd["TotalMoney"], 0.0M);
                this.totalscore = Utils.Parse<int>(rd["totalscore"], 0);
                this.promotionprice = Utils.Parse<decimal>(rd["TotalLessMoney"], 0.0M);
                this.totalweight = Utils.Parse<decimal>(rd["totalweight"], 0.0M);
            }
            // This result set places coupons at table 6, unlike the add path.
            dtSendCoupon = ds.Tables[6];

            HttpCookie ck = new HttpCookie("cn");
            ck.Expires = DateTime.Now.AddMonths(1);
            ck.Value = this.totalnumber.ToString();
            Response.Cookies.Add(ck);
        }

        /// <summary>
        /// Returns only the product rows for one supplier, with the same columns as dtPdt. For
        /// example, sid "3" selects rows where supplierid=3. dtPdt must already be filled, and sid
        /// must form a valid filter expression.
        /// </summary>
        public DataTable GetPdts(string sid)
        {
            // Clone copies only the schema, so the result starts empty and is empty when no rows
            // match.
            DataTable dt = dtPdt.Clone();
            DataRow[] drs = dtPdt.Select("supplierid=" + sid);
            for (int i = 0; i < drs.Length; i++)
            {
                dt.ImportRow(drs[i]);
            }
            return dt;
        }
    }
}
