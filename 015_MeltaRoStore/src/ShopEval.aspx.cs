/*
 * Lists a store's shop evaluations with their replies and a pager, and records a vote on one
 * evaluation. Page_Load checks the sid, passes the supplier to the nav bar, applies a vote if the
 * Vote parameter is set and then calls ListShopEval. ListShopEval loads evaluations, replies and
 * page counts in one DataSet and builds two pagers: a short prev/page/next one at the top and a
 * numbered one below. The vote uses CurrentUser from WebUIBase.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.WebUI;

namespace MeltaRo.Store
{
    public class ShopEval : WebUIBase
    {
        protected UserControl Header1;
        protected HtmlForm form1;
        protected Label lblTopPage;
        protected DropDownList ddlSort;
        protected Repeater rptShopEval;
        protected Panel plPage;
        protected Label lbPage;
        protected UserControl Helper1;
        protected UserControl Footer1;
        protected Modules.StoreNavBar StoreNavBar1;

        protected SupplierDetail supplierDetail = new SupplierDetail();
        /// <summary>
        /// Set to the fourth table of the evaluation DataSet in ListShopEval.
        /// </summary>
        protected DataTable dt = new DataTable();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                int sid = Utils.ReqIntParams("sid", -1);
                if (!sid.Equals(-1))
                {
                    supplierDetail = SupplierDB.GetSupplierInfo(sid);
                    if (supplierDetail == null)
                    {
                        Response.Write(Utils.ShowMsg("商家不存在"));
                        Response.Write(Utils.Redirect("default.aspx"));
                        Response.End();
                    }

                    StoreNavBar1.supplierDetail = supplierDetail;

                    // The vote runs before the listing. Because vote does not end the response,
                    // the list is still built and written on the same request after the vote's
                    // message and redirect output.
                    if (Utils.ReqStrParams("Vote","").Length>0)
                    {
                        vote();
                    }
                    ListShopEval(sid);
                }
                else
                {
                    Response.Write(Utils.ShowMsg("商家不存在"));
                    Response.Write(Utils.Redirect("default.aspx"));
                    Response.End();
                }
            }
        }

        private void ListShopEval(int sid)
        {
            string sort = Utils.ReqStrParams("sort","0");

            // Two evaluations per page; count, goodper and pagecount are filled by reference from
            // GetShopEvalAndReply.
            int pagesize = 2;
            int page = Utils.ReqIntParams("Page", 1);
            int pagecount = 0;
            int goodper = 0;
            int count = 0;
            DataSet ds = ShopEvalDB.GetShopEvalAndReply(page, pagesize, sort, sid, ref count, ref goodper, ref pagecount);
            // Links each evaluation in table 0 to its replies in table 1 by ShopEvalID under the
            // name relation.
            ds.Relations.Add("relation", ds.Tables[0].Columns["ShopEvalID"], ds.Tables[1].Columns["ShopEvalID"]);
            rptShopEval.DataSource = ds.Tables[0];
            rptShopEval.DataBind();
            dt = ds.Tables[3];

            // The pager is hidden whenever goodper is 0, whatever count or pagecount hold.
            // Otherwise both pagers are built, and each stays empty when there is only one page.
            if (goodper == 0)
            {
                plPage.Visible = false;
            }
            else
            {
                string pager = "";
                string pagerinfo = "";
                bool noprev = false;


                //分页
                if (pagecount > 1)
                {
                    // The first page gets an empty prev span and the last page an empty next span.
                    // Other pages link to page-1 and page+1, keeping sid and sort.
                    if (page == 1)
                    {
                        pagerinfo += "<span class=\"xp-store-prev\"></span>";
                    }
                    else
                    {
                        pagerinfo += "<span class=\"xp-store-prev\"><a href=\"ShopEval.aspx?sid="+supplierDetail.SupplierID+"&sort="+sort+"&page=" + (page - 1) + "\"/></a></span >";
                    }
                    pagerinfo += "<span class=\"xp-store-pagenum\">第" + page + "页</span>";
                    if (page == pagecount)
                    {
                        pagerinfo += "<span class=\"xp-store-next\"></span >";
                    }
                    else
                    {
                        pagerinfo += "<span class=\"xp-store-next\"><a href=\"ShopEval.aspx?sid=" + supplierDetail.SupplierID + "&sort=" + sort + "&page=" + (page + 1) + "\"/></a></span >";
                    }
                }

                //下拉分页
                if (pagecount > 1)
                {
                    if (page == 1)
                    {
                        pager += "<span class=\"xp-store-prev\"></span>";
                    }
                    else
                    {
                        pager += "<span class=\"xp-store-prev\"><a href=\"ShopEval.aspx?sid=" + supplierDetail.SupplierID + "&sort=" + sort + "&page=" + (page - 1) + "\"/></a></span >";
                    }
                    // Pages 1 and pagecount are always linked, and so are pages within two of the
                    // current page. Each run of other pages collapses into one dots span; noprev
                    // marks that dots were just written and is cleared inside the window. With
                    // page 6 of 10 this gives 1 ... 4 5 6 7 8 ... 10.
                    for (int i = 1; i <= pagecount; i++)
                    {
                        if (i == 1 || i == pagecount)
                        {
                            pager += "<a href=\"ShopEval.aspx?sid=" + supplierDetail.SupplierID + "&sort=" + sort + "&page=" + i + "\"/>" + i.ToString() + "</a>";
                        }
                        else if (i < page - 2)
                        {
                            if (!noprev)
                            {
                                pager += "<span class=\"dots\">...</span>";
                                noprev = true;
                            }
                        }
                        else if (i >= page - 2 && i <= page + 2)
                        {
                            pager += "<a href=\"ShopEval.aspx?sid=" + supplierDetail.SupplierID + "&sort=" + sort + "&page=" + i + "\"/>" + i.ToString() + "</a>";
                            if (noprev)
                            {
                                noprev = false;
                            }
                        }
                        else
                        {
                            if (i < pagecount)
                            {
                                if (!noprev)
                                {
                                    pager += "<span class=\"dots\">...</span>";
                                    noprev = true;
                                }
                            }
                        }
                    }
                    if (page == pagecount)
                    {
                        pager += "<span class=\"xp-store-next\"></span >";
                    }
                    else
                    {
                        pager += "<span class=\"xp-store-next\"><a href=\"ShopEval.aspx?sid=" + supplierDetail.SupplierID + "&sort=" + sort + "&page=" + (page + 1) + "\"/></a></span >";
                    }
                }
                lblTopPage.Text = pagerinfo;
                lbPage.Text =pager;

                // Rebinds the repeater to all evaluation rows through a PagedDataSource with
                // paging off, replacing the earlier binding.
                PagedDataSource objPage = new PagedDataSource();
                objPage.DataSource = ds.Tables[0].DefaultView;
                rptShopEval.DataSource = objPage;
                rptShopEval.DataBind();
            }
        }
        //投票
        private void vote()
        {
            string url = Request.Url.AbsoluteUri;
            // The redirect target is the URL cut just before the character preceding the first
            // lowercase vote, so .../ShopEval.aspx?sid=3&vote=1,3,9 becomes
            // .../ShopEval.aspx?sid=3. The match is case-sensitive.
            int urlcut = url.IndexOf("vote")-1;

            // The parameter holds three comma-separated integers in the order vote, sid,
            // evaluation ID. A part that is missing or not a number makes the conversion throw.
            string ShopEvalid = Request.QueryString["vote"];
            string[] temp=ShopEvalid.Split(',');
            int vote=Convert.ToInt32(temp[0]);
            int sid=Convert.ToInt32(temp[1]);
            int shopevalid=Convert.ToInt32(temp[2]);
            int code=0;
            string msg="";
            // code and msg come back by reference, and only msg is shown to the user.
            ShopEvalDB.ShopEvalVote(CurrentUser.MemberID, shopevalid, sid, vote, ref code, ref msg);

            Response.Write(Utils.ShowMsg(msg));
            Response.Write(Utils.Redirect(url.Substring(0,urlcut)));
                
            
        }

	}
}
