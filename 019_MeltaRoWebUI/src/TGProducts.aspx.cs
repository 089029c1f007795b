using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 站外促销商品列表
    /// </summary>
    public class TGProducts : WebUIBase
    {
        protected Panel plPage;
        protected Panel plNoProduct;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected Repeater rptPdts1;
        protected Repeater rptPdts2;
        protected Repeater rptPdts3;
        protected Label lblPdtNum;
        protected Label lblTopPage;
        protected DataList dlProducts1;
        protected DataList dlProducts2;
        protected DataList dlProducts3;
        protected Label lbPage;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (config.UseCache)
            {
                string strFilePath = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                this.Response.AddFileDependency(strFilePath.Replace("/", "\\"));

                this.Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                this.Response.Cache.SetCacheability(HttpCacheability.Public);
                this.Response.Cache.SetValidUntilExpires(true);
                this.Response.Cache.VaryByParams["Number"] = true;
                this.Response.Cache.VaryByParams["Page"] = true;
            }
        }


        /// <summary>
        /// 绑定产品列表
        /// </summary>
        /// <param name="dID">数据表标识</param>
        /// <param name="count">显示数量（ 0 为全部）</param>
        public void BindProductList(string dID, int count)
        {
            int currentPage = 0;
            int pageSize = 12;
            string cateNo = "";
            int status = 0;

            //页码
            currentPage = Utils.ReqIntParams("Page", 1);
            //分类编号
            cateNo = Utils.ReqStrParams("Number", "0");
            //状态
            status = Utils.ReqIntParams("status", 2);
            //排序：0是默认：按促销排序：1是按照价格从高到低：2是按照价格从低到高；4是[销量从低到高]；3是[销量从高到低]。
            int orderSort = Utils.ReqIntParams("OrderSort", 0);

            int total = 0;
            int totalPage = 0;
            int result = 0;

            string supplierAreaID = "";

            string strMsg = "";

            DataSet ds = PromotionDB.GetTGGoodsList(supplierAreaID, pageSize,
                currentPage, cateNo, orderSort, status, ref totalPage, ref total, ref result, ref strMsg);

            if (result == 0)
            {
                rptPdts1.DataSource = ds.Tables[1];
                rptPdts1.DataBind();

                rptPdts2.DataSource = ds.Tables[2];
                rptPdts2.DataBind();

                rptPdts3.DataSource = ds.Tables[3];
                rptPdts3.DataBind();


                DataTable dtPdt = ds.Tables[0];

                if (total == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    string pager = "";
                    string topPager = "<span class=\"page-info\">" + currentPage + "/" + totalPage + "</span>";                    

                    bool dotsShown = false;
                    if (totalPage > 1)
                    { 
                        if (currentPage == 1)
                        {   
                            pager += "<span class=\"prev-disabled\">上一页</span>";
                            topPager += "<span class=\"prev-disabled\">上一页</span>";
                        }
                        else
                        {
                            pager += "<a class=\"prev\" href=\"" + getUrl(1, (currentPage - 1).ToString()) + "\">上一页</a>";
                            topPager += "<a class=\"prev\" href=\"" + getUrl(1, (currentPage - 1).ToString()) + "\">上一页</a>";
                        }
                    }



                    for (int i = 1; i <= totalPage; i++)
                    {
                        if (i == currentPage)
                        {
                            pager += "<b>" + i.ToString() + "</b>";

                        }
                        else
                        {
                            if (i == 1 || i == totalPage)
                            {
                                pager += "<a href='" + getUrl(1, i.ToString()) + "'>" + i.ToString() + "</a>";
                            }
                            else
                            {
                                if (i < currentPage - 2)
                                {
                                    if (dotsShown == false)
                                    {
                                        pager += "<span class=\"dots\">...</span>";
                                        dotsShown = true;
                                    }
                                }
                                else if (i >= currentPage - 2 && i <= currentPage + 2)
                                {
                                    pager += "<a href='" + getUrl(1, i.ToString()) + "'>" + i.ToString() + "</a>";
                                    if (dotsShown == true)
                                    {
                                        dotsShown = false;
                                    }
                                }
                                else
                                {
                                    if (i < totalPage)
                                    {
                                        if (dotsShown == false)
                                        {
                                            pager += "<span class=\"dots\">...</span>";
                                            dotsShown = true;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    if (totalPage > 1)
                    {
                        if (currentPage == totalPage && totalPage != 1)
                        { 
                            pager += "<span class=\"next-disabled\">下一页</span>";
                            topPager += "<span class=\"next-disabled\">下一页</span>";
                        }
                        else
                        {
                            pager += "<a class=\"next\" href=\"" + getUrl(1, (currentPage + 1).ToString()) + "\">下一页</a>";
                            topPager += "<a class=\"next\" href=\"" + getUrl(1, (currentPage + 1).ToString()) + "\">下一页</a>";
                        }


                    }

                    this.lblPdtNum.Text = "共<strong>" + total.ToString() + "</strong>款商品";
                    this.lblTopPage.Text = topPager;
                    this.lbPage.Text = pager;

                    //绑定商品列表
                    PagedDataSource pgdatasource = new PagedDataSource();
                    pgdatasource.DataSource = dtPdt.DefaultView;

                    DataList dl = (DataList)this.FindControl(dID);
                    dl.DataSource = pgdatasource;
                    dl.DataBind();

                    dtPdt.Clear();

                }

                dtPdt.Dispose();
            }
            else
            {
                throw new Exception(strMsg);
            }

        }

        /// <summary>
        /// 获得剩余时间
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetRemainingTime(string time)
        {
            string strReturn = GetResourceString("ThisProductHasExpired");
            TimeSpan st = DateTime.Parse(time) - DateTime.Now;
            if (st.Days > 0 || st.Hours > 0 || st.Minutes > 0 || st.Seconds > 0)
            {
                strReturn = "";
                if (st.Days > 0)
                {
                    if (st.Days > 1)
                    {
                        strReturn += st.Days.ToString() + GetResourceString("Days");
                    }
                    else
                    {
                        strReturn += st.Days.ToString() + GetResourceString("Day");
                    }
                }
                if (st.Hours > 0)
                {
                    if (st.Hours > 1)
                    {
                        strReturn += st.Hours.ToString() + GetResourceString("Hours");
                    }
                    else
                    {
                        strReturn += st.Hours.ToString() + GetResourceString("Hour");
                    }
                }
                if (st.Minutes > 0)
                {
                    strReturn += st.Minutes.ToString() + GetResourceString("Minutes");
                }
            }
            return strReturn;
        }

        

        /// <summary>
        /// 取共的页数
        /// </summary>
        /// <param name="count">总数量</param>
        /// <param name="page">页面数量</param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            int pagecount;
            int all = count;
            if (all % page == 0)
            {
                pagecount = all / page;
            }
            else
            {
                pagecount = all / page + 1;
            }
            return pagecount;
        }
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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


        public string getUrl(int type, string temp)
        {
            string strUrl;
            string Number = Request.Params["Number"] == null ? "0" : Request.Params["Number"].ToString();
            string page = Request.Params["page"] == null ? "1" : Request.Params["page"].ToString();
            string display = Request.Params["display"] == null ? "2" : Request.Params["display"].ToString();
            string orderSort = Request.Params["OrderSort"] == null ? "0" : Request.Params["OrderSort"].ToString();
            string status = Request.Params["status"] == null ? "2" : Request.Params["status"].ToString();

            if (type == 1 && temp != "")
            {
                page = temp;
            }
            else if (type == 2)
            {
                page = "1";
            }

            if (type == 2 && temp != "")
            {
                display = temp;
            }


            if (type == 3 && temp != "")
            {
                orderSort = temp;
            }

            //产品展页
            strUrl = "/" + WebUIBase.ShopFolder + "tg/products-" + Number + "-" + page + "-" + display + "-" + orderSort + "-" + status + "." + config.html;

            return strUrl;
        }

        /// <summary>
        /// 产品排序
        /// </summary>
        /// <returns></returns>
        public string GetSortMode()
        {
            String OrderBy;
            OrderBy = Request.QueryString["OrderSort"] == null ? "0" : Request.QueryString["OrderSort"].ToString();

            StringBuilder sb = new StringBuilder();

            sb.Append("<div class=\"sort_mode\">价格排序：</div>");
            sb.Append("<div class=\"sort_mode_item" + (OrderBy == "2" ? " up_selected" : " up") + "\"><a href=\"" + getUrl(3, "2") + "\">低-高</a></div>");
            sb.Append("<div class=\"sort_mode_item" + (OrderBy == "1" ? " down_selected" : " down") + "\"><a href=\"" + getUrl(3, "1") + "\">高-低</a></div>");
            sb.Append("<div class=\"sort_mode\">人气排序：</div>");
            sb.Append("<div class=\"sort_mode_item" + (OrderBy == "4" ? " up_selected" : " up") + "\"><a href=\"" + getUrl(3, "4") + "\">低-高</a></div>");
            sb.Append("<div class=\"sort_mode_item" + (OrderBy == "3" ? " down_selected" : " down") + "\"><a href=\"" + getUrl(3, "3") + "\">高-低</a></div>");

            return sb.ToString();
        }

        /// <summary>
        /// 产品列表 显示方式
        /// </summary>
        /// <returns></returns>
        public string GetDisplayMode()
        {
            string DMode = (Request.QueryString["display"] == null) ? "2" : Request.QueryString["display"].ToString();

            string resHList = GetResourceString("HList");
            string resWList = GetResourceString("WList");
            string resPList = GetResourceString("PList");


            StringBuilder sb = new StringBuilder();
            sb.Append(
                "<dl><dt>" + GetResourceString("DisplayMode") + "</dt>"
                + "<dd><a title=\"" + resHList + "\" href=\"" + getUrl(2, "1") + "\" class=\""
                + ((DMode == "1") ? "hlist_selected" : "hlist")
                + "\">" + resHList + "</a></dd>"
                + "<dd><a title=\"" + resWList + "\" href=\"" + getUrl(2, "2") + "\" class=\""
                + ((DMode == "2") ? "wlist_selected" : "wlist")
                + "\">" + resWList + "</a></dd>"
                + "<dd><a title=\"" + resPList + "\" href=\"" + getUrl(2, "3") + "\" class=\""
                + ((DMode == "3") ? "piclist_selected" : "piclist")
                + "\">" + resPList + "</a></dd>"
            );

            sb.Append("</dl>");

            return sb.ToString();
        }

    }
}
