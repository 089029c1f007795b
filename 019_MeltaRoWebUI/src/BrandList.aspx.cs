using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
    public class BrandList : WebUIBase
    {
        protected Literal ltrAD;
        protected Label lblPdtNum;
        protected Label lblTopPage;
        protected DataList dlProducts1;
        protected DataList dlProducts2;
        protected DataList dlProducts3;
        protected Panel plPage;
        protected Label lbPage;
        protected Panel plNoProduct;

        public string name = "";
        public BrandDetails brand = new BrandDetails();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (config.UseCache)
            {
                //启用静态页面缓存
                string fRootPath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                Response.AddFileDependency(fRootPath.Replace("/", "\\"));
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
            }
            if (!IsPostBack)
            {
                string type = Utils.ReqStrParams("type", "");
                if (type == "ajax")
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetProp":
                            Response.Write(GetProp(int.Parse(Request.QueryString["cid"])));
                            break;
                    }
                    Response.End();
                }
                int id = Utils.ReqIntParams("BrandID", 0);
                if (id.Equals(0))
                {
                    Response.Redirect(webSite + "index." + config.html);
                    return;
                }
                BrandDB BDB = new BrandDB();
                brand = BDB.GetBrandDetails(id);
                name = brand.BrandName;

                if (!IsLicensed()) return;

                ltrAD.Visible = false;
            }
        }

        private string GetProp(int cid)
        {
            PdtTypeDB PTD = new PdtTypeDB();
            return PTD.GetPropsByCat(cid);
        }

        /// <summary>
        /// 筛选条
        /// </summary>
        /// <returns></returns>
        public string ScreeningBar()
        {
            string CatID = Utils.ReqStrParams("CatID", "0");
            string BrandID = HttpUtility.HtmlEncode(Utils.ReqStrParams("BrandID", "0"));
            string page = Utils.ReqStrParams("page", "1");
            string display = HttpUtility.HtmlEncode(Utils.ReqStrParams("display", "2"));
            string ordersort = HttpUtility.HtmlEncode(Utils.ReqStrParams("OrderSort", "1"));
            string view = HttpUtility.HtmlEncode(Utils.ReqStrParams("type", "1"));
            string p = HttpUtility.HtmlEncode(Utils.ReqStrParams("p", ""));
            System.Text.StringBuilder ABuilder = new System.Text.StringBuilder();
            ABuilder.Append("<dl><dt>分类：</dt><dd><span class=\""
                + GetClass(CatID, "0") + "\"><a href=\"blist-0-" + BrandID + "-1-" + display + "-" + ordersort + "-" + view + "-" + p + "." + config.html + "\">全部</a></span>");

            try
            {
                BrandDB BDB = new BrandDB();
                SqlDataReader SDR = BDB.GetCatByBrand(int.Parse(BrandID));
                while (SDR.Read())
                {
                    ABuilder.Append("<span class=\"" + GetClass(CatID, SDR["CategoryID"].ToString()) + "\"><a href=\"blist-" + SDR["CategoryID"] + "-" + BrandID + "-1-" + display + "-" + ordersort + "-" + view + "-" + p + "." + config.html + "\">" + SDR["Name"] + "</a></span>");
                }
                SDR.Close();
            }
            catch { }
            ABuilder.Append("</dd></dl>");
            return ABuilder.ToString();
        }
        #region 排序与筛选

        /// <summary>
        /// 与的值
        /// </summary>
        /// <param name="para">查询字符串</param>
        /// <param name="index">属性值序号</param>
        /// <param name="no">属性值编号</param>
        /// <returns></returns>
        private string GetParas(string para, int index, int no)
        {
            string paras = "";
            if (para != "")
            {
                string[] p = para.Split('_');
                bool DO = false;
                for (int i = 0; i < p.Length; i++)
                {
                    string[] va = p[i].Split(',');
                    if (va[0] == index.ToString())
                    {
                        if (Utils.IsInt(va[0]))
                        {
                            paras += va[0] + "," + no;
                            DO = true;
                        }
                    }
                    else
                    {
                        if (int.Parse(va[0]) > index && !DO)
                            paras += index + "," + no + "_";
                        paras += va[0] + "," + va[1];
                    }
                    if (i != p.Length - 1)
                        paras += "_";
                    else
                        if (int.Parse(va[0]) < index && !DO)
                            paras += "_" + index + "," + no;
                }
            }
            else
            {
                paras = index + "," + no;
            }
            return paras;
        }

        /// <summary>
        /// 与选定的值比较，相同为selected
        /// </summary>
        /// <param name="current"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string GetClass(string current, string value)
        {
            return current == value ? "selected" : "normal";
        }

        /// <summary>
        /// 比较对于属性的取值，以确定所属属性值的样式
        /// </summary>
        /// <param name="para"></param>
        /// <param name="index"></param>
        /// <param name="no"></param>
        /// <returns></returns>
        private string GetParaClass(string para, int index, int no)
        {
            string cssClass = "";
            string wrappedPara = "_" + para + "_";
            string pr = "_" + index + ",";
            if (no != 0)
            {
                pr = "_" + index + "," + no + "_";
                cssClass = wrappedPara.IndexOf(pr) == -1 ? "normal" : "selected";
            }
            else
            {
                int k = wrappedPara.IndexOf(pr);
                if (k == -1)
                {
                    cssClass = "selected";
                }
                else
                {
                    pr = "_" + index + "," + "0" + "_";
                    cssClass = wrappedPara.IndexOf(pr) == -1 ? "normal" : "selected";
                }
            }
            return cssClass;
        }
        #endregion
        #region 当前位置
        /// <summary>
        /// 显示当前位置
        /// </summary>
        /// <returns></returns>
        public string GetCurrentPosition()
        {
            string position = "";
            int CatID = Utils.ReqIntParams("CatID", 0);
            int BrandID = Utils.ReqIntParams("BrandID", 0);
            try
            {
                position = CategoryDB.GetCategoryPath(CatID,BrandID);
            }
            catch
            {
            }
            return position;
        }
        #endregion
        #region 商品列表

        /// <summary>
        /// 获取商品数据
        /// </summary>
        public void BindProductList(string dID, int count)
        {
            int pagesize = count;
            int page = Utils.ReqIntParams("Page", 1);
            string category = Utils.ReqStrParams("CatID", "0");
            string brand = Utils.ReqStrParams("BrandID", "0");
            int sid = Utils.ReqIntParams("sid", -1);
            string keyword = Utils.ReqStrParams("keyword", "");
            string pid = "";
            string subCat = Utils.ReqStrParams("subcat", "0");
            decimal lp = Utils.ReqDecParams("lp", 0);
            decimal hp = Utils.ReqDecParams("hp", 0);
            int TagID = Utils.ReqIntParams("TagID", 0);
            string cp = "";
            int totalcount = 0;
            int totalpage = 0;
            int rowcount = 0;
            string strprotectprice = string.Empty;
            string ordersql = getSort(Utils.ReqStrParams("OrderSort", "1"));
            string newcp = "";

            DataTable dt = PdtDB.GetProductList(keyword, pid, category, subCat, brand, lp, hp, cp, TagID, ordersql, sid, "", pagesize, page, ref newcp, ref totalpage, ref totalcount, ref rowcount, ref strprotectprice).Tables[1];


            if (totalcount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                if (page > totalpage)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                    return;
                }
                string strpage = "";
                string mstrpage = "<span class=\"page-info\">" + page + "/" + totalpage + "</span>";

                bool isCutPage = false;

                if (totalpage > 1)
                {
                    if (page == 1)
                    {
                        strpage += "<span class=\"prev-disabled\">上一页</span>";
                        mstrpage += "<span class=\"prev-disabled\">上一页</span>";
                    }
                    else
                    {
                        strpage += "<a class=\"prev\" href=\"" + getUrl(1, (page - 1).ToString()) + "\">上一页</a>";
                        mstrpage += "<a class=\"prev\" href=\"" + getUrl(1, (page - 1).ToString()) + "\">上一页</a>";
                    }
                }

                for (int i = 1; i <= totalpage; i++)
                {
                    if (i == page)
                    {
                        strpage += "<b>" + i + "</b>";
                    }
                    else if (i == 1 || i == totalpage)
                    {
                        strpage += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                    }
                    else if (i < page - 2)
                    {
                        if (!isCutPage)
                        {
                            strpage += "<span class=\"dots\">...</span>";
                            isCutPage = true;
                        }
                    }
                    else if (i >= page - 2 && i <= page + 2)
                    {
                        strpage += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                        if (isCutPage)
                        {
                            isCutPage = false;
                        }
                    }
                    else
                    {
                        if (i < totalpage)
                        {
                            if (!isCutPage)
                            {
                                strpage += "<span class=\"dots\">...</span>";
                                isCutPage = true;
                            }
                        }
                    }
                }

                if (totalpage > 1)
                {
                    if (page == totalpage && totalpage != 1)
                    {
                        strpage += "<span class=\"next-disabled\">下一页</span>";
                        mstrpage += "<span class=\"next-disabled\">下一页</span>";
                    }
                    else
                    {
                        strpage += "<a class=\"next\" href=\"" + getUrl(1, (page + 1).ToString()) + "\">下一页</a>";
                        mstrpage += "<a class=\"next\" href=\"" + getUrl(1, (page + 1).ToString()) + "\">下一页</a>";
                    }
                }
                lblPdtNum.Text = "共<strong>" + totalcount.ToString() + "</strong>款商品";
                lblTopPage.Text = mstrpage;
                lbPage.Text = strpage;

                PagedDataSource objPds = new PagedDataSource();
                objPds.DataSource = dt.DefaultView;
                objPds.AllowPaging = true;
                objPds.PageSize = pagesize;

                DataList dlProducts = (DataList)this.FindControl(dID);
                dlProducts.DataSource = objPds;
                dlProducts.DataBind();

                dt.Clear();
            }
            dt.Dispose();

        }

        #endregion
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
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }

        #endregion
        /// <summary>
        /// 排序方式
        /// </summary>
        /// <param name="sort"></param>
        /// <returns></returns>
        private string getSort(string sort)
        {
            string strSort = "";
            switch (sort)
            {
                case "1":
                    strSort = " Order By Sort DESC";
                    break;
                case "2":
                    strSort = " Order By AddTime DESC";
                    break;
                case "3":
                    strSort = " Order By p.MemberPrice ASC";
                    break;
                case "4":
                    strSort = " Order By p.MemberPrice DESC";
                    break;
                case "5":
                    strSort = " Order By AddTime ASC";
                    break;
                case "6":
                    strSort = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    strSort = " Order By AddTime ASC";
                    break;
                case "8":
                    strSort = " Order By Hits Desc";
                    break;
                default:
                    strSort = "";
                    break;
            }
            return strSort;
        }
        #region 排序和查看方式
        /// <summary>
        /// 获取当前的排序URL
        /// </summary>
        /// <param name="arg">参数序号</param>
        /// <param name="temp">参数值</param>
        /// <returns></returns>
        public string getUrl(int arg, string temp)
        {
            string CatID = Utils.ReqStrParams("CatID", "0");
            string BrandID = Utils.ReqStrParams("BrandID", "0");
            string page = Utils.ReqStrParams("page", "1");
            string display = Utils.ReqStrParams("display", "2");
            string ordersort = Utils.ReqStrParams("OrderSort", "1");
            string view = Utils.ReqStrParams("type", "1");
            string p = Utils.ReqStrParams("p", "");
            if (arg == 1 && temp != "") page = temp;
            else if (arg == 2) page = "1";
            if (arg == 2 && temp != "") display = temp;
            if (arg == 3 && temp != "") ordersort = temp;
            string url = "/" + WebUIBase.ShopFolder + "blist-" + CatID + "-" + BrandID + "-" + page + "-" + display + "-" + ordersort + "-" + view + "-" + p + "." + config.html;
            return HttpUtility.HtmlEncode(url);
        }

        /// <summary>
        /// 显示方式
        /// </summary>
        /// <returns></returns>
        public string GetSortMode()
        {
            string url = (Request.QueryString["OrderSort"] == null) ? "1" : Request.QueryString["OrderSort"].ToString();
            System.Text.StringBuilder ABuilder = new System.Text.StringBuilder();
            ABuilder.Append("<div class=\"sort_mode_item" + ((url == "6") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "6") + "\">销量</a><span></span></div>");
            ABuilder.Append("<div id=\"sort_price\" class=\"sort_mode_item" + ((url == "3" || url == "4") ? " smi_selected" : "") + "\">");
            ABuilder.Append("<dl><dt>价格<span></span></dt>");
            ABuilder.Append("<dd><a href=\"" + getUrl(3, "3") + "\">低-高</a></dd>");
            ABuilder.Append("<dd><a href=\"" + getUrl(3, "4") + "\">高-低</a></dd>");
            ABuilder.Append("</dl></div>");
            ABuilder.Append("<div class=\"sort_mode_item" + ((url == "8") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "8") + "\">浏览量</a><span></span></div>");
            ABuilder.Append("<div class=\"sort_mode_item" + ((url == "2") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "2") + "\">上架时间</a><span></span></div>");

            return ABuilder.ToString();
        }
        /// <summary>
        /// 展示方式
        /// </summary>
        /// <returns></returns>
        public string GetDisplayMode()
        {
            string type = (Request.QueryString["display"] == null) ? "2" : Request.QueryString["display"].ToString();
            string hListName = base.GetResourceString("HList");
            string wListName = base.GetResourceString("WList");
            string pListName = base.GetResourceString("PList");
            System.Text.StringBuilder ABuilder = new System.Text.StringBuilder();
            ABuilder.Append("<dl><dt>" + base.GetResourceString("DisplayMode") + "</dt>");
            ABuilder.Append("<dd><a title=\"" + hListName + "\" href=\"" + getUrl(2, "1") + "\" class=\"" + (type == "1" ? "hlist_selected" : "hlist") + "\">" + hListName + "</a></dd>");
            ABuilder.Append("<dd><a title=\"" + wListName + "\" href=\"" + getUrl(2, "2") + "\" class=\"" + (type == "2" ? "wlist_selected" : "wlist") + "\">" + wListName + "</a></dd>");
            ABuilder.Append("<dd><a title=\"" + pListName + "\" href=\"" + getUrl(2, "3") + "\" class=\"" + (type == "3" ? "piclist_selected" : "piclist") + "\">" + pListName + "</a></dd>");
            ABuilder.Append("</dl>");
            return ABuilder.ToString();
        }
        #endregion
    }
}
