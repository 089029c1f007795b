using System;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Interface;
using MeltaRo.Utility;
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 产品分类列表
    /// </summary>
    public class List : WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected System.Web.UI.UserControl LeftNav1;
        protected System.Web.UI.UserControl ListBuyLimited;
        protected System.Web.UI.WebControls.Repeater rptTopSale;
        protected System.Web.UI.UserControl CatTopSaleProduct;
        protected System.Web.UI.WebControls.Repeater rptRecent;
        protected System.Web.UI.UserControl UserNewlyViewProducts1;
        protected System.Web.UI.WebControls.Literal ltrAD;
        protected System.Web.UI.WebControls.Repeater rptHotPdt;
        protected System.Web.UI.UserControl CatHotPdt;
        protected System.Web.UI.WebControls.Repeater rptNews;
        protected System.Web.UI.WebControls.Label lblPdtNum;
        protected System.Web.UI.WebControls.Label lblTopPage;
        protected System.Web.UI.WebControls.DataList dlProducts1;
        protected System.Web.UI.WebControls.DataList dlProducts2;
        protected System.Web.UI.WebControls.DataList dlProducts3;
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        public string name = "";
        public string position = "";
        public string categoryno = "";
        public string parentno = "";
        public string productad = "";

        public string screening = "";//筛选项

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //输出缓存设置
            if (config.UseCache)
            {
                string pht = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                Response.AddFileDependency(pht.Replace("/","\\"));
                Response.Cache.VaryByParams["CatID"] = true;
                //添加参数筛选（06/9/12）
                Response.Cache.VaryByParams["BrandID"] = true;//品牌
                Response.Cache.VaryByParams["page"] = true;//分页
                Response.Cache.VaryByParams["display"] = true;//显示方式
                Response.Cache.VaryByParams["OrderSort"] = true;//排序
                Response.Cache.VaryByParams["lp"] = true;//价格区间参数
                Response.Cache.VaryByParams["hp"] = true;//价格区间高 高价
                Response.Cache.VaryByParams["tid"] = true;//类型ID
                Response.Cache.VaryByParams["p"] = true;//属性参数
                Response.Cache.VaryByParams["keyword"] = true;//关键词

                Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
            }
            if (!IsPostBack)
            {
                int catID = Utils.ReqIntParams("CatID", -1);
                if (catID.Equals(-1))
                {
                    Response.Write("对不起，该分类不存在或已经被删除！<a href=\"" + webSite + "default.aspx\">点击这里返回首页</a>");
                    Response.End();
                }
                else
                {
                    InitList();
                }
                ltrAD.Visible = false;
            }
        }

        /// <summary>
        /// 初始化列表
        /// </summary>
        private void InitList()
        {
            int pageSize = 32; //每页显示的商品数
            int pageIndex = Utils.ReqIntParams("Page", 1); //当前页
            string catid = Utils.ReqStrParams("CatID", "0");//分类ID
            string brandid = Utils.ReqStrParams("BrandID", "0");//品牌ID
            int sid = Utils.ReqIntParams("sid", -1);//购物券ID
            string pdtname = Utils.ReqStrParams("keyword", "");//搜索关键词
            string attributes = string.Empty;//属性
            string subcat = Utils.ReqStrParams("subcat", "0");//是否选择子分类产品，1：选中
            decimal lowprice = Utils.ReqDecParams("lp", 0m);//价格区间-低
            decimal highprice = Utils.ReqDecParams("hp", 0m);//价格区间-高
            int tid = Utils.ReqIntParams("tid", 0);//类型ID
            string recentClass = Request.Cookies["recent"] == null ? "" : Request.Cookies["recent"].Value.ToString();//最近储存范围
            string attrSql = "";//属性参数

            if (!catid.Equals("-1"))
            {
               if (Request.QueryString["p"] != null)
               {
                   string p = Request.QueryString["p"].ToString();
                   foreach(string p_temp in p.Split('_'))
                   {
                       string[] p_temp1 = p_temp.Split(',');//第一个是属性类型表的索引
                       
                       string inClause = "";
                       string valueIDs = "";
                       for (int i = 0; i < p_temp1.Length; i++)
                       {
                           if (i == 0)
                           {
                               if (Utils.IsInt(p_temp1[i]))
                               {
                                   inClause = inClause + "and P" + p_temp1[i] + " in (";
                               }
                               else
                               {
                                   break;
                               }
                           }
                           else
                           {
                               if (Utils.IsInt(p_temp1[i]) && p_temp1[i] != "0")
                               {
                                   valueIDs += p_temp1[i];
                                   if (i != p_temp1.Length - 1)
                                   { valueIDs += ","; }
                               }
                           }
                       }
                       if (valueIDs != "")
                       {
                           if (valueIDs.Substring(valueIDs.Length - 1, 1) == ",")
                           { valueIDs = valueIDs.Substring(0, valueIDs.Length - 1); }
                           attrSql += inClause + valueIDs + ") ";
                       }
                   }
               }
            }
            int recordsCount = 0;
            int pCount = 0;
            int errorCode = 0; //0：没有异常
            string errorText = string.Empty;
            string sort =getSort(Utils.ReqStrParams("OrderSort", "1"));

            DataSet ds = PdtDB.GetProductList(pdtname, attributes, catid, subcat, brandid, lowprice, highprice, attrSql, 
                tid, sort,sid,recentClass,pageSize, pageIndex, ref position, ref pCount, ref recordsCount, ref errorCode, ref errorText);

            if (errorCode == 0)
            {
                DataTable CategoryInfo = ds.Tables[0];//当前分类信息
                DataTable products = ds.Tables[1];//产品列表
                DataTable brand = ds.Tables[2];//品牌
                DataTable category = ds.Tables[3];//属性
                DataTable topsale = ds.Tables[4];//销售排行
                DataTable recent = ds.Tables[5];//最近访问
                DataTable hot = ds.Tables[6];//热门产品
                DataTable news = ds.Tables[7];//新品

                if (CategoryInfo.Rows.Count == 0)
                {
                    Response.Write("对不起，该分类不存在或已经被删除！<a href=\"" + webSite + "default.aspx\">点击这里返回首页</a>");
                    Response.End();
                }

                name = CategoryInfo.Rows[0]["Name"].ToString();
                categoryno = CategoryInfo.Rows[0]["CategoryNo"].ToString();

                parentno = CategoryInfo.Rows[0]["ParentNo"].ToString();
                productad = CategoryInfo.Rows[0]["ProductAd"].ToString();

                rptTopSale.DataSource = topsale;
                rptTopSale.DataBind();

                rptRecent.DataSource = recent;
                rptRecent.DataBind();

                rptHotPdt.DataSource = hot;
                rptHotPdt.DataBind();

                rptNews.DataSource = news;
                rptNews.DataBind();

                string props = "";
                if (category.Rows.Count > 0)
                {
                    props = category.Rows[0][0].ToString();
                }
                else 
                {
                    props = "{\"props\":[]}";
                }
                if (props.Length == 0)
                {
                    props = "{\"props\":[]}";
                }
                PropsDetail pd = MeltaRo.DBUtility.MeltaRoJson.Deserialize<PropsDetail>(props);

                string page = Utils.ReqStrParams("page", "1");//当前分页
                string display = Utils.ReqStrParams("display", "2");//2:wlist();1:hlist();3:piclist()
                string orderSort = Utils.ReqStrParams("OrderSort", "1");
                string type = Utils.ReqStrParams("type", "1");//类型
                string lp = Utils.ReqStrParams("lp", "0");//低价
                string hp = Utils.ReqStrParams("hp", "0");//高价
                string tid1 = Utils.ReqStrParams("tid", "0");//类型ID
                string p = Utils.ReqStrParams("p", "");//属性参数
                StringBuilder screen = new StringBuilder();

                #region 品牌项
                if (brand.Rows.Count > 0)
                {
                    screen.Append("<dl><dt>品牌：</dt><dd><span class=\"" + GetClass(brandid, "0") + "\"><a href=\"" + HttpUtility.HtmlEncode(webSite + "categorys-" + catid + "-0-1-" + display + "-" + orderSort + "-" + type + "-" + lp + "-" + hp + "-" + tid1 + "-" + p + "-" + pdtname + "." + config.html) + "\">全部</a></span>");
                    for (int i = 0; i < brand.Rows.Count; i++)
                    {
                        screen.Append("<span class=\"" + GetClass(brandid, brand.Rows[i]["BrandID"].ToString()) + "\"><a href=\"" + HttpUtility.HtmlEncode(webSite + "categorys-" + catid + "-" + brand.Rows[i]["BrandID"] + "-1-" + display + "-" + orderSort + "-" + type + "-" + lp + "-" + hp + "-" + tid1 + "-" + p + "-" + pdtname + "." + config.html) + "\">" + brand.Rows[i]["BrandName"] + "</a></span>");
                    }
                    screen.Append("</dd></dl>");
                }
                #endregion
                #region 筛选属性
                //只显示筛选项的属性
                int jj = 0;
                foreach (PropsList ps in pd.Props)
                {
                    if (ps.Type != "1")
                    {
                        jj++;
                        screen.Append("<dl><dt>" + ps.Name + "：</dt><dd><span class=\"" + GetParaClass(jj, 0) + "\"><a href=\"" + HttpUtility.HtmlEncode(webSite + "categorys-" + catid + "-" + brandid + "-1-" + display + "-" + orderSort + "-" + type + "-" + lp + "-" + hp + "-" + tid1 + "-" + GetParas(jj, 0) + "-" + pdtname + "." + config.html) + "\">全部</a></span>");
                        int ii = 0;
                        foreach (PropOptionsList opt in ps.Options)
                        {
                            ii++;
                            screen.Append("<span class=\"" + GetParaClass(jj, ii) + "\"><a href=\"" + HttpUtility.HtmlEncode(webSite + "categorys-" + catid + "-" + brandid + "-1-" + display + "-" + orderSort + "-" + type + "-" + lp + "-" + hp + "-" + tid1 + "-" + GetParas(jj, ii) + "-" + pdtname + "." + config.html) + "\">" + opt.Value + "</a></span>");
                        }
                        screen.Append("</dd></dl>");
                    }
                }
                #endregion
                screening = screen.ToString();

                if (recordsCount == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    string sphtml = "";
                    string pkhtml = "<span class=\"page-info\">" + pageIndex.ToString() + "/" + pCount.ToString() + "</span>";
                    bool dotsShown = false;//是否已输出分页的省略号
                    //上一页
                    if (pCount > 1)
                    {
                        if (pageIndex == 1)
                        {
                            sphtml = sphtml + "<span class=\"prev-disabled\">上一页</span>";//上一页
                            pkhtml = pkhtml + "<span class=\"prev-disabled\">上一页</span>";
                        }
                        else
                        {
                            sphtml = sphtml + "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                            pkhtml = pkhtml + "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                        }
                    }
                    //普通页码
                    for (int i = 1; i <= pCount; i++)
                    {
                        if (i == pageIndex)
                        {
                            sphtml = sphtml + "<b>" + i.ToString() + "</b>";
                        }
                        else
                        {
                            if (i == 1 || i == pCount)
                            {
                                sphtml = sphtml + "<a href='" + getUrl(1, i.ToString()) + "'>" + i.ToString() + "</a>";
                            }
                            else
                                if (i < pageIndex - 2)
                                {
                                    if (!dotsShown)
                                    {
                                        sphtml += "<span class=\"dots\">...</span>";
                                        dotsShown = true;
                                    }
                                }
                                else
                                    if (i >= pageIndex - 2 && i <= pageIndex + 2)
                                    {
                                        sphtml = sphtml + "<a href='" + getUrl(1, i.ToString()) + "'>" + i.ToString() + "</a>";
                                        if (dotsShown)
                                        { dotsShown = false; }
                                    }
                                    else
                                    {
                                        if (i < pCount)
                                        {
                                            if (!dotsShown)
                                            {
                                                sphtml += "<span class=\"dots\">...</span>";
                                                dotsShown = true;
                                            }
                                        }
                                    }
                        }
                    }
                    //下一页
                    if (pCount > 1)
                    {
                        if (pageIndex == pCount && pCount != 1)
                        {
                            sphtml += "<span class=\"next-disabled\">下一页</span>";
                            pkhtml += "<span class=\"next-disabled\">下一页</span>";
                        }
                        else
                        {
                            sphtml += "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                            pkhtml = pkhtml + "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                        }
                    }
                    lblPdtNum.Text = "共<strong>" + recordsCount.ToString() + "</strong>款商品";
                    lblTopPage.Text = pkhtml;
                    lbPage.Text = sphtml;
               
                    string control = "dlProducts";
                    switch (display)
                    {
                        case "1":
                            control = "dlProducts1";
                            break;
                        case "3":
                            control = "dlProducts2";
                            break;
                        default:
                            control = "dlProducts3";
                            break;
                    }
                    PagedDataSource pds = new PagedDataSource();
                    pds.DataSource = products.DefaultView;
                    DataList dl = ((DataList)FindControl(control));
                    dl.DataSource = pds;
                    dl.DataBind();
                    products.Clear();
                }
                products.Dispose();
            }
            else
            {
                throw new Exception(errorText);
            }
        }

        private string GetParas(int index, int no)
        {
            string retval = "";
            string sort = Utils.ReqStrParams("p", "");
            if (sort != "")
            {
                string[] sorts = sort.Split('_');
                bool m = false;
                for (int i = 0; i < sorts.Length; i++)
                {
                    string[] ps = sorts[i].Split(',');//第一个是属性类型表的索引
                    if (ps[0] == index.ToString())
                    {
                        if (Utils.IsInt(ps[0]))
                        {
                            retval = retval + ps[0] + "," + no.ToString();
                            m = true;
                        }
                    }
                    else
                    {
                        if (int.Parse(ps[0]) > index && !m)
                        { retval = retval + index + "," + no + "_"; }
                        retval = retval + ps[0] + "," + ps[1];
                    }
                    if (i != sorts.Length - 1)
                    {
                        retval += "_";
                    }
                    else
                    {
                        if (int.Parse(ps[0]) < index && !m)
                        {
                            retval = retval + "_" + index + "," + no;
                        }
                    }
                }
            }
            else
            {
                retval = index + "," + no;
            }
            return retval;
        }

        private string GetClass(string current, string value)
        {
            return current == value ? "selected" : "normal";
        }

        private string GetParaClass(int index, int no)
        {
            string retval = "";
            string sort = "_" + Utils.ReqStrParams("p", "") + "_";
            string pattern = "_" + index.ToString()+",";
            if (no != 0)
            {
                pattern = "_" + index.ToString() + "," + no.ToString() + "_";
                retval = sort.IndexOf(pattern) == -1 ? "normal" : "selected";
            }
            else
            {
                int iis = sort.IndexOf(pattern);//该项是否选中
                if (iis == -1)
                { retval = "selected"; }
                else
                {
                    pattern = "_" + index.ToString() + ",0_";
                    retval = sort.IndexOf(pattern) == -1 ? "normal" : "selected";
                }
            }
            return retval;
        }

        /// <summary>
        /// 排序方式
        /// </summary>
        /// <param name="sort">排序参数</param>
        /// <returns></returns>
        private string getSort(string sort)
        {
            string retval = "";
            switch (sort)
            {
                case "1":
                    retval = " Order By Sort DESC";
                    break;
                case "2":
                    retval = " Order By AddTime DESC";
                    break;
                case "3":
                    retval = " Order By p.MemberPrice ASC";
                    break;
                case "4":
                    retval = " Order By p.MemberPrice DESC";
                    break;
                case "5":
                    retval = " Order By AddTime ASC";
                    break;
                case "6":
                    retval = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    retval = " Order By AddTime ASC";
                    break;
                case "8":
                    retval = " Order By Hits Desc";
                    break;
                default:
                    retval = "";
                    break;
            }
            return retval;
        }

        public string getUrl(int arg, string temp)
        {
            string catid = Utils.ReqStrParams("CatID", "0");
            string brandid = Utils.ReqStrParams("BrandID", "0");
            string page = Utils.ReqStrParams("page", "1");//当前分页
            string display = Utils.ReqStrParams("display", "2");//2:wlist();1:hlist();3:piclist()
            string orderSort = Utils.ReqStrParams("OrderSort", "1");
            string type = Utils.ReqStrParams("type", "1");//类型
            string lp = Utils.ReqStrParams("lp", "0");//低价
            string hp = Utils.ReqStrParams("hp", "0");//高价
            string tid1 = Utils.ReqStrParams("tid", "0");//类型ID
            string p = Utils.ReqStrParams("p", "");//属性参数
            string pdtname = Utils.ReqStrParams("keyword", "");//搜索关键词
            if (arg == 1 && temp != "")
            { page = temp; }
            else
                if (arg == 2)
                { page = "1"; }
            if (arg == 2 && temp != "")
            { display = temp; }
            if (arg == 3 && temp != "")
            { orderSort = temp; }
            return HttpUtility.HtmlEncode(webSite + "categorys-" + catid + "-" + brandid + "-" + page + "-" + display + "-" + orderSort + "-" + type + "-" + lp + "-" + hp + "-" + tid1 + "-" + p + "-" + pdtname + "." + config.html);
        }

        public string GetSortMode()
        {
            string orderSort = Request.QueryString["OrderSort"] == null ? "1" : Request.QueryString["OrderSort"].ToString();

            StringBuilder sortMode = new StringBuilder();

            sortMode.Append("<div class=\"sort_mode_item" + (orderSort == "6" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "6") + "\">销量</a><span></span></div>");

            sortMode.Append("<div id=\"sort_price\" class=\"sort_mode_item" + ((orderSort == "3" || orderSort == "4") ? " smi_selected" : "") + "\">");

            sortMode.Append("<dl><dt>价格<span></span></dt>");
            sortMode.Append("<dd><a href=\"" + getUrl(3, "3") + "\">低-高</a></dd>");
            sortMode.Append("<dd><a href=\"" + getUrl(3, "4") + "\">高-低</a></dd>");
            sortMode.Append("</dl></div>");

            sortMode.Append("<div class=\"sort_mode_item" + (orderSort == "8" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "8") + "\">浏览量</a><span></span></div>");
            sortMode.Append("<div class=\"sort_mode_item" + (orderSort == "2" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "2") + "\">上架时间</a><span></span></div>");
            return sortMode.ToString();
        }

        public string GetDisplayMode()
        {
            string display = Request.QueryString["display"] == null ? "2" : Request.QueryString["display"].ToString();
            string hlist = GetResourceString("HList");
            string wlist = GetResourceString("WList");
            string plist = GetResourceString("PList");

            StringBuilder dm = new StringBuilder();
            dm.Append("<dl><dt>" + GetResourceString("DisplayMode") + "</dt>");
            dm.Append("<dd><a title=\""+hlist+"\" href=\"" + getUrl(2, "1") + "\" class=\"" + (display == "1" ? "hlist_selected" : "hlist") + "\">"+hlist+"</a></dd>");
            dm.Append("<dd><a title=\""+wlist+"\" href=\"" + getUrl(2, "2") + "\" class=\"" + (display == "2" ? "wlist_selected" : "wlist") + "\">"+wlist+"</a></dd>");
            dm.Append("<dd><a title=\""+plist+"\" href=\"" + getUrl(2, "3") + "\" class=\"" + (display == "3" ? "piclist_selected" : "piclist") + "\">"+plist+"</a></dd>");
            dm.Append("</dl>");
            return dm.ToString();
        }

        public int GetTopCategory()
        {
            return CategoryDB.GetTopCategory(int.Parse(Request.QueryString["CatID"]));
        }
    }
}
