using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class VideoList : WebUIBase
    {
        protected Label lbPage;
        protected Panel plNoProduct;
        protected Panel plPage;
        protected Label lblTotalPage;
        protected Label lblPagerInfo;
        protected HtmlForm Form1;

        public string categoryname = "";
        private VideoCatDetails category = new VideoCatDetails();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != "0")
                {
                    try
                    {
                        int CatID = int.Parse(Request.QueryString["CatID"]);
                        category = new VideoCatDB().GetVideoCatDetails(CatID);
                        categoryname = category.Name;
                    }
                    catch { }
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

        #region 获取视频列表

        /// <summary>
        /// 获取视频数据
        /// </summary>
        public void BindProductList(string dID, int count)
        {
            int pagesize = count;
            string category = "0";
            string pageinfo = "0 - 0";
            int page = 1;
         

            //获取页码
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] != "0")
            {
                page = int.Parse(Request.QueryString["Page"].Trim());
            }


            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "")
            {
                category = Request.QueryString["CatID"].Trim();
            }

            VideoDB vdb = new VideoDB();
            int TotalCount = 0;
            DataTable dt = vdb.GetList("", category, 2, 1, "", page, pagesize, ref TotalCount);
            if (TotalCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int totlePage = GetTotalPage(TotalCount, pagesize);
                //当前页数不超过总页数
                if (page > totlePage)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                }
                else
                {

                    //设置本页显示的记录范围
                    if ((page * pagesize) < TotalCount)
                    {
                        pageinfo = ((page - 1) * pagesize + 1).ToString() + " - " + (page * pagesize).ToString();
                    }
                    else
                    {
                        pageinfo = (((page - 1) * pagesize) + 1).ToString() + " - " + TotalCount;
                    }

                    string strpage = "";
                    for (int i = 0; i < totlePage; i++)
                    {
                        if (i + 1 == page)
                        {
                            strpage += "<b>" + (i + 1).ToString() + "</b>  ";
                        }
                        else
                        {
                            if (page < 3)
                            {
                                if (i < 5)
                                {
                                    strpage += "<a href='" + getUrl(i + 1) + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                            else
                            {
                                if (i > page - 4 && i < page + 2)
                                {
                                    strpage += "<a href='" + getUrl(i + 1) + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                        }
                    }

                    PagedDataSource objPds = new PagedDataSource();
                    objPds.DataSource = dt.DefaultView;
                    objPds.AllowPaging = true;
                    objPds.PageSize = pagesize;

                    lbPage.Text = strpage;
                    DataList dlProducts = (DataList)this.FindControl(dID);
                    dlProducts.DataSource = objPds;
                    dlProducts.DataBind();
                    lblPagerInfo.Text = string.Format(GetResourceString("VideoPagerFormat"), "<span id=\"curpage\">" + page + "</span>", "<span id=\"totalpage\">" + totlePage + "</span>", pageinfo, TotalCount.ToString());
                }
            }
        }
        #endregion

        #region 共用函数

        /// <summary>
        /// 获取URL
        /// </summary>
        /// <param name="page">页序号</param>
        /// <returns></returns>
        private string getUrl(int page)
        {
            string CatID = Request.QueryString["CatID"] == null ? "0" : Request.QueryString["CatID"];
            string url = "/" + WebUIBase.ShopFolder + "VideoList-" + CatID + "-" + page + "." + config.html;
            return HttpUtility.HtmlEncode(url);
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <param name="count">总记录数</param>
        /// <param name="page">每页显示记录数</param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            int totle;
            int totalrecord = count;
            if (totalrecord % page == 0)
            {
                totle = totalrecord / page;
            }
            else
            {
                totle = totalrecord / page + 1;
            }
            return totle;
        }
        #endregion

        #region 当前位置
        /// <summary>
        /// 显示当前位置
        /// </summary>
        /// <returns></returns>
        public string GetCurrentPosition()
        {
            string position;
            position = "<a href=\"/" + WebUIBase.ShopFolder + "Default.aspx\">" + GetResourceString("Home") + "</a>&nbsp;&gt;&nbsp;<a href='/" + WebUIBase.ShopFolder + "VideoList." + config.html + "'>视频列表</a>";
            int Catid = 0;
            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "0")
            {
                try
                {
                    VideoCatDB DCB = new VideoCatDB();
                    Catid = int.Parse(Request.QueryString["CatID"].Trim());
                    //get the CategoryNo
                    Decimal cateno = DCB.GetCategoryNo(Catid);
                    string strCat = "";
                    while (cateno > MeltaRo.Common.Utils.MAX_VALUE)
                    {
                        string categoryName = DCB.GetCategoryName(decimal.Parse(cateno.ToString("f0")));
                        strCat = "&nbsp;&gt;&nbsp;<a href=\"/" + WebUIBase.ShopFolder + "VideoList-" + DCB.GetCategoryID(Decimal.Parse(cateno.ToString("f0"))) + "." + config.html + "\">" + categoryName + "</a>" + strCat;
                        //get parent category no
                        cateno = Decimal.Parse(((cateno / MeltaRo.Common.Utils.MAX_VALUE) + 0.5M).ToString("f0")) - 1;
                    }
                    position += strCat;
                }
                catch { }
            }
            return position;

        }
        #endregion
    }
}
