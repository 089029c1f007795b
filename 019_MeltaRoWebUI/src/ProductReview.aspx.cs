/*
 * Serves product reviews in two modes chosen by the query string. With a type parameter, the page
 * answers an Ajax call (list reviews with their replies as JSON, vote on a review, post a reply or
 * fetch replies), writes plain text and ends the response. Otherwise Page_Load reads ReviewType (1
 * ordinary, 2 auction, 3 group-buy, 4 gift pack) and loads the matching item into product,
 * newProduct or gift. It also sends anonymous users who want to add a review to login, and for
 * ordinary products sets canReview from a database check. btnSubmit_Click then stores the posted
 * review using the reviewType Page_Load set earlier in the same request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.WebUI.Modules;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.DBUtility;


namespace MeltaRo.WebUI
{
    public class ProductReview : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.RadioButtonList rblScore;

        protected System.Web.UI.WebControls.Button btnSubmit;
        protected Header Header1;
        protected Helper Helper1;
        protected Footer Footer1;


        public ProductDetail product = new ProductDetail(); //普通商品
        public NewProductDetails newProduct = new NewProductDetails();//团购，拍卖商品
        public GiftDetail gift = new GiftDetail();//礼包商品
        /// <summary>
        /// Set to true only in the ordinary-product Add flow, when CheckProductReview returns code
        /// 0; it stays false for every other review type.
        /// </summary>
        protected bool canReview = false;       //("在商品评论页面是否可以进行评论");
        /// <summary>
        /// Defaults to 1 (ordinary product). Page_Load overwrites it from ReviewType before
        /// btnSubmit_Click reads it, since Page_Load runs before postback events.
        /// </summary>
        public int reviewType = 1;
        #region 事件处理
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (Request.QueryString["type"] != null)
            {
                switch (Request.QueryString["type"])
                {
                    case "GetList":
                        GetList();
                        break;
                    case "Vote":
                        Vote();
                        break;
                    case "Reply":
                        Reply();
                        break;
                    case "GetReply":
                        GetReply();
                        break;
                }
                // Ends the response after any type value, including an unrecognised one, so only
                // the Ajax text (or nothing) is returned and no page markup is rendered.
                Response.End();
            }
            else
            {
                if (Utils.request(Request.QueryString["ReviewType"]))
                {
                    // int.Parse throws if ReviewType is present but not an integer. Values outside
                    // 1 to 4 match no case and leave the default empty items in place.
                    reviewType = int.Parse(Request.QueryString["ReviewType"]);
                    string s;
                    switch (reviewType)
                    {
                        case 1://普通商品
                            if (Request.QueryString["PID"] != null && Utils.IsInt(Request.QueryString["PID"]))
                            {
                                int Pid = int.Parse(Request.QueryString["PID"].Trim());

                                if (Request.QueryString["Action"] != null && Request.QueryString["Action"] == "Add")
                                {
                                    // Anonymous users are sent to login. Response.Redirect ends
                                    // the request here, so the review checks below run only for
                                    // signed-in users.
                                    if (CurrentUser == null || CurrentUser.Name == "anonymous")
                                    {
                                        string goBackUrl = "";
                                        // When the review comes from an order (oid present), the
                                        // whole return URL, including oid and opid, is URL-encoded
                                        // so its own query string survives inside ReturnUrl.
                                        // Otherwise the return target is the product's static
                                        // review page, Review-{PID}-1-1.
                                        if (Utils.request(Request.QueryString["oid"]))
                                        {
                                            //用户未登录返回到登录页面
                                            goBackUrl = "Login.aspx?ReturnUrl=/" + HttpUtility.UrlEncode(ShopFolder + "ProductReview.aspx?reviewtype=" + reviewType + "&pid=" + Request.QueryString["PID"] + "&action=Add&oid=" +
                                                Request.QueryString["oid"] + "&opid=" + Request.QueryString["opid"]);
                                        }
                                        else
                                        {
                                            goBackUrl = "Login.aspx?ReturnUrl=/" + ShopFolder + "Review-" + Request.QueryString["PID"] + "-1-1." + config.html;
                                        }
                                        Response.Redirect("/" + ShopFolder + goBackUrl);
                                    }
                                    else
                                    {

                                        //检查是否评论过，检查是否购买过商品
                                        if (Utils.request(Request.QueryString["oid"]))
                                        {
                                            // Starts at 1 so the order path counts as blocked
                                            // unless CheckProductReview explicitly reports 0. On a
                                            // nonzero code its message is shown and the user is
                                            // sent back to MyOrders.
                                            int iretcode = 1;
                                            string sretmsg = "";
                                            ProductReviewDB.CheckProductReview(Utils.ReqIntParams("oid", 0), Utils.ReqIntParams("opid", 0), Utils.ReqIntParams("pid", 0), CurrentUser.MemberID, ref iretcode, ref sretmsg);

                                            if (iretcode == 1)
                                            {
                                                Response.Write(Utils.ShowMsg(sretmsg));
                                                Response.Write(Utils.Redirect("/" + ShopFolder + "MyOrders.html"));
                                                Response.End();
                                            }
                                        }
                                    }

                                    // Repeats the check for every signed-in user in the Add flow,
                                    // with oid and opid falling back to 0 when absent. The review
                                    // form opens only on code 0.
                                    if (CurrentUser != null)
                                    {
                                        int iretcode = 0;
                                        string sretmsg = "";
                                        ProductReviewDB.CheckProductReview(Utils.ReqIntParams("oid", 0), Utils.ReqIntParams("opid", 0), Utils.ReqIntParams("pid", 0), CurrentUser.MemberID, ref iretcode, ref sretmsg);

                                        if (iretcode == 0)
                                        {
                                            canReview = true;
                                        }
                                    }
                                }

                                // The product is loaded whether or not Action is Add. A missing
                                // product shows a message, redirects to the index page and ends
                                // the response.
                                product = PdtDB.GetPdtDetail(Pid);

                                if (product == null)
                                {
                                    Response.Write(Utils.ShowMsg("商品不存在"));
                                    Response.Write(Utils.Redirect("/" + ShopFolder + "Index." + config.html));
                                    Response.End();
                                }
                            }
                            break;
                        case 2://拍卖商品
                            // Auction, group-buy and gift types only check login here; no purchase
                            // or duplicate check runs, so canReview stays false for them.
                            if (Request.QueryString["PID"] != null && Utils.IsInt(Request.QueryString["PID"]))
                            {
                                if (Request.QueryString["Action"] != null && Request.QueryString["Action"] == "Add")
                                {
                                    if (CurrentUser == null || CurrentUser.Name == "anonymous")
                                    {
                                        s = "Login.aspx?ReturnUrl=/" + ShopFolder + "PTReview-" + Request.QueryString["PID"] + "-2." + config.html;
                                        Response.Redirect("/" + ShopFolder + s);
                                    }
                                }

                                NewProductDB dBPdt = new NewProductDB();
                                // Auction and group-buy items both load through
                                // GetNewProductDetails into newProduct.
                                newProduct = dBPdt.GetNewProductDetails(int.Parse(Request.QueryString["PID"].Trim()));
                            }
                            break;
                        case 3://团购商品
                            if (Request.QueryString["PID"] != null && Utils.IsInt(Request.QueryString["PID"]))
                            {
                                if (Request.QueryString["Action"] != null && Request.QueryString["Action"] == "Add")
                                {
                                    if (CurrentUser == null || CurrentUser.Name == "anonymous")
                                    {
                                        s = "Login.aspx?ReturnUrl=/" + ShopFolder + "PTReview-" + Request.QueryString["PID"] + "-3." + config.html;
                                        Response.Redirect("/" + ShopFolder + s);
                                    }
                                }

                                NewProductDB dBPdt = new NewProductDB();
                                newProduct = dBPdt.GetNewProductDetails(int.Parse(Request.QueryString["PID"].Trim()));
                            }
                            break;
                        case 4://礼包商品
                            if (Request.QueryString["PID"] != null && Utils.IsInt(Request.QueryString["PID"]))
                            {
                                if (Request.QueryString["Action"] != null && Request.QueryString["Action"] == "Add")
                                {
                                    if (CurrentUser == null || CurrentUser.Name == "anonymous")
                                    {
                                        s = "Login.aspx?ReturnUrl=/" + ShopFolder + "GiftReview-" + Request.QueryString["PID"] + "-4." + config.html;
                                        Response.Redirect("/" + ShopFolder + s);
                                    }
                                }
                                gift = GiftDB.GetGiftDetail(int.Parse(Request.QueryString["PID"].Trim()));
                            }
                            break;
                    }
                }
            }
        }
        #region Ajax操作
        private void Vote()
        {
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                // Ajax replies are plain text: NOLOGIN for anonymous users.
                Response.Write("NOLOGIN");
            }
            else
            {
                int retValue = 0; //返回参数
                ProductReviewDB dbpRiview = new ProductReviewDB();
                bool isYes = Request.QueryString["val"] == "1";//客户按钮
                VoteRecordDB vRecordDB = new VoteRecordDB();
                // Counts earlier votes by this member on review PRID. Only a count of 0 allows a
                // new vote, so each member votes once per review.
                int cnt = vRecordDB.GetVoteCount(CurrentUser.MemberID, int.Parse(Request.QueryString["PRID"]), 1);
                if (cnt == 0)
                {
                    // val=1 counts toward YesNum and any other value toward NotNum. The vote is
                    // recorded only when the update returns a positive value, so a failed update
                    // does not block a later retry.
                    retValue = dbpRiview.UpdateVot(int.Parse(Request.QueryString["PRID"]), isYes ? "YesNum" : "NotNum");

                    if (retValue > 0)
                    {
                        vRecordDB.AddVoteRecord(CurrentUser.MemberID, int.Parse(Request.QueryString["PRID"]), 1);
                    }
                }
                else
                {
                    // 2 tells the caller the member has already voted; otherwise the response is
                    // UpdateVot's return value.
                    retValue = 2;
                }
                Response.Write(retValue);
            }
        }

        private void GetList()
        {

            // Paging, product, score filter and review type come from the query string. Defaults
            // are 10 per page, page 1, product -1, score 0 and type 1; sort order is fixed at 2.
            int pageSize = Utils.ReqIntParams("PageCount", 10);
            int pageIndex = Utils.ReqIntParams("Page", 1);
            reviewType = Utils.ReqIntParams("ReviewType", 1);
            int orderby = 2;
            int productId = Utils.ReqIntParams("PID", -1);
            int totalCount = 0;
            int retValue = 0;
            string retMsg = "";
            int userid = 0;
            // Anonymous callers pass member ID 0.
            if (CurrentUser != null && CurrentUser.Name != "anonymous")
            {
                userid = CurrentUser.MemberID;
            }
            int score = Utils.ReqIntParams("Score", 0);

            DataTable dt = ProductReviewDB.GetPdtReveiwList(pageIndex, pageSize, productId, (int?)score, orderby, (int?)userid, reviewType, true, false, null, null, null, null, ref totalCount, ref retValue, ref retMsg);


            // A return code of 1 yields an empty list with totalCount "0".
            if (retValue == 1)
            {
                Response.Write("{\"totalCount\":\"0\",\"ProductReview\":[]}");
                Response.End();
            }
            else
            {
                dt.TableName = "ProductReview";
                DataTable dtRely = new DataTable();
                ReviewReplyDB dbRRely = new ReviewReplyDB();
                string strRely = "";

                // Builds the JSON by hand. Each row becomes an object whose members are every
                // column as a string, passed through JsonCharFilter, followed by that review's
                // replies. For example, a row with ProductReviewID=5 and Title=Good gives
                // {"ProductReviewID":"5","Title":"Good", then the reply members, then }.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append("{");
                sb.Append("\"totalCount\":");
                sb.Append("\""); sb.Append(totalCount); sb.Append("\",");
                sb.Append("\""); sb.Append(dt.TableName.ToString()); sb.Append("\":[");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("{");
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        sb.Append("\"");
                        sb.Append(dt.Columns[j].ColumnName);
                        sb.Append("\":\"");
                        sb.Append(Utils.JsonCharFilter(dt.Rows[i][j].ToString()));
                        sb.Append("\",");
                        // After the last column, the review's replies are fetched by the
                        // ProductReviewID column, which must hold an int for this cast to work.
                        if (j == dt.Columns.Count - 1)
                        {
                            dtRely = dbRRely.GetReviewReplysDT((int)dt.Rows[i]["ProductReviewID"], 1);
                            dtRely.TableName = "Reply";
                            strRely = MeltaRoJson.DtToJSON(dtRely);
                            if (strRely.Trim() != "")
                            {
                                // Removes the first and last character of the reply JSON so its
                                // contents join the row object rather than nesting a second
                                // object.
                                strRely = strRely.Remove(0, 1);
                                strRely = strRely.Remove(strRely.Length - 1, 1);
                            }
                            sb.Append(strRely);
                        }
                    }
                    // Rows are comma-separated, and the last row gets no trailing comma so the
                    // array stays valid.
                    if (i == dt.Rows.Count - 1)
                    {
                        sb.Append("}");
                    }
                    else
                    {
                        sb.Append("},");
                    }
                }
                sb.Append("]");
                sb.Append("}");
                Response.Write(sb.ToString());
                Response.End();
            }
        }


        private void Reply()
        {
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                Response.Write("NOLOGIN");
            }
            else
            {
                ReviewReplyDB dbRely = new ReviewReplyDB();
                // The review ID and reply text come from the posted form, not the query string.
                // The sender's IP address and name are stored with the reply, and the numeric
                // result is written back to the caller.
                int retValue = dbRely.AddReviewReply(int.Parse(Request.Form["hidden_reviewID"]), CurrentUser.MemberID, Request.Form["txtReply"], DateTime.Now, Request.ServerVariables["REMOTE_ADDR"], 1, CurrentUser.Name);
                Response.Write((retValue));
            }
        }

        private void GetReply()
        {

            ReviewReplyDB dbRely = new ReviewReplyDB();
            // Like Reply, this reads the review ID from the posted form; int.Parse throws if
            // hidden_reviewID is missing.
            DataTable dt = dbRely.GetReviewReplysDT(int.Parse(Request.Form["hidden_reviewID"]), 1);
            dt.TableName = "Reply";
            Response.Write(MeltaRoJson.DtToJSON(dt));


        }
        #endregion
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            int pid = int.Parse(Request.QueryString["PID"]);
            string scomefrom = "";
            string goback = "";


            // Each review type gets its own login return page and post-submit destination; an
            // unmatched type leaves both empty.
            switch (reviewType)
            {
                case 1:
                    // For an order-based review the user returns to the member centre afterwards;
                    // otherwise to the product's static page.
                    if (Utils.request(Request.QueryString["oid"]))
                    {
                        scomefrom = "Login.aspx?ReturnUrl=/" + ShopFolder + "ProductReview.aspx?reviewtype=" + reviewType + "&pid=" + pid +
                                        "&action=Add&oid=" + Request.QueryString["oid"] + "&opid=" + Request.QueryString["opid"];
                        goback = "/" + ShopFolder + "memberCenter.aspx";
                    }
                    else
                    {
                        scomefrom = "Login.aspx?ReturnUrl=/" + ShopFolder + "ProductReview.aspx?reviewtype=" + reviewType + "&pid=" + pid +
                                        "&action=Add";

                        goback = "/" + ShopFolder + "products/product-" + pid + "." + config.html;
                    }
                    break;
                case 2:
                    scomefrom = "Login.aspx?ReturnUrl=/" + ShopFolder + "PTReview-" + pid + "-2." + config.html;
                    goback = "/" + ShopFolder + "auction/product-" + pid + "." + config.html;
                    break;
                case 3:
                    scomefrom = "Login.aspx?ReturnUrl=/" + ShopFolder + "PTReview-" + pid + "-3." + config.html;
                    goback = "/" + ShopFolder + "tgproduct-" + pid + "." + config.html;
                    break;
                case 4:
                    scomefrom = "Login.aspx?ReturnUrl=/" + ShopFolder + "GiftReview-" + pid + "-4." + config.html;
                    goback = "/" + ShopFolder + "GiftDetails-" + pid + "." + config.html;
                    break;
                default:
                    break;
            }

            //检查是否登录
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                //用户未登录返回到登录页面

                Response.Redirect("/" + ShopFolder + scomefrom);

            }
            else
            {
                // oid and opid default to 0 for reviews that do not come from an order.
                int oid = Utils.ReqIntParams("oid", 0);
                int opid = Utils.ReqIntParams("opid", 0);

                int iretcode = 0;
                string sretmsg = "";
                int score = config.ProductReviewScore; //各种商品类型积分都是一样的
                // int.Parse requires a score to be selected in rblScore; an empty SelectedValue
                // would throw.
                ProductReviewDB.AddProductReview(oid, opid, pid, CurrentUser.MemberID, txtTitle.Text.Trim(), txtContent.Text, int.Parse(rblScore.SelectedValue),
                     Request.ServerVariables["REMOTE_ADDR"], CurrentUser.Name, score, reviewType, false, ref iretcode, ref sretmsg);

                // Code 0 means the review was stored and awaits moderation; any other code shows
                // the database message. Both paths then write a redirect to goback.
                if (iretcode == 0)
                {
                    Response.Write(Utils.ShowMsg("感谢您的评论,审核后显示"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg(sretmsg));
                }
                Response.Write(Utils.Redirect(goback));
            }
        }
        #endregion
    }

}
