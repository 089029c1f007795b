using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Collections.Generic;
using MeltaRo.Entity;
using System.IO;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 产品详细合一
    /// </summary>
    public class Preview : WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected Repeater rptAlsoPurchased;
        protected Repeater rptHotPdt;
        protected Repeater rptPrePdts;
        protected Repeater rptPreGifts;
        protected Repeater rptFittings;
        protected DataGrid dgBuyRecord;
        protected Repeater rptRelatedProducts;
        protected Literal ltrAD;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        protected DataList dlTopNav;
        protected DataList dlLeftNav;

        DataSet ds;
        protected DataTable dtProduct, dtHotSale, dtRelPdt, dtRelImg, dtPackagePdt, dtFitting, dtPmtInfo, dtTopSale, dtRecent;
        protected ProductDetail product = new ProductDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 加载常用请求
            if (MeltaRo.Common.Utils.request(Request.QueryString["type"]) && MeltaRo.Common.Utils.request(Request.QueryString["Action"]))
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetImg":
                        GetImg(Request.QueryString["pids"]);
                        break;

                    case "GetPackageGID":
                        Response.Write(new ProductDB().GetPackagePdtGID(int.Parse(Request.QueryString["PackagePID"].ToString())));
                        break;

                    default:
                        break;
                }
                Response.End();

            }

            #endregion



            if (config.UseCache)
            {
                //获取全站的文件绝对路径
                string strFilePath = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                int cachePid = Utils.ReqIntParams("PID", -1);
                string productFilePath = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Product_" + cachePid.ToString() + ".txt";
                if (!File.Exists(productFilePath))
                {
                    FileStream fs = new FileStream(productFilePath, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter w = new BinaryWriter(fs);
                    w.Write(DateTime.Now.ToString());
                    w.Close();
                    fs.Close();
                }

                this.Response.AddFileDependency(strFilePath.Replace("/", "\\"));
                this.Response.AddFileDependency(productFilePath.Replace("/", "\\"));
                this.Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                this.Response.Cache.SetCacheability(HttpCacheability.Public);
                this.Response.Cache.SetValidUntilExpires(true);
            }

            if (!IsPostBack)
            {
                int pid = Utils.ReqIntParams("PID", -1);

                #region 产品验证
                if (pid == -1)
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Index." + config.html));
                    Response.End();
                }
                InitShowSetting(pid);
                if (product.ProductName == null)
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Index." + config.html));
                    Response.End();
                }
                #endregion

                #region 设置最近访问的商品Cookie

                string _cookieStr = Request.Cookies["recent"] == null ? "" : "," + Request.Cookies["recent"].Value.ToString();

                if (_cookieStr.IndexOf(pid.ToString()) != -1)
                {
                    _cookieStr = (_cookieStr + ",").Replace("," + pid.ToString() + ",", ",");
                    _cookieStr = _cookieStr.Substring(0, _cookieStr.Length - 1);
                }
                _cookieStr = pid.ToString() + _cookieStr;

                if (_cookieStr.Split(',').Length > 10)
                {
                    int s = _cookieStr.LastIndexOf(',');
                    int ss = _cookieStr.Length - s;
                    _cookieStr = _cookieStr.Remove(s, ss);
                }

                HttpCookie cookie = new HttpCookie("recent");
                cookie.Expires = DateTime.Now.AddYears(1);
                cookie.Value = _cookieStr;
                Response.Cookies.Add(cookie);

                #endregion
            }
        }
        /// <summary>
        /// 初始化产品详细页数据集
        /// </summary>
        private void InitShowSetting(int pid)
        {
            int userId = CurrentUser == null ? -1 : CurrentUser.MemberID;
            string recent = string.Empty;
            if (Request.Cookies["recent"] != null)
            {
                recent = Request.Cookies["recent"].Value;
            }
            ds = PdtDB.GetPdtRelateInfo(pid, userId, recent);

            dtProduct = ds.Tables[0];
            dtRelImg = ds.Tables[1];
            dtPmtInfo = ds.Tables[2];
            dtTopSale = ds.Tables[3];
            dtHotSale = ds.Tables[4];
            dtRecent = ds.Tables[5];
            dtPackagePdt = ds.Tables[6];
            dtFitting = ds.Tables[7];
            dtRelPdt = ds.Tables[8];

            product = PdtDB.GetPdtUIDetail(dtProduct); //简单填充实体  

            rptAlsoPurchased.DataSource = dtTopSale;
            rptAlsoPurchased.DataBind();

            rptHotPdt.DataSource = dtHotSale.DefaultView;
            rptHotPdt.DataBind();



        }
        /// <summary>
        /// 得到缩略图图片
        /// </summary>
        /// <param name="pids"></param>
        private void GetImg(string pids)
        {
            ProductDB pdtDB = new ProductDB();
            DataTable dtImg = pdtDB.GetThumbnailImg(pids);
            dtImg.TableName = "Products";
            Response.Write(MeltaRo.DBUtility.MeltaRoJson.DtToJSON(dtImg));


        }









        #region 获取字段值列表
        /// <summary>
        /// 获取自定义属性内容

        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public string GetCustomChoice(int i, int fieldID)
        {
            string sRet = "";

            return sRet;
        }


        /// <summary>
        /// 是否使用图片

        /// </summary>
        /// <param name="fieldID"></param>
        /// <returns></returns>
        public bool IsUseImg(int fieldID)
        {
            ProductFieldDB pfDB = new ProductFieldDB();
            return pfDB.IsUseImg(fieldID);
        }


        /// <summary>
        /// 读取字段明细内容

        /// </summary>
        /// <param name="fieldID"></param>
        /// <returns></returns>
        public DataTable GetFieldItems(string fieldID)
        {
            ProductDB pDB = new ProductDB();
            return pDB.GetFieldItems(int.Parse(fieldID));
        }

        /// <summary>
        /// 获取Chekcbox或者是Radio

        /// </summary>
        /// <param name="fieldID"></param>
        /// <returns></returns>
        public string GetButtonType(string fieldID)
        {
            ProductDB pDB = new ProductDB();
            if (pDB.GetFieldItems(int.Parse(fieldID)).Rows.Count > 1)
            {
                if (pDB.IsFieldMultiple(int.Parse(fieldID)))
                {
                    return "checkbox";
                }
                else
                {
                    return "radio";
                }
            }
            else
            {
                return "radio' style='display:none";
            }
        }



        #endregion

        #region 配件绑定

        /// <summary>
        /// 配件绑定

        /// </summary>
        public void BindFittings()
        {
            if (product.ProductName != null)
            {
                rptFittings.DataSource = dtFitting.DefaultView;
                rptFittings.DataBind();
            }

        }

        /// <summary>
        /// 猜你喜欢
        /// </summary>
        /// <param name="topNum"></param>
        public void BindRelatedProducts(int topNum)
        {
            if (product.ProductName != null)
            {
                rptRelatedProducts.DataSource = dtRelPdt.DefaultView;
                rptRelatedProducts.DataBind();
            }
        }

        /// <summary>
        /// 绑定相关商品对应别的图片
        /// </summary>
        /// <returns></returns>
        public string BindRelatedImgs()
        {
            string imgHtml = "";
            if (dtRelImg.Rows.Count > 0)
            {
                for (int i = dtRelImg.Rows.Count, j = 0; j < i; j++)
                {
                    imgHtml += "<li class=\"thumbnail_li\"><img class=\"related_img\" src=\"/" + WebUIBase.ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[j]["imgfolder"] + dtRelImg.Rows[j]["img6"] + "\" img1=\"/" + WebUIBase.ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[j]["imgfolder"] + dtRelImg.Rows[j]["img1"] + "\"" + "img2=\"/" + WebUIBase.ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[j]["imgfolder"] + dtRelImg.Rows[j]["img2"] + "\" /></li>";
                }
            }
            return imgHtml;
        }


        #endregion

        #region 当前位置

        /// <summary>
        /// 当前位置
        /// </summary>

        public string GetCurrentPosition()
        {
            string cs = "";
            try
            {
                cs = CategoryDB.GetCategoryPath(product.CategoryID, product.BrandID);
            }
            catch
            {
            }

            return cs;

        }
        #endregion


        /// <summary>
        /// InitializeComponent
        /// </summary>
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
        /// <summary>
        /// 得到捆绑的packgeinfo
        /// </summary>
        /// <returns></returns>
        public string GetPackageInfo()
        {
            string x = "";
            for (int i = 0; i < dtPackagePdt.Rows.Count; i++)
            {
                x += (x == "" ? "" : "^") + dtPackagePdt.Rows[i]["PackageInfo"];
            }
            return x;
        }

        /// <summary>
        /// 得到商品的分类编号
        /// </summary>
        /// <returns></returns>
        public string GetCategoryID(string productID)
        {
            string s = "";

            s = (Utils.GetTableValues("Product", "CategoryID", "ProductID", productID, "")).ToString();

            return s;
        }

        /// <summary>
        /// 得到分类的编号
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        public string GetCategoryNo(string productID)
        {
            string no = "";
            try
            {
                no = new CategoryDB().GetCategoryNo(int.Parse(GetCategoryID(productID))).ToString();
            }
            catch (Exception)
            {
                no = "-1";
            }
            return no;
        }
        /// <summary>
        /// 取得限时促销的剩余天数
        /// </summary>
        /// <param name="limitedTime"></param>
        /// <returns></returns>
        public string GetLimitedDay(string limitedTime)
        {
            DateTime limitTime = DateTime.Parse(DateTime.Parse(limitedTime).ToString("yyyy-MM-dd"));
            return (limitTime > DateTime.Now) ? (limitTime - DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))).Days.ToString() : "0";
        }

        /// <summary>
        /// 最新购买记录绑定
        /// </summary>
        /// <param name="top"></param>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public int BindBuyRecored(int top, string controlName)
        {
            int recordCount = 0;
            BuyRecoredDB br = new BuyRecoredDB();
            DataTable dt = br.GetList(int.Parse(Request.QueryString["PID"]), "", 1, top, ref recordCount).Tables[0];

            Control C = FindControl(controlName);

            switch (C.GetType().ToString())
            {
                case "System.Web.UI.WebControls.Repeater":
                    Repeater rpt = (Repeater)C;
                    rpt.DataSource = dt;
                    rpt.DataBind();
                    rpt.Visible = true;
                    break;
                case "System.Web.UI.WebControls.DataList":
                    DataList dl = (DataList)C;
                    dl.DataSource = dt;
                    dl.DataBind();
                    dl.Visible = true;
                    break;
                case "System.Web.UI.WebControls.DataGrid":
                    DataGrid dg = (DataGrid)C;
                    dg.DataSource = dt;
                    dg.DataBind();
                    dg.Visible = true;
                    break;
            }
            return recordCount;

        }

        public string CutPhone(string phone,int num) 
        {
            string s = phone;
            if (phone.Length > num)
            {
                s = phone.Substring(0, phone.Length - num);
                s = s.PadRight(phone.Length, '*');
            

            }

            return s;
        }
    }
}
