/*
 * Code-behind for the product detail page. Page_Load first serves two query-string actions
 * (thumbnail JSON, or what GetPackagePdtGID returns for a package) and ends the response.
 * Otherwise it may turn on output caching tied to a per-product marker file. It then calls
 * InitShowSetting, which fills the ten DataTable fields from one DataSet and builds the
 * ProductDetail and stock balance, before it rejects hidden products and updates a recently-viewed
 * cookie. The public methods below are called from the page markup after loading, and they read
 * those shared fields to bind repeaters or build HTML fragments.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Web.UI.WebControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using MeltaRo.DBUtility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 类Show。
    /// </summary>
    public  class Show : WebUIBase
    {
        /// <summary>
        /// Holds the whole result of GetPdtRelateInfo; each DataTable field below is one of its
        /// tables, taken by position.
        /// </summary>
        private DataSet ds;
        protected DataTable dtProduct;
        protected DataTable dtHotSale;
        protected DataTable dtRelPdt;
        protected DataTable dtRelImg;
        protected DataTable dtFitting;
        protected DataTable dtPmtInfo;
        protected DataTable dtTopSale;
        protected DataTable dtRecent;
        public DataTable dtSuit;
        public DataTable dtSuitDetail;
        protected System.Web.UI.UserControl Header1;
        protected MeltaRo.WebUI.Modules.LeftNav LeftNav1;
        protected System.Web.UI.WebControls.Repeater rptPrePdts;
        protected System.Web.UI.WebControls.Repeater rptPreGifts;
        protected System.Web.UI.WebControls.Repeater rptFittings;
        protected System.Web.UI.WebControls.Repeater rptRelatedProducts;
        protected System.Web.UI.WebControls.DataGrid dgBuyRecord;
        protected System.Web.UI.WebControls.Literal ltrAD;
        protected System.Web.UI.UserControl Helper1;
        protected System.Web.UI.UserControl Footer1;
        /// <summary>
        /// Starts as an empty ProductDetail and is replaced in InitShowSetting; the bind methods
        /// treat a null ProductName as "not loaded".
        /// </summary>
        protected ProductDetail product= new ProductDetail();
        /// <summary>
        /// Stock quantity from the Balance column, with 0 passed as the fallback value.
        /// </summary>
        protected int balance = 0; //商品库存

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // An action is served only when both type and Action pass Utils.request; the response
            // ends after the switch in every case, so an unknown Action returns an empty body.
            if (Utils.request(Request.QueryString["type"]) && Utils.request(Request.QueryString["Action"]))
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetImg":
                        GetImg(Request.QueryString["pids"]);
                        break;
                    case "GetPackageGID":
                        ProductDB p = new ProductDB();
                        // PackagePID must be an integer, since int.Parse throws on anything else.
                        Response.Write(p.GetPackagePdtGID(int.Parse(Request.QueryString["PackagePID"])));
                        break;
                }
                Response.End();
            }
            int cachePid;
            // Caching applies only when config enables it and PID parses as an integer; the marker
            // file name uses the trimmed raw PID text.
            if (config.UseCache && int.TryParse(Request.QueryString["PID"], out cachePid))
            {
                string allpageFile = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                string currentFile = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Product_" + Request.QueryString["PID"].Trim() + ".txt";
                // Each product's marker file is created once with the current time; changing or
                // deleting it, or allpages.txt, drops the cached page through the dependencies
                // below.
                if (!File.Exists(currentFile))
                {
                    FileStream fs = new FileStream(currentFile, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter write = new BinaryWriter(fs);
                    write.Write(DateTime.Now.ToString());
                    write.Close();
                    fs.Close();
                }
                Response.AddFileDependency(allpageFile.Replace("/", "\\"));
                Response.AddFileDependency((currentFile.Replace("/", "\\")));
                // One public cached copy per PID value, kept for CacheTime seconds even when a
                // client asks to revalidate.
                Response.Cache.VaryByParams["PID"] = true;
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
            }

            if (!IsPostBack)
            {
                ltrAD.Visible = false;

                // -1 is the fallback for a missing or non-numeric PID.
                int pid = Utils.ReqIntParams("PID", -1);

                if (pid == -1)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + ShopFolder + "Index." + config.html));
                    // Response.End stops the request here, so InitShowSetting never runs with -1.
                    Response.End();
                }
                InitShowSetting(pid);
                // P=1 counts as an admin preview only while an admin session exists; otherwise
                // isAdmin is 0.
                int isAdmin = Session["CurrentAdmin"] != null ? Utils.ReqIntParams("P", 0) : 0;
                // Non-admins are redirected when Status is below 1 or IsForSale is 0.
                if (isAdmin != 1 && (product.Status < 1 || product.IsForSale == 0))
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + ShopFolder + "Index." + config.html));
                    Response.End();
                }
                LeftNav1.currentCatID = product.CategoryID.ToString();//显示左菜单的相应链接
    
                //记录最近浏览
                string recentView = (Request.Cookies["recent"] == null) ? "" : "," + Request.Cookies["recent"].Value.ToString();
                // The cookie holds comma-separated PIDs, newest first; the wrapping commas let
                // IndexOf match whole IDs only. Example: cookie "5,12,7" and pid 12 give
                // ",5,12,7,", which becomes ",5,7" after Replace and TrimEnd, and then "12,5,7".
                string recentCheck = recentView + ",";
                if (recentCheck.IndexOf("," + pid.ToString() + ",") != -1)
                {
                    recentView = recentCheck.Replace("," + pid.ToString() + ",", ",").TrimEnd(',');
                }
                recentView = pid.ToString() + recentView;
                // Caps the list at 10 IDs. With 11, everything from the last comma on is removed,
                // which drops the oldest ID.
                if (recentView.Split(',').Length > 10)
                {
                    int Last = recentView.LastIndexOf(',');
                    int Length = recentView.Length - Last;
                    recentView = recentView.Remove(Last, Length);
                }
                HttpCookie cookie = new HttpCookie("recent");
                // The cookie is rewritten on each visit with a one-year expiry.
                cookie.Expires = DateTime.Now.AddYears(1);
                cookie.Value = recentView;
                Response.Cookies.Add(cookie);
            }
        }
        private void InitShowSetting(int pid)
        {
            // -1 is passed for an anonymous visitor.
            int memberID = (CurrentUser == null) ? -1 : CurrentUser.MemberID;
            string strRecent = string.Empty;
            if (Request.Cookies["recent"] != null)
            {
                strRecent = Request.Cookies["recent"].Value;
            }
            // The cookie is read before Page_Load updates it, so the recent-view table reflects
            // the list from before this visit.
            ds = PdtDB.GetPdtRelateInfo(pid, memberID, strRecent);
            // The indexes below must match the table order returned by GetPdtRelateInfo.
            dtProduct = ds.Tables[0];//商品基本信息
            dtRelImg = ds.Tables[1];//关联的商品图库
            dtPmtInfo = ds.Tables[2];//促销信息
            dtTopSale = ds.Tables[3];//商品的月最高销售排名
            dtHotSale = ds.Tables[4];//商品的月最多浏览次数
            dtRecent = ds.Tables[5];//浏览记录
            dtFitting = ds.Tables[6];//推荐配件
            dtRelPdt = ds.Tables[7];//相关商品
            dtSuit = ds.Tables[8];//套装
            dtSuitDetail = ds.Tables[9];//套装详细
            //该商品不存在
            if (dtProduct.Rows.Count == 0)
            {
                // Ends the request when no product row is returned, so Rows[0] below is reached
                // only with data.
                Response.Write(Utils.ShowMsg("商品不存在"));
                Response.Write(Utils.Redirect(webSite));
                Response.End();
            }
            product = PdtDB.GetPdtUIDetail(dtProduct);//商品信息
            balance = Utils.Parse<int>(dtProduct.Rows[0]["Balance"], 0);
        }

        /// <summary>
        /// 获取图片数据
        /// </summary>
        private void GetImg(string pids)
        {
            ProductDB productDB = new ProductDB();
            DataTable dtImg = productDB.GetThumbnailImg(pids);
            // The table is named Products, then serialized to JSON and written as the response
            // body.
            dtImg.TableName = "Products";

            Response.Write(MeltaRoJson.DtToJSON(dtImg));
        }
        /// <summary>
        /// 取得自由定制的项目选项
        /// </summary>
        public string   GetCustomChoice(int i, int fieldID)
        {
            return "";
        }

        /// <summary>
        /// 是否启用加载图片
        /// </summary>
        public bool IsUseImg(int fieldID)
        {
            ProductFieldDB productField = new ProductFieldDB();
            return productField.IsUseImg(fieldID);
        }

        /// <summary>
        /// 取得选项子项
        /// </summary>
        public DataTable GetFieldItems(string fieldID)
        {
            ProductDB productDB = new ProductDB();
            return productDB.GetFieldItems(int.Parse(fieldID));
        }

        /// <summary>
        /// 是否显示标签头
        /// </summary>
        public string GetButtonType(string fieldID)
        {
            ProductDB productDB = new ProductDB();
            // More than one item gives checkbox for multi-select fields and radio otherwise. Zero
            // or one item returns text that closes the attribute and adds a hiding style, so the
            // markup must place it inside single quotes, giving type='radio' style='display:none'.
            // A non-numeric fieldID makes int.Parse throw.
            if (productDB.GetFieldItems(int.Parse(fieldID)).Rows.Count > 1)
            {
                return productDB.IsFieldMultiple(int.Parse(fieldID)) ? "checkbox" : "radio";
            }
            else
            {
                return "radio' style='display:none";
            }
        }

        /// <summary>
        /// 绑定推荐配件使用
        /// </summary>
        public void BindFittings()
        {
            // With no loaded product the repeater is left unbound.
            if (product.ProductName != null)
            {
                rptFittings.DataSource = dtFitting.DefaultView;
                rptFittings.DataBind();
            }
        }

        /// <summary>
        /// 绑定相关商品使用
        /// </summary>
        /// <param name="topNum"></param>
        public void BindRelatedProducts(int topNum)
        {
            if (product.ProductName != null)
            {
                // Every row of the related-product table is bound.
                rptRelatedProducts.DataSource = dtRelPdt.DefaultView;
                rptRelatedProducts.DataBind();
            }
        }

        /// <summary>
        /// 绑定关联图片
        /// </summary>
        public string BindRelatedImgs()
        {
            string strTemp = "";
            // Returns an empty string when there are no related images.
            int i, numRelImg = dtRelImg.Rows.Count;
            if (numRelImg > 0)
            {
                // Each image becomes an li whose img shows the img6 file and carries the img1 and
                // img2 paths as attributes. Every path is /ShopFolder/upload/ProductImg/ followed
                // by the row's imgfolder and file name.
                for (i = 0; i < numRelImg; i++)
                    strTemp += "<li class=\"thumbnail_li\"><img class=\"related_img\" src=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img6"] + "\" img1=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img1"]+ "\"img2=\"/" + ShopFolder + "upload/ProductImg/" + dtRelImg.Rows[i]["imgfolder"] + dtRelImg.Rows[i]["img2"] + "\" /></li>";
            }

            return strTemp;
        }

        public string GetCurrentPosition()
        {
            string strTemp = "";

            // Any exception from the path lookup is swallowed, leaving an empty string.
            try
            {
                strTemp = CategoryDB.GetCategoryPath(product.CategoryID, product.BrandID);
            }
            catch { }

            return strTemp;
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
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

        public string GetCategoryID(string productID)
        {
            return Utils.GetTableValues("Product", "CategoryID", "ProductID", productID, "").ToString();
        }

        public string GetCategoryNo(string productID)
        {
            string categoryNo = "";
            try
            {
                // Any failure, such as a non-numeric category ID or a failed lookup, yields "-1".
                categoryNo = new CategoryDB().GetCategoryNo(int.Parse(GetCategoryID(productID))).ToString();
            }
            catch (Exception)
            {
                categoryNo = "-1";
            }
            return categoryNo;
        }

        public string GetLimitedDay(string limitedTime)
        {
            // Both dates are cut to midnight by a round-trip through yyyy-MM-dd, so whole calendar
            // days are counted. A limit three days ahead at any hour returns "3"; a limit today or
            // earlier returns "0".
            DateTime dt = DateTime.Parse(DateTime.Parse(limitedTime).ToString("yyyy-MM-dd"));
            return dt > DateTime.Now ? (dt - DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"))).Days.ToString() : "0";
        }

        /// <summary>
        /// 绑定购买记录
        /// </summary>
        /// <param name="top">绑定条数 </param>
        /// <param name="controlName">控件类型名称</param>
        public int BindBuyRecored(int top, string controlName)
        {
            int totalCount = 0;
            // PID is parsed from the query string again and throws if it is absent. totalCount is
            // filled through ref and returned to the caller.
            DataTable dtBuyRecord = new BuyRecoredDB().GetList(int.Parse(Request.QueryString["PID"]), "", 1, top, ref totalCount).Tables[0];
            Control c = FindControl(controlName);
            // Only these three exact runtime types are bound and made visible; any other control
            // is left untouched, but totalCount is still returned.
            switch (c.GetType().ToString())
            {
                case "System.Web.UI.WebControls.Repeater":
                    Repeater rptBuyRecord = (Repeater)c;
                    rptBuyRecord.DataSource = dtBuyRecord;
                    rptBuyRecord.DataBind();
                    rptBuyRecord.Visible = true;
                    break;
                case "System.Web.UI.WebControls.DataList":
                    DataList dlBuyRecord = (DataList)c;
                    dlBuyRecord.DataSource = dtBuyRecord;
                    dlBuyRecord.DataBind();
                    dlBuyRecord.Visible = true;
                    break;
                case "System.Web.UI.WebControls.DataGrid":
                    DataGrid dgBuyRecord = (DataGrid)c;
                    dgBuyRecord.DataSource = dtBuyRecord;
                    dgBuyRecord.DataBind();
                    dgBuyRecord.Visible = true;
                    break;
            }
            return totalCount;
        }

        /// <summary>
        /// 隐藏电话
        /// </summary>
        /// <param name="phone">电话</param>
        /// <param name="num">长度</param>
        /// <returns></returns>
        public string CutPhone(string phone, int num)
        {
            // Keeps the first Length minus num characters and pads with '*' back to the original
            // length; a phone of num characters or fewer is returned as it is. Example: "12345678"
            // with num 3 gives "12345***".
            string strTemp = phone;
            if (phone.Length > num)
            {
                strTemp = phone.Substring(0, phone.Length - num);
                strTemp = strTemp.PadRight(phone.Length, '*');
            }
            return strTemp;
        }
    }
}
