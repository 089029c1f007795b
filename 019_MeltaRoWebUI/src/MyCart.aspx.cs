/*
 * Serves the shopping cart in three modes, chosen from the query string on a first load. An
 * ajax=AddToCart call adds a product and writes only a flag; a request with pid adds an item
 * through CartDB.AddCartItem and shows the resulting cart; a plain request just shows the cart.
 * Both display paths unpack the same seven-table DataSet into the public tables and total fields,
 * take the totals from the first row of table 4, and store the total count in the cn cookie for a
 * month. GetPdts then slices the product table by supplier, and a shop closed by config.ShopStop
 * turns every request away before anything else.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;


using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.WebUI
{
    public class MyCart : WebUIBase
    {
        public System.Data.DataTable dtSupplier;
        public System.Data.DataTable dtSuit;
        public System.Data.DataTable dtPdt;
        public System.Data.DataTable dtGift;
        public System.Data.DataTable dtChooseGift;
        public System.Data.DataTable dtSendCoupon;


        public decimal Total = 0;
        public string CartID = "";
        public decimal NewTotal = 0;
        public string couponsCode = "";

        /// <summary>
        /// -1 stands for a visitor with no CurrentUser and is passed as is to the cart queries.
        /// </summary>
        public int memberID = -1;
        /// <summary>
        /// Filled from the first row of result table 4 by either bind path. They keep their initial
        /// zeros when that table is empty.
        /// </summary>
        public int goodsnumber = 0;
        public int totalnumber = 0;
        public decimal totalmoney = 0;
        public int totalscore = 0;
        public decimal promotionprice = 0;
        public decimal totalweight = 0;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string url = webSite + "default.aspx";
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                // While the shop is closed, the visitor is sent back to the referring page if the
                // browser sent one, and to default.aspx otherwise.
                if (Request.UrlReferrer != null)
                {
                    url = Request.UrlReferrer.AbsoluteUri;
                }
                Response.Write(Utils.Redirect(url));
                Response.End();
            }
            memberID = (CurrentUser != null) ? CurrentUser.MemberID : -1;
            if (!IsPostBack)
            {
                string ajax = Utils.ReqStrParams("ajax", "");
                string pid = Utils.ReqStrParams("pid", "");
                // Any non-empty ajax value ends the response after the switch, so an unknown
                // action returns an empty body and the page never renders.
                if (!ajax.Equals(""))
                {
                    switch (ajax)
                    {
                        case "AddToCart":
                            int productID = Utils.ReqIntParams("pid", 0);
                            int goodsID = Utils.ReqIntParams("gid", 0);
                            AddToCartAjax(productID,goodsID);
                            break;
                    }
                    Response.End();
                }
                // A pid in the query means add the item and then show the cart. pid is only tested
                // for being non-empty here; AddCartItem reads it again as a string.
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

        /// <summary>
        /// Passes pid, gid (default 0), qty (default 1) and ptype (default 1) as received to
        /// CartDB.AddCartItem, which returns the refreshed cart. A reported error is thrown, so no
        /// partial cart is rendered.
        /// </summary>
        private void AddCartItem()
        {
            string pID = Utils.ReqStrParams("pid", "");
            string gID = Utils.ReqStrParams("gid", "0");
            string qty = Utils.ReqStrParams("qty", "1");
            int ptype = Utils.ReqIntParams("ptype", 1);
            int hasError = 0;
            string errMsg = "";
            DataSet ds = CartDB.AddCartItem(memberID, pID, gID, qty, ptype, ref hasError, ref errMsg);

            if (hasError == 0)
            {
                dtPdt = ds.Tables[0];
                dtGift = ds.Tables[1];
                dtChooseGift = ds.Tables[2];
                dtSupplier = ds.Tables[3];
                // Table 4 is a one-row summary: TotalMoney becomes totalmoney and TotalLessMoney
                // becomes promotionprice.
                if (ds.Tables[4].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[4].Rows[0];
                    goodsnumber = Utils.Parse<int>(dr["goodsnumber"], 0);
                    totalnumber = Utils.Parse<int>(dr["totalnumber"], 0);
                    totalmoney = Utils.Parse<decimal>(dr["TotalMoney"], 0);
                    totalscore = Utils.Parse<int>(dr["totalscore"], 0);
                    promotionprice = Utils.Parse<decimal>(dr["TotalLessMoney"], 0);
                    totalweight = Utils.Parse<decimal>(dr["totalweight"], 0);
                }
                dtSuit = ds.Tables[5];
                dtSendCoupon = ds.Tables[6];
                // The cn cookie carries the cart's total item count and expires a month from now.
                // It is rewritten on every cart view.
                HttpCookie cn = new HttpCookie("cn");
                cn.Expires = DateTime.Now.AddMonths(1);
                cn.Value = totalnumber.ToString();
                Response.Cookies.Add(cn);
                
            }
            else
            {
                throw new Exception(errMsg);
            }
        }

        private void AddToCartAjax(int productID,int goodsID)
        {
           
            string specText = Utils.ReqStrParams("spectext", "");
            ProductDetail p = PdtDB.GetPdtDetail(productID);
            // When IsDlvUnit is 1, quantity is worked out in delivery units. The minimum becomes
            // MiniBuyNum / DlvUnit units, a larger qty from the client replaces it, and the result
            // is multiplied back by DlvUnit. For example, MiniBuyNum 12, DlvUnit 6 and qty 3 give
            // a minimum of 2, then 3, then 18 items. With IsDlvUnit 0 and MiniBuyNum 5, a qty of 2
            // is raised to 5.
            int rMiniBuyNum = p.IsDlvUnit == 0 ? p.MiniBuyNum : p.MiniBuyNum / p.DlvUnit;
            int rDlvUnit = p.IsDlvUnit == 1 ? p.DlvUnit : 1;
            int clientInput=Utils.ReqIntParams("qty", rMiniBuyNum);

            if (clientInput > rMiniBuyNum)
            {
                rMiniBuyNum = clientInput;
            }
            rMiniBuyNum = rMiniBuyNum * rDlvUnit;
            int insertFlag = 0;
            int hasError = 0;
            string errMsg = "";
            // The ajax caller receives only insertFlag as plain text, and the response ends at
            // once.
            CartDB.UpdateCart(rMiniBuyNum, productID, specText, goodsID, 1, p.SupplierID, ref insertFlag, ref hasError, ref errMsg);
            Response.Write(insertFlag.ToString());
            Response.End();
        }

        /// <summary>
        /// Unpacks the cart the same way as AddCartItem but reads it from CartDB.GetCartInfo, with
        /// no error check. Guests are passed as memberID -1.
        /// </summary>
        private void BindShoppingCart()
        {
            DataSet ds = CartDB.GetCartInfo(memberID);
            dtPdt = ds.Tables[0];
            dtGift = ds.Tables[1];
            dtChooseGift = ds.Tables[2];
            dtSupplier = ds.Tables[3];
            if (ds.Tables[4].Rows.Count > 0)
            {
                DataRow dr = ds.Tables[4].Rows[0];
                goodsnumber = Utils.Parse<int>(dr["goodsnumber"], 0);
                totalnumber = Utils.Parse<int>(dr["totalnumber"], 0);
                totalmoney = Utils.Parse<decimal>(dr["TotalMoney"], 0);
                totalscore = Utils.Parse<int>(dr["totalscore"], 0);
                promotionprice = Utils.Parse<decimal>(dr["TotalLessMoney"], 0);
                totalweight = Utils.Parse<decimal>(dr["totalweight"], 0);
            }
            dtSuit = ds.Tables[5];
            dtSendCoupon = ds.Tables[6];
            HttpCookie cn = new HttpCookie("cn");
            cn.Expires = DateTime.Now.AddMonths(1);
            cn.Value = totalnumber.ToString();
            Response.Cookies.Add(cn);
        }

        /// <summary>
        /// Copies the dtPdt rows whose supplierid equals sid into an empty clone with the same
        /// columns, so each supplier's products can be bound on their own. sid goes straight into
        /// the Select filter and must therefore be a number, and dtPdt must already have been
        /// filled by one of the bind methods.
        /// </summary>
        public DataTable GetPdts(string sid)
        {
            DataTable pdts = dtPdt.Clone();
            DataRow[] rows = dtPdt.Select("supplierid=" + sid);
            for (int i = 0; i < rows.Length; i++)
            {
                pdts.ImportRow(rows[i]);
            } 
            return pdts;
        }

    }
}
