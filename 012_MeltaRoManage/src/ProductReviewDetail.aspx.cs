/*
 * Admin page for one product review, gated by the review right. On first load with type and Action
 * in the query string, it acts as a script endpoint: it sets a review's status, sets a reply's
 * status or deletes a reply, writes the outcome and ends the response. Otherwise it loads the
 * review named by PRID into the public detail field for the markup, preselects the pass radio list
 * from the review's status, and binds the replies to the repeater.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    /// <summary>
    /// ProductReviewDetail 的摘要说明。
    /// </summary>
    public class ProductReviewDetail : AdminBase
    {
        /// <summary>
        /// Public so the page markup can read the loaded review; during script requests it stays a
        /// blank instance.
        /// </summary>
        public ProductReviewDetails detail = new ProductReviewDetails();

        ProductReviewDB prDB = new ProductReviewDB();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptReply;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.RadioButtonList rblPass;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.PdtReview);
            // All work happens on the first request; a postback runs none of this branch.
            if (!IsPostBack)
            {
                //专门用于ajax形式的处理
                if ((Request.QueryString["type"] != null && Request.QueryString["Action"] != null))
                {
                    string action = Request.QueryString["Action"];
                    switch (action)
                    {
                        case "UpdateReviewStatus":
                            UpdateReviewStatus();
                            break;
                        case "UpdateReplyStatus":
                            UpdateReplyStatus();
                            break;
                        case "DeleteReply":
                            DeleteReply();
                            break;
                    }
                    Response.End();
                }
                else
                {
                    detail = prDB.GetProductReviewDetails(int.Parse(Request.QueryString["PRID"]));
                    // Only statuses 1 and 2 map to radio items; any other status leaves neither
                    // selected.
                    if (detail.Status == 1)
                    {
                        rblPass.SelectedValue = "1";
                    }
                    else if (detail.Status == 2)
                    {
                        rblPass.SelectedValue = "2";
                    }
                    txtRemark.Text = detail.AuditRemark;
                    // PRID is parsed again here for the reply list, and 2 is passed as the second
                    // argument.
                    rptReply.DataSource = new ReviewReplyDB().GetReviewReplysDT(int.Parse(Request.QueryString["PRID"]), 2);
                    rptReply.DataBind();
                }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    

        }
        #endregion

        #region 控件事件
        private void UpdateReviewStatus()
        {
            // o starts at 1 and goes by ref, so the written value is 1 unless UpdateProductReview
            // changes it. ASP.NET query keys are case-insensitive, so prid reads the same value as
            // PRID. The admin's ID and name and the client's REMOTE_ADDR are passed along with the
            // status and remark.
            int o = 1;
            ProductReviewDB.UpdateProductReview(int.Parse(Request.QueryString["prid"]), int.Parse(Request.QueryString["Status"]), CurrentAdmin.AdminID, CurrentAdmin.AdminName, Request.ServerVariables["REMOTE_ADDR"], Request.QueryString["Remark"], ref o);

            Response.Write(o.ToString());
        }
        private void UpdateReplyStatus()
        {
            ReviewReplyDB reDB = new ReviewReplyDB();
            // RRID is parsed, but Status is passed as raw query text together with the column name
            // to update.
            int result = reDB.UpdateColumn(int.Parse(Request.QueryString["RRID"]), "Status", Request.QueryString["Status"]);
            Response.Write(result.ToString());
        }
        private void DeleteReply()
        {
            ReviewReplyDB reDB = new ReviewReplyDB();
            int result = reDB.DeleteReviewReply(int.Parse(Request.QueryString["RRID"]));
            Response.Write(result.ToString());
        }

        #endregion
    }
}
