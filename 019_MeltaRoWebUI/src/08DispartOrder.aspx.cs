/*
 * Reads the current cart for the order-split page on every request, postbacks included.
 * BindShoppingCart asks CartDB for one DataSet keyed on the member id. It spreads its tables and
 * the summary row into public fields, which the page reads when rendering. The table positions are
 * fixed: 0 products, 1 gifts, 3 suppliers, 4 summary, 5 suits and 6 coupons generated by this
 * order.
 */
namespace MeltaRo.WebUI {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;

    /// <summary>
    /// DispartOrder 的摘要说明。
    /// </summary>
    public class DispartOrder : WebUIBase {
        public int goodsnumber = 0;        ///<summary>商品件数</summary>
        public int totalnumber = 0;        ///<summary>总件数</summary>
        public decimal totalmoney = 0;     ///<summary>商品总金额</summary>
        public int totalscore = 0;         ///<summary>商品总积分</summary>
        public decimal promotionprice = 0; //活动优惠金额
        public decimal totalweight = 0;    //总重量
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        public DataTable dtSupplier;    //供应商列表
        public DataTable dtSuit;        //套装列表
        public DataTable dtPdt;         //普通商品列表
        public DataTable dtGift;        //礼品列表
        public DataTable dtSendCoupon;  //本次订单产生的优惠券列表

        protected void Page_Load(object sender, System.EventArgs e) {
            BindShoppingCart();
        }
        /// <summary>
        /// 我的购物车
        /// </summary>
        private void BindShoppingCart() {
            // Visitors who are not signed in are looked up with member id -1.
            int userId =CurrentUser != null? CurrentUser.MemberID:-1;//获取会员id
            DataSet cartInfo = CartDB.GetCartInfo(userId);
            dtPdt = cartInfo.Tables[0];//普通商品列表
            dtGift = cartInfo.Tables[1];//礼品列表
            dtSupplier = cartInfo.Tables[3];//供应商列表
            
            // When the summary table has no row, every total keeps its initial 0.
            if (cartInfo.Tables[4].Rows.Count > 0) {
                DataRow cartSummaryDR = cartInfo.Tables[4].Rows[0];//购物车合计信息表

                // Each summary value is parsed with a fallback of 0, so a null or malformed column
                // gives 0 instead of throwing.
                goodsnumber = Utils.Parse<int>(cartSummaryDR["goodsnumber"], 0);
                totalnumber = Utils.Parse<int>(cartSummaryDR["totalnumber"], 0);
                totalmoney = Utils.Parse<decimal>(cartSummaryDR["TotalMoney"], (decimal)0);
                totalscore = Utils.Parse<int>(cartSummaryDR["totalscore"], 0);
                promotionprice = Utils.Parse<decimal>(cartSummaryDR["TotalLessMoney"], (decimal)0);
                totalweight = Utils.Parse<decimal>(cartSummaryDR["totalweight"], (decimal)0);
            }
            dtSuit = cartInfo.Tables[5];//套装列表

            dtSendCoupon = cartInfo.Tables[6];//本次订单产生的优惠券列表
        }
    }
}
