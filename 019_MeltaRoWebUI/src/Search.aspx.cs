using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Common;

using MeltaRo;
using Discuz.Config;
using System.Text;

namespace MeltaRo.WebUI
{
    public class Search : WebUIBase
    {
        public List<string> keyList = new List<string>();
        public string keyword = string.Empty;

        #region 控件
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected HtmlForm Form1;
        protected Repeater rptCategory;
        protected Repeater rptBrand;
        protected Label lblPdtNum;
        protected Label lblTopPage;
        protected DataList dlProducts1;
        protected DataList dlProducts2;
        protected DataList dlProducts3;
        protected Label lbPage;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        protected DataList dlTopNav;
        protected DataList dlLeftNav;
        protected DataList dlProducts;
        protected DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.TextBox txtHighPrice;
        protected System.Web.UI.WebControls.TextBox txtLowPrice;
        protected Panel plPage;
        protected Panel plNoProduct;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax")
                {
                    // 部分刷新
                    string action = Request.QueryString["action"];
                }
                else
                {
                    //搜索关键字过滤
                    keyword = Utils.ReqStrParams("keyword", "").Replace(" ", "").Replace("'", "").Replace("%", "").Replace("@", "").Replace("/", "");
                }
            }
        }

        /// <summary>
        /// 编译产品列表数据
        /// </summary>
        /// <param name="dID"></param>
        /// <param name="size"></param>
        public void BindProductList(string dID, int size)
        {
            int pageSize = size;
            int pageIndex = Utils.ReqIntParams("page", 1);
            string cid = Utils.ReqStrParams("cid", "0"); //系类
            string bid = Utils.ReqStrParams("bid", "0"); //品牌
            int sid = Utils.ReqIntParams("sid", -1);     //系类下分类
            string keyword = SplitKeyword(this.keyword.ToLower());

            string subcat = Utils.ReqStrParams("subcat", "0"); // 系列 & 子类
            decimal lp = Utils.ReqDecParams("lp", 0);
            decimal hp = Utils.ReqDecParams("hp", 0);

            string fuSql = "";

            //参数集合
            #region 参数集合
            if (cid != "-1")
            {
                if (Request.QueryString["p"] != null)
                {
                    string[] parms = Request.QueryString["p"].ToString().Split('_');

                    for (int i = 0; i < parms.Length; i++)
                    {
                        string[] iparms = parms[i].Split(',');
                        string tmpsql = "";
                        string typeke = "";
                        for (int j = 0; j < iparms.Length; j++)
                        {
                            if (j == 0)
                            {
                                if (Utils.IsInt(iparms[j])) tmpsql += "and P" + iparms[j] + " in (";
                                else break;
                            }
                            else
                            {
                                if (Utils.IsInt(iparms[j]) && iparms[j] != "0")
                                {
                                    typeke += iparms[j];
                                    if (j != (iparms.Length - 1)) typeke += ",";
                                }
                            }
                        }

                        if (typeke != "")
                        {
                            if (typeke.Substring(typeke.Length - 1, 1) == ",") typeke = typeke.Substring(0, typeke.Length - 1);

                            fuSql += tmpsql + typeke + ") ";
                        }
                    }
                }
            }
            #endregion

            DataSet ds;

            int count = 0;
            int page = 0;
            int msg = 0;
            string ErrorMes = string.Empty;
            string filesearchSort = getSort(Utils.ReqStrParams("OrderSort", "1"));
            string condition = "";

            ds = PdtDB.SearchPdt(this.keyword, keyword, cid, subcat, bid, lp, hp, fuSql, filesearchSort, sid, pageSize, pageIndex, ref condition, ref page, ref count, ref msg, ref ErrorMes);

            if (msg == 0)
            {
                rptCategory.DataSource = ds.Tables[1];
                rptCategory.DataBind();
                rptBrand.DataSource = ds.Tables[2];
                rptBrand.DataBind();

                DataTable dt = ds.Tables[0];

                if (count == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    //分页
                    string str_PageTop = "";
                    string str_Page = "<span class=\"page-info\">" + pageIndex.ToString() + "/" + page.ToString() + "</span>";

                    bool allowshow = false;

                    if (page > 1)
                    {
                        if (pageIndex == 1)
                        {
                            str_PageTop += "<span class=\"prev-disabled\">上一页</span>";
                            str_Page += "<span class=\"prev-disabled\">上一页</span>";
                        }
                        else
                        {
                            str_PageTop += "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                            str_Page += "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                        }
                    }
                    for (int i = 1; i <= page; i++)
                    {
                        if (i == pageIndex)
                            str_PageTop += "<b>" + i + "</b>";
                        else
                        {
                            if (i == 1 || i == page)
                                str_PageTop += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                            else
                            {
                                if (i < (pageIndex - 2))
                                {
                                    if (!allowshow)
                                    {
                                        str_PageTop += "<span class=\"dots\">...</span>";
                                        allowshow = true;
                                    }
                                }
                                else if (i >= (pageIndex - 2) && i <= (pageIndex + 2))
                                {
                                    str_PageTop += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                                    if (allowshow) allowshow = false;
                                }
                                else
                                {
                                    if (i < page)
                                    {
                                        if (!allowshow)
                                        {
                                            str_PageTop += "<span class=\"dots\">...</span>";
                                            allowshow = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (page > 1)
                    {
                        if (pageIndex == page && page != 1)
                        {
                            str_PageTop += "<span class=\"next-disabled\">下一页</span>";
                            str_Page += "<span class=\"next-disabled\">下一页</span>";
                        }
                        else
                        {
                            str_PageTop += "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                            str_Page += "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                        }
                    }

                    this.lblPdtNum.Text = "共<strong>" + count.ToString() + "</strong>款商品";
                    this.lblTopPage.Text = str_Page;
                    this.lbPage.Text = str_PageTop;

                    PagedDataSource pds = new PagedDataSource();
                    pds.DataSource = dt.DefaultView;

                    DataList dl = (DataList)this.FindControl(dID);
                    dl.DataSource = pds;
                    dl.DataBind();

                    dt.Clear();
                }
                dt.Dispose();
            }
            else
            {
                throw new Exception(ErrorMes);
            }
        }

        /// <summary>
        /// 得到排序
        /// </summary>
        /// <returns></returns>
        private string getSort(string sort)
        {
            string filesearchSort;
            switch (sort)
            {
                case "1":
                    filesearchSort = " Order By Sort DESC";
                    break;
                case "2":
                    filesearchSort = " Order By AddTime DESC";
                    break;
                case "3":
                    filesearchSort = " Order By MemberPrice ASC";
                    break;
                case "4":
                    filesearchSort = " Order By MemberPrice DESC";
                    break;
                case "5":
                    filesearchSort = " Order By AddTime ASC";
                    break;
                case "6":
                    filesearchSort = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    filesearchSort = " Order By SaleNum ASC,Sort Desc";
                    break;
                case "8":
                    filesearchSort = " Order By Hits Desc";
                    break;
                default:
                    filesearchSort = "";
                    break;
            }

            return filesearchSort;
        }

        public string getUrl(int type, string temp)
        {
            string keyword = Utils.ReqStrParams("keyword", "");
            string cid = Utils.ReqStrParams("cid", "0"); //系类
            string bid = Utils.ReqStrParams("bid", "0"); //品牌
            string lp = Utils.ReqStrParams("lp", "0");
            string hp = Utils.ReqStrParams("hp", "0");
            string p = Utils.ReqStrParams("p", "0");
            string page = Utils.ReqStrParams("page", "1");
            string display = Utils.ReqStrParams("display", "2");
            string sort = Utils.ReqStrParams("OrderSort", "1");

            if (type == 1 && temp != "") { page = temp; }
            else if (type == 2) { page = "1"; }

            if (type == 2 && temp != "") { display = temp; }

            if (type == 3 && temp != "") { sort = temp; }

            string Url = webSite + "search.aspx?keyword=" + Server.UrlEncode(keyword) + "&cid=" + Server.UrlEncode(cid) + "&bid=" + Server.UrlEncode(bid) + "&lp=" + Server.UrlEncode(lp) + "&hp=" + Server.UrlEncode(hp) + "&p=" + Server.UrlEncode(p) + "&page=" + Server.UrlEncode(page) + "&display=" + Server.UrlEncode(display) + "&OrderSort=" + Server.UrlEncode(sort);

            return Url;
        }

        /// <summary>
        /// 客户端显示排序
        /// </summary>
        /// <returns></returns>
        public string GetSortMode()
        {
            var sort = (Request.QueryString["OrderSort"] == null) ? "1" : Request.QueryString["OrderSort"].ToString();
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"sort_mode_item" + ((sort == "6") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "6") + "\">销量</a></div>");
            sb.Append("<div id=\"sort_price\" class=\"sort_mode_item" + ((sort == "3" || sort == "4") ? " smi_selected" : "") + "\">");
            sb.Append("<dl><dt>价格</dt>");
            sb.Append("<dd><a href=\"" + getUrl(3, "3") + "\">低-高</a></dd>");
            sb.Append("<dd><a href=\"" + getUrl(3, "4") + "\">高-低</a></dd>");
            sb.Append("</dl></div>");
            sb.Append("<div class=\"sort_mode_item" + ((sort == "8") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "8") + "\">浏览量</a></div>");
            sb.Append("<div class=\"sort_mode_item" + ((sort == "2") ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "2") + "\">上架时间</a></div>");
            return sb.ToString();
        }

        /// <summary>
        /// 客户端显示列表模式
        /// </summary>
        /// <returns></returns>
        public string GetDisplayMode()
        {
            var displayType = (Request.QueryString["display"] == null) ? "2" : Request.QueryString["display"].ToString();  // 显示模式
            var hListName = GetResourceString("HList");
            var wListName = GetResourceString("WList");
            var pListName = GetResourceString("PList");
            StringBuilder sb = new StringBuilder();
            sb.Append("<dl><dt>" + GetResourceString("DisplayMode") + "</dt>");
            sb.Append("<dd><a title=\"" + hListName + "\" href=\"" + getUrl(2, "1") + "\" class=\"" + ((displayType == "1") ? "hlist_selected" : "hlist") + "\">" + hListName + "</a></dd>");
            sb.Append("<dd><a title=\"" + wListName + "\" href=\"" + getUrl(2, "2") + "\" class=\"" + ((displayType == "2") ? "wlist_selected" : "wlist") + "\">" + wListName + "</a></dd>");
            sb.Append("<dd><a title=\"" + pListName + "\" href=\"" + getUrl(2, "3") + "\" class=\"" + ((displayType == "3") ? "piclist_selected" : "piclist") + "\">" + pListName + "</a></dd>");
            sb.Append("</dl>");
            return sb.ToString();
        }

        /// <summary>
        /// 拆分关键字列表
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private string SplitKeyword(string str)
        {
            StringBuilder sb = new StringBuilder(0);

            string rectStr = string.Empty;

            //最后一个英文或数字
            string letter = string.Empty;  //英文
            string num = string.Empty;     //数字

            string sqlFormat = "(CHARINDEX('{0}', ProductName) > 0)";

            for (int i = 0; i < str.Length; i++)
            {
                if (Utils.IsChineseLetter(str[i].ToString()))
                {
                    if (!keyList.Contains(str[i].ToString()))
                    {
                        keyList.Add(str[i].ToString());
                        sb.Append(string.Format(sqlFormat, str[i]) + " And ");
                    }
                }
                else if (char.IsLetter(str[i]))  //字母
                {
                    letter += str[i];

                    if (num != string.Empty && !keyList.Contains(num))
                    {
                        keyList.Add(num);
                        sb.Append(string.Format(sqlFormat, num) + " And ");
                    }
                    num = string.Empty;
                }
                else if (char.IsNumber(str[i]))  //数字
                {
                    num += str[i];
                    if (letter != string.Empty && !keyList.Contains(letter))
                    {
                        keyList.Add(letter);
                        sb.Append(string.Format(sqlFormat, letter) + " And ");
                    }
                    letter = string.Empty;

                }
                else
                {
                    if (num != string.Empty && !keyList.Contains(num))
                    {
                        keyList.Add(num);
                        sb.Append(string.Format(sqlFormat, num) + " And ");
                    }
                    else if (letter != string.Empty && !keyList.Contains(letter))
                    {
                        keyList.Add(letter);
                        sb.Append(string.Format(sqlFormat, letter) + " And ");
                    }
                    num = string.Empty;
                    letter = string.Empty;
                }
            }

            if (letter != string.Empty && !keyList.Contains(letter))
            {
                keyList.Add(letter);
                sb.Append(string.Format(sqlFormat, letter) + " And ");
            }
            if (num != string.Empty && !keyList.Contains(num))
            {
                keyList.Add(num);
                sb.Append(string.Format(sqlFormat, num) + " And ");
            }

            rectStr = sb.ToString();

            if (rectStr != string.Empty)
            {
                rectStr = rectStr.Substring(0, rectStr.Length - 5); // 去掉最后一个'And'
            }

            return rectStr;
        }

        /// <summary>
        /// 对返回结果关键字进行高亮
        /// </summary>
        /// <returns></returns>
        public string HightLightKey(string str)
        {
            for (int i = 0; i < keyList.Count; i++)
            {
                str = str.ToLower().Replace(keyList[i], "<%%>" + keyList[i] + "</%%>");
            }

            return str.Replace("<%%>", "<font color=\"red\">").Replace("</%%>", "</font>");
        }
    }
}
