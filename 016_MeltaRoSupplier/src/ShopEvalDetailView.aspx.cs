/*
 * Shows one shop evaluation and its replies to the logged-in supplier, and lets that supplier post
 * a reply. Page_Load checks login and the seid query value. InitPage then loads the evaluation and
 * reply tables, rejects evaluations owned by another supplier, copies the first row into
 * shopEvalDetail and binds the replies to the repeater. Because InitPage runs on every request,
 * btnSubmit_Click can read AddTime from shopEvalDetail and use IsCanReply to decide whether a
 * reply is still allowed. GetRating builds star image markup for a score.
 */
namespace MeltaRo.Supplier
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using MeltaRo.Common;
    using MeltaRo.DBUtility;
    using MeltaRo.Entity;
    using MeltaRo.Supplier.Modules;
    using MeltaRo.Utility;

    public class ShopEvalDetailView : SupplierBase
    {
        protected Button btnBack;
        protected Button btnBack2;
        protected Button btnSubmit;
        protected System.Web.UI.WebControls.TextBox txtReply;
        protected HtmlForm Form1;
        protected UserControl Header1;
        protected Repeater rptEvalReply;
        /// <summary>
        /// InitPage fills this on each request. Its defaults (ShopEvalID 0, AddTime
        /// DateTime.MinValue) remain when the evaluation is missing or foreign.
        /// </summary>
        protected ShopEvalDetail shopEvalDetail = new ShopEvalDetail();
        protected SupplierMenu SupplierMenu1;
        protected DataTable dtEvalReply;
        protected DataTable dtShopEval;

        protected void btnBack_Click(object sender, EventArgs e)
        {
            base.Response.Redirect("ShopEvalList.aspx");
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Resets by reloading the page with the same seid, which drops the typed reply.
            base.Response.Write(Utils.Redirect("ShopEvalDetailView.aspx?seid=" + base.Request.QueryString["seid"]));
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // When InitPage found no evaluation, AddTime is still DateTime.MinValue, so IsCanReply
            // returns false and nothing is posted or written.
            if (this.IsCanReply(this.shopEvalDetail.AddTime))
            {
                // A return value of 0 is the success case and any other value takes the failure
                // message. Both branches reload the page with the same seid.
                if (EvalReplyDB.AddEvalReply(int.Parse(base.Request.QueryString["seid"]), this.txtReply.Text.Trim(), base.Request.ServerVariables["REMOTE_ADDR"], base.CurrentSupplier.SupplierID, base.CurrentSupplier.Username) == 0)
                {
                    base.Response.Write(Utils.ShowMsg("回复成功!"));
                    base.Response.Write(Utils.Redirect("ShopEvalDetailView.aspx?seid=" + base.Request.QueryString["seid"]));
                }
                else
                {
                    base.Response.Write(Utils.ShowMsg("回复失败!"));
                    base.Response.Write(Utils.Redirect("ShopEvalDetailView.aspx?seid=" + base.Request.QueryString["seid"]));
                }
            }
        }

        private void InitPage()
        {
            try
            {
                DataSet shopEvalAndReply = ShopEvalDB.GetShopEvalAndReply(int.Parse(base.Request.QueryString["seid"]));
                this.dtShopEval = shopEvalAndReply.Tables[0];
                // An evaluation whose SupplierID differs from the current supplier's is treated
                // the same as a missing one.
                if (this.dtShopEval.Rows.Count == 0 || Utils.Parse<int>(this.dtShopEval.Rows[0]["SupplierID"], 0) != base.CurrentSupplier.SupplierID)
                {
                    base.Response.Write(Utils.ShowMsg("这个商家评价不存在!"));
                    base.Response.Write(Utils.Redirect("ShopEvalList.aspx"));
                }
                else
                {
                    this.shopEvalDetail.OrderID = Utils.Parse<int>(this.dtShopEval.Rows[0]["OrderID"], 0);
                    this.shopEvalDetail.OrderNo = Utils.Parse<string>(this.dtShopEval.Rows[0]["OrderNo"], "");
                    this.shopEvalDetail.MemberName = this.dtShopEval.Rows[0]["MemberName"].ToString();
                    this.shopEvalDetail.PingFen = Convert.ToDecimal(this.dtShopEval.Rows[0]["PingFen"]);
                    this.shopEvalDetail.Title = this.dtShopEval.Rows[0]["Title"].ToString();
                    this.shopEvalDetail.Body = this.dtShopEval.Rows[0]["Body"].ToString();
                    this.shopEvalDetail.AddTime = Convert.ToDateTime(this.dtShopEval.Rows[0]["AddTime"]);
                    this.shopEvalDetail.ShopEvalID = Convert.ToInt32(this.dtShopEval.Rows[0]["ShopEvalID"]);
                }
                // ShopEvalID is set only in the branch above, so a missing or foreign evaluation
                // binds null and shows no replies.
                this.rptEvalReply.DataSource = this.shopEvalDetail.ShopEvalID > 0 ? shopEvalAndReply.Tables[1] : null;
                this.rptEvalReply.DataBind();
            }
            catch
            {
                // A non-numeric seid or a missing result table lands here and gets the same
                // message and redirect as a missing evaluation.
                base.Response.Write(Utils.ShowMsg("这个商家评价不存在!"));
                base.Response.Write(Utils.Redirect("ShopEvalList.aspx"));
            }
        }

        protected bool IsCanReply(DateTime dt)
        {
            // The cutoff is now minus one month plus one day, cut to midnight by the round trip
            // through a short date string. For example, on the 15th at 14:00 the cutoff is
            // midnight starting the 16th of the previous month, and the evaluation must be added
            // strictly after it.
            return (dt > Convert.ToDateTime(DateTime.Now.AddMonths(-1).AddDays(1.0).ToShortDateString()));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            base.CheckLogin();
            if (Utils.request(base.Request.QueryString["seid"]))
            {
                this.InitPage();
            }
            else
            {
                // Without an accepted seid value the page only sends the redirect script and loads
                // no evaluation.
                base.Response.Write(Utils.Redirect("ShopEvalList.aspx"));
            }
        }

        public string GetRating(int score)
        {
            string stars = "";
            // A score of zero or less yields an empty string; a score of 3 yields three star image
            // tags.
            for (int i = 0; i < score; i++)
            {
                stars = stars + "<IMG src='/" + SupplierBase.ShopFolder + "Template/" + config.TemplateFolder + "/images/star.jpg'>";
            }
            return stars;
        }
    }
}
