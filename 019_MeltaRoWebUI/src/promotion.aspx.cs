/*
 * Shows one promotion rule and a page of its products, driven by the query values rid, page and
 * sort. BindProductList fetches a DataSet from PromotionDB and copies the first rule row into the
 * public rule field. It then either shows the no-product panel or builds pager HTML into lbPage
 * and binds the product table to rptPdt. getSort turns the sort code into an ORDER BY fragment,
 * and getUrl builds each pager link from the same query values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
namespace MeltaRo.WebUI
{
    public class Promotion : WebUIBase
    {
        protected HtmlForm form1;
        protected Repeater rptPdt;
        protected Panel plPage;
        protected Label lbPage;
        protected Panel plNoProduct;
        /// <summary>
        /// Filled from the first rule row in BindProductList; it keeps its default values when the
        /// rule table is empty.
        /// </summary>
        public PmtRuleDetail rule = new PmtRuleDetail();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BindProductList();
            }
        }
        /// <summary>
        /// 绑定商品列表
        /// </summary>
        public void BindProductList()
        {
            int page = Utils.ReqIntParams("page", 1);
            int size = 24;
            int ruleId = Utils.ReqIntParams("rid", -1);
            if (ruleId.Equals(-1))
                ShowMsg("不存在该活动",webSite);
            // pageCounts, pdtCounts, errorFlag and errorMsg are filled by GetPromotionPdt through
            // ref parameters.
            int pdtCounts=0,pageCounts=0,errorFlag=0;
            string errorMsg=string.Empty;
            // The query value is a code, not SQL: only "1" and "2" map to a price order, and
            // anything else gives an empty clause.
            string sort = getSort(Utils.ReqStrParams("sort", "0"));            
            // Table 0 holds the rule and table 1 holds that page's products. An errorFlag of 1 means the
            // rule has no products.
            DataSet ds = PromotionDB.GetPromotionPdt(ruleId, sort, page, size, ref pageCounts, ref pdtCounts, ref errorFlag,ref errorMsg);
            DataTable dtRule = ds.Tables[0];
            if (dtRule.Rows.Count > 0)
            {
                rule.RuleName = Utils.Parse<string>(dtRule.Rows[0]["RuleName"]);
                rule.RuleNo = Utils.Parse<string>(dtRule.Rows[0]["RuleNo"]);
                rule.BasicType = Utils.Parse<string>(dtRule.Rows[0]["BasicType"]);
                rule.SubType = Utils.Parse<string>(dtRule.Rows[0]["SubType"]);
                rule.BeginTime = Utils.Parse<DateTime>(dtRule.Rows[0]["BeginTime"]);
                rule.EndTime = Utils.Parse<DateTime>(dtRule.Rows[0]["EndTime"]);
                rule.RuleAD = Utils.Parse<string>(dtRule.Rows[0]["RuleAD"]);
                rule.Remark = Utils.Parse<string>(dtRule.Rows[0]["Remark"]);
            }
            else
            {
                ShowMsg("不存在该活动", webSite);
            }
            DataTable pdtDt = ds.Tables[1];
            // Checked after the rule is read, so the rule details are still set when there are no
            // products; the pager and repeater are then left unbound.
            if (errorFlag == 1)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
                return;
            }
            //产生分页列表
            string strPage = "";
            bool dots = false;
            // Pager layout: for pageCounts 10 and page 5 this writes prev, 1, ..., 3 4 <b>5</b> 6
            // 7, ..., 10, next; page 8 writes the second ellipsis and page 9 is skipped because
            // dots is still set.
            if (pageCounts > 1)
            {
                // Any page other than 1, including 0 or a value past pageCounts, gets a prev link
                // to page - 1.
                if (page == 1)
                {
                    strPage = strPage + "<span class=\"prev-disabled\">上一页</span>";
                }
                else 
                {
                    strPage = strPage + "<a class=\"prev\" href=\"" + getUrl(page - 1) + "\">上一页</a>";
                }
            }
            // First and last pages always get a link, pages within two of the current one get a
            // link, and each run of other pages collapses to a single ellipsis.
            for (int i = 1; i <= pageCounts; i++)
            {
                if (i == page)
                {
                    strPage = strPage + "<b>" + i + "</b>";
                }
                else
                {
                    if (i == 1 || i == pageCounts)
                    {
                        strPage = strPage + "<a href='" + getUrl(i) + "'>" + i + "</a>";
                    }
                    else
                    { 
                        if(i<page-2)
                        {
                            if (!dots)
                            {
                                strPage = strPage + "<span class=\"dots\">...</span>";
                                dots = true;
                            }
                        }
                        else if(i>=page-2 && i<=page+2)
                        {                            
                            strPage = strPage + "<a href='" + getUrl(i) + "'>" + i + "</a>";
                            // Clearing dots after a window link lets the run of pages beyond the
                            // window get its own ellipsis.
                            if (dots)
                            {
                                dots = false;
                            }
                        }
                        else
                        {
                            if (i < pageCounts)
                            {
                                if (!dots)
                                {
                                    strPage = strPage + "<span class=\"dots\">...</span>";
                                    dots = true;
                                }
                            }
                        }
                    }
                    
                }
            }
            if (pageCounts > 1)
            {
                // Next is disabled only on the last page; a page number above pageCounts still
                // gets a next link.
                if (page == pageCounts && pageCounts != 1)
                {
                    strPage = strPage + "<span class=\"next-disabled\">下一页</span>";
                }
                else 
                {
                    strPage = strPage + "<a class=\"next\" href=\"" + getUrl(page + 1) + "\">下一页</a>";
                }
            }
            
            lbPage.Text = strPage;
            rptPdt.DataSource = pdtDt;
            rptPdt.DataBind();
        }
        /// <summary>
        /// 输出排序脚本
        /// </summary>
        /// <param name="sort"></param>
        /// <returns></returns>
        private string getSort(string sort)
        {
            // Unknown codes, including the default "0", return an empty string, which leaves the
            // order to GetPromotionPdt.
            string orderStr = "";
            switch (sort)
            {
                case "1":
                    orderStr = " Order By PmtPrice DESC";
                    break;
                case "2":
                    orderStr = " Order By PmtPrice ASC";
                    break;
                default:
                    orderStr = "";
                    break;
            }
            return orderStr;
        }

        private string getUrl(int pageNo)
        {
            // Reads rid and sort from the request again instead of taking them from
            // BindProductList, with sort read as an integer; for rid 12, page 3 and sort 1 this
            // gives webSite + "promo-12-3-1." + config.html.
            int ruleId = Utils.ReqIntParams("rid", -1);
            int sort = Utils.ReqIntParams("sort", 0);
            string url;
            url = webSite + "promo-" + ruleId + "-" + pageNo + "-" + sort + "." + config.html;
            return url;
        }
    }
}
