/*
 * Renders a product detail page. Page_Load reads the system configuration and, when caching is on,
 * ties the output cache to a shared marker file and a per-product marker file. On the first
 * request it then shows an ad script if the license check fails, loads the product named by the
 * PID query string, binds its fields, reviews and options, counts one hit per browser per day, and
 * records the visit in a recently-viewed cookie. The public helpers are invoked during data
 * binding and depend on the `product` and `config` fields that Page_Load fills, so they must run
 * after it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.IO;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 产品详细页面。
    /// </summary>
    public class CShow : System.Web.UI.Page
    {
        /// <summary>
        /// These controls are matched to the markup by name; Page_Load or the public Bind methods
        /// give them their data sources.
        /// </summary>
        protected DataList dlTopNav;
        protected DataList dlLeftNav;
        protected Repeater rptReviews;
        protected Repeater rptCuetomFields;
        protected Repeater rptProductFields;
        protected Repeater rptRelatedProducts;
        protected Repeater customChoice;
        protected Literal ltrAD;

        /// <summary>
        /// Starts as an empty object so expressions never see null; Page_Load replaces it with the
        /// stored configuration on every request, postbacks included.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Filled only on the first request that has a PID; on postbacks it remains a fresh empty
        /// ProductDetails, so helpers reading it then get default values.
        /// </summary>
        public ProductDetails product = new ProductDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The same instance is reused below for the license check.
            ConfigDB conf = new ConfigDB();
            //获取系统配置实体对象。
            config = conf.GetSystemConfig();
            #region 缓存使用Response对象
            //是否使用缓存。
            if (config.UseCache)
            {
                // Every cached page depends on this shared marker, so replacing or touching
                // allpages.txt expires all of them together.
                string fileName = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                // PID is parsed to int before it is put in the name, so "007" and "7" share
                // Product_7.txt; a missing or non-numeric PID throws here when caching is on.
                string fileName2 = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Product_" + int.Parse(Request.QueryString["PID"].Trim()).ToString() + ".txt";
                //如果不存在产品页面缓存文件就新建该文件
                if (!File.Exists(fileName2))
                {
                    // The marker must exist before it is registered as a dependency; its content
                    // is only the creation time, and rewriting the file later expires this
                    // product's cached page.
                    FileStream fs = new FileStream(fileName2, FileMode.Create, FileAccess.Write);
                    BinaryWriter m_streamWriter = new BinaryWriter(fs);
                    m_streamWriter.Write(DateTime.Now.ToString());
                    m_streamWriter.Close();
                    fs.Close();
                }
                // Forward slashes from the configured CachePath are turned into backslashes to
                // form a Windows path.
                Response.AddFileDependency(fileName.Replace("/", "\\"));
                Response.AddFileDependency(fileName2.Replace("/", "\\"));
                // Expiry is CacheTime seconds from now; for example, 600 keeps the page for ten
                // minutes unless a marker file changes first.
                Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                // Makes the cache ignore client cache-control headers that would otherwise drop
                // the entry before it expires.
                Response.Cache.SetValidUntilExpires(true);
            }
            #endregion
            // Everything below runs only on the first request; on postbacks the bound controls are
            // restored from view state.
            if (!Page.IsPostBack)
            {
                //验证授权信息
                LicxDetails LD = conf.ValidateLicense(Request.Url.ToString());
                // When the license check fails, the literal emits an external script tag that
                // carries the ad type, the URL-encoded template folder, the page name and the
                // current URL; otherwise the literal is hidden.
                if (!LD.Licensed)
                {
                    ltrAD.Visible = true;
                    ConfigDB myconf = new ConfigDB();
                    Int32 ADType = myconf.GetMeltaRoADType();
                    string TemplateFolder = myconf.GetTemplateFolder();
                    this.ltrAD.Text = "<script src=\"http://ads.shopvendor.example/ShopAD.aspx?t=" + ADType + "&tf=" + Server.UrlEncode(TemplateFolder) + "&p=show&u=" + Request.Url + "\" type=\"text/javascript\"></script>";
                }
                else
                    ltrAD.Visible = false;

                // Without PID no product is loaded and none of the bindings below happen.
                if (Request.QueryString["PID"] != null)
                {
                    ProductDB p = new ProductDB();
                    // Trim tolerates surrounding spaces; a non-numeric PID throws a
                    // FormatException.
                    product = p.GetProductDetails(int.Parse(Request.QueryString["PID"].Trim()));
                    CategoryDB c = new CategoryDB();
                    CatProductDB cp = new CatProductDB();
                    //如果产品不存在或不可用
                    if (product.Status == -1 || !product.IsForSale)
                    {
                        // Writes a message and a redirect script ahead of the page output; an
                        // empty config.html selects Default.aspx, otherwise the static Index.html.
                        // The binding below still runs after these writes.
                        Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
                        if (config.html == "")
                            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx"));
                        else
                            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Index.html"));
                    }
                    // Each bind opens its own data reader and closes it after binding.
                    BindCustomFields(product.ProductID);
                    BindReviews(product.ProductID);
                    //写会话，更新产品点击率
                    if (Request.Cookies["ViewProduct" + Request.QueryString["PID"]] == null)
                    {
                        // The cookie lasts one day, so one browser adds at most one hit per
                        // product per day; UpdateProductHits is passed an increment of 1.
                        HttpCookie cook = new HttpCookie("ViewProduct" + Request.QueryString["PID"]);
                        cook.Expires = DateTime.Now.AddDays(1);
                        cook.Value = Request.QueryString["PID"];
                        Response.Cookies.Add(cook);
                        p.UpdateProductHits(int.Parse(Request.QueryString["PID"]), 1);
                    }

                    // The empty catch leaves the repeater unbound when CustomFieldValues is null
                    // or binding fails.
                    try
                    {
                        rptProductFields.DataSource = product.CustomFieldValues.DefaultView;
                        rptProductFields.DataBind();
                    }
                    catch
                    {
                    }
                    // GetCustomChoice reads rows of this same table by index, so both must see the
                    // same product.
                    try
                    {
                        customChoice.DataSource = product.CustomChoice.DefaultView;
                        customChoice.DataBind();
                    }
                    catch
                    {
                    }

                    // Stores "id,time" entries separated by '|' and is kept for a year.
                    HttpCookie cokNews = new HttpCookie("UserNewlyViewProducts");
                    cokNews.Expires = DateTime.Now.AddYears(1);
                    string ProductID = Request.QueryString["PID"].ToString();
                    if (null != Request.Cookies["UserNewlyViewProducts"])
                    {
                        string oldCookieValue = Request.Cookies["UserNewlyViewProducts"].Value.ToString();
                        string[] strArr = oldCookieValue.Split('|');
                        for (int ind = 0; ind < strArr.Length; ind++)
                        {
                            int r = strArr[ind].IndexOf(ProductID + ",");
                            if (-1 == r)
                                cokNews.Value += strArr[ind] + "|";
                        }
                    }
                    cokNews.Value += ProductID + "," + DateTime.Now.ToString("g", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "|";
                    cokNews.Value = cokNews.Value.Remove(cokNews.Value.Length - 1, 1);
                    Response.Cookies.Add(cokNews);
                }
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// Hooks Page_Load onto the Load event before the base init runs.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Builds the picker for row i of product.CustomChoice. Column 0 is used in the input name,
        /// column 1 is the label, and column 2 is a comma list of choices. Without images it
        /// returns a select whose option values are "label:choice". With images it returns a span
        /// that shows the first choice, a thumbnail for each choice, and a hidden input holding
        /// "label：choice" that changeCustom updates.
        /// </summary>
        public string GetCustomChoice(int i, int fieldID)
        {
            string result = "";
            DataTable dt = product.CustomChoice;
            string[] s=dt.Rows[i][2].ToString().Split(',');
            //  是否使用图片
            if (IsUseImg(fieldID)==false)
            {
                result = result + "<select name='custom_" + dt.Rows[i][0].ToString() + "' style='width: 80px'>";
                for (int j = 0; j < s.Length; j++)
                {
                    result = result + "<option value='" + dt.Rows[i][1].ToString() + ":" + s[j].ToString() + "'>" + s[j].ToString() + "</option>";
                }
                result += "</select>";
            }
            else
            {
                // The label and the choice are joined with a full-width colon here, while the
                // select branch uses an ASCII colon.
                result = result + "<span id='C_custom_" + dt.Rows[i][0].ToString() + "'>" + dt.Rows[i][1].ToString() + "：" + s[0].ToString() + "</span>";
                result += "<div>";
                ProductFieldDB pfdb = new ProductFieldDB();
                ProductFieldDetails pfds = new ProductFieldDetails();
                // Loads the field definition; ProductFieldImgs and FieldValues are parallel comma
                // lists, so the image at position j belongs to the value at position j.
                pfds = pfdb.GetProductFieldDetails(fieldID, -1);
                //获取图片信息
                string FieldImgStr = pfds.ProductFieldImgs;
                string FieldValue = pfds.FieldValues;
                // When the field has no images, only the span and an empty div are emitted, with
                // no hidden custom_ input.
                if (FieldImgStr != "")
                {
                    string[] sFieldValue = FieldValue.Split(',');
                    string[] sFieldImgStr = FieldImgStr.Split(',');
                    string finalCustomImg = "";
                    // Maps each choice to the image at the matching position in FieldValues. For
                    // example, values "Red,Blue", images "r.jpg,b.jpg" and choices "Blue,Red" give
                    // "b.jpg,r.jpg". A choice with no match, or with no image at that position,
                    // gets an empty name.
                    for (int k = 0; k < s.Length; k++)
                    {
                        string choiceImg = "";
                        for (int j = 0; j < sFieldValue.Length; j++)
                        {
                            if (sFieldValue[j] == s[k] && j < sFieldImgStr.Length)
                            {
                                choiceImg = sFieldImgStr[j];
                                break;
                            }
                        }
                        finalCustomImg = finalCustomImg + choiceImg + ",";
                    }
                    // Split always yields at least one choice, so at least one comma was appended
                    // and the string is never empty here.
                    if (finalCustomImg != "")
                        finalCustomImg = finalCustomImg.Remove(finalCustomImg.Length - 1, 1);
                    // One entry per choice, so indexing by j below stays aligned with s.
                    string[] FinalFieldImgStr = finalCustomImg.Split(',');
                    for (int j = 0; j < s.Length; j++)
                    {
                        result = result + "<div class='choiceItem'><img class='choiceImg' onclick=changeCustom('custom_" + dt.Rows[i][0].ToString() + "','" + dt.Rows[i][1].ToString() + "：" + s[j].ToString() + "') src='upload/productFiled/" + FinalFieldImgStr[j] + "' alt='"+s[j].ToString()+"' border='0' width='25' height='25' /></div>";
                    }
                    result = result + "<input type='hidden' name='custom_" + dt.Rows[i][0].ToString() + "' id='custom_" + dt.Rows[i][0].ToString() + "' value='" + dt.Rows[i][1].ToString() + "：" + s[0].ToString() + "' width='20px'/>";
                }
                result += "</div>";
            }
            result += "<br />";
            return result;
        }

        /// <summary>
        /// Queries the field settings each time it is called.
        /// </summary>
        public bool IsUseImg(int fieldID)
        {
            ProductFieldDB pfDB = new ProductFieldDB();
            return pfDB.IsUseImg(fieldID);
        }

        /// <summary>
        /// Looks up a localized text by key through WebUtils.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }        

        /// <summary>
        /// 绑定商品自定义字段
        /// </summary>
        /// <param name="productID">商品ID</param>
        private void BindCustomFields(int productID)        
        {
            ProductDB p = new ProductDB();
            // The reader is closed right after DataBind, which has already read all of its rows.
            SqlDataReader dr = p.GetProductCustomFields(productID.ToString());

            rptCuetomFields.DataSource = dr;
            rptCuetomFields.DataBind();
            dr.Close();
        }

        /// <summary>
        /// 绑定商品选项
        /// </summary>
        /// <param name="fieldID">字段ID</param>
        public DataTable GetFieldItems(string fieldID)        
        {
            // A non-numeric fieldID throws a FormatException.
            ProductDB p = new ProductDB();
            return p.GetFieldItems(int.Parse(fieldID));
        }

        /// <summary>
        /// The result is shaped to sit inside a single-quoted type attribute. Zero or one item
        /// gives a radio with an injected display:none style, so a lone option is preselectable but
        /// unseen. Otherwise it gives checkbox when the field allows several choices, else radio.
        /// This costs two database calls.
        /// </summary>
        public string GetButtonType(string fieldID)        
        {
            ProductDB p = new ProductDB();

            DataTable dtFields = p.GetFieldItems(int.Parse(fieldID));
            if(dtFields.Rows.Count <= 1)
                return "radio' style='display:none";
            else
                if(p.IsFieldMultiple(int.Parse(fieldID)))
                return "checkbox";
            else
                return "radio";
        }

        /// <summary>
        /// 绑定前十条评论
        /// </summary>
        private void BindReviews(int productID)        
        {
            ReviewDB r = new ReviewDB();
            // Only the first ten reviews are bound.
            SqlDataReader dr = r.GetTop10ProductReviews(productID);

            rptReviews.DataSource = dr;
            rptReviews.DataBind();
            dr.Close();
        }

        /// <summary>
        /// 绑定导航内容
        /// </summary>
        public void BindTopNav()        
        {
            CategoryDB c = new CategoryDB();
            SqlDataReader dr = c.GetCategoriesInBar();
            dlTopNav.DataSource = dr;
            dlTopNav.DataBind();
            dr.Close();
        }

        /// <summary>
        /// A blank url falls back to List.aspx?CatID=id; the anchor triggers the showmenu and
        /// delayhidemenu scripts with the category id.
        /// </summary>
        public string GetNavLink(string categoryID, string categoryName, string url)        
        {
            if (url.Trim() == "")
                url = "List.aspx?CatID=" + categoryID;
            return "<a href='" + url + "'  onmouseover='showmenu(event," + categoryID + ",1,false)' onmouseout='delayhidemenu()' >"
                + categoryName + "</a>";
        }
        /// <summary>
        /// 更改CSS
        /// </summary>
        public string GetFrameCss(string cssMember, string defaultCss)        
        {
            // Whitespace-only values count as empty; a non-empty value is returned untrimmed.
            return (cssMember.Trim() == "" ? defaultCss : cssMember);
        }
        /// <summary>
        /// 标题编辑
        /// </summary>
        public string GetTitlePic(string picMember, string title)        
        {
            // Shows the title image with the title as its alt text when one is set, otherwise the
            // title in a span of class tt.
            if (picMember.Trim() != "")
                return "<img src=" + picMember + " border=0 alt=" + title + ">";
            else
                return "<span class=tt>" + title + "</span>";
        }
        /// <summary>
        /// 绑定左导航      左部分显示产品类别
        /// </summary>
        public void BindLeftNav()        
        {
            CategoryDB c = new CategoryDB();
            // The five boolean flags are passed by position and choose which categories
            // GetSortCategories returns.
            DataTable dt = c.GetSortCategories(false, false, true, true, false); 
            dlLeftNav.DataSource = dt.DefaultView;
            dlLeftNav.DataBind();
            // The table is cleared after DataBind has built the list items from it.
            dt.Clear();
        }
        /// <summary>
        /// 获取购物车订单数量
        /// </summary>
        public string GetTotalQuantity()        
        {
            ShoppingCartDB shpDB = new ShoppingCartDB();
            string cartID = shpDB.GetShoppingCartId();
            // The count is for the cart id that ShoppingCartDB resolves for the current visitor.
            int count = shpDB.GetTotalQuantity(cartID);
            return count.ToString();
        }

        /// <summary>
        /// 获取购物总金额
        /// </summary>
        public string GetTotal()        
        {
            ShoppingCartDB shpDB = new ShoppingCartDB();
            string cartID = shpDB.GetShoppingCartId();
            // Formats with two decimals; for example, 12.5 becomes "12.50".
            return string.Format("{0:f2}", shpDB.GetTotalPrice(cartID));
        }

        /// <summary>
        /// 列出所有分类
        /// </summary>
        public string GetNavList()        
        {
            string strResult = "";

            CategoryDB cat = new CategoryDB();
            // Starts from parent id 0. Each top category is bold, followed by " --- " and its
            // direct children, and ends with a line break. Only two levels are listed.
            SqlDataReader myReader = cat.GetSubCategories(0);

            while (myReader.Read())
            {
                strResult = strResult + "<a href='List.aspx?CatID=" + myReader["CategoryID"].ToString() + "'><b>" + myReader["Name"].ToString() + "</b></a> --- ";
                SqlDataReader subReader = cat.GetSubCategories(Int32.Parse(myReader["CategoryID"].ToString()));
                while (subReader.Read())
                {
                    strResult = strResult + "<a href='List.aspx?CatID=" + subReader["CategoryID"].ToString() + "'>" + subReader["Name"].ToString() + "</a> ";
                }
                subReader.Close();
                strResult += "<br>";
            }
            myReader.Close();
            return strResult;
        }

        /// <summary>
        /// Explicit related ids take priority. Otherwise up to topNum random products from the
        /// product's parent categories are bound, with the current product excluded. Errors are
        /// swallowed and leave the repeater empty.
        /// </summary>
        public void BindRelatedProducts(int topNum)        
        {
            try
            {
                ProductDB p = new ProductDB();
                if (product.RelatedProductIDs.Trim() != "")
                {
                    rptRelatedProducts.DataSource = p.GetRelatedProducts(product.RelatedProductIDs);
                    rptRelatedProducts.DataBind();
                }
                else
                {
                    CatProductDB cp = new CatProductDB();

                    string parentIDs = cp.GetProductParentIDs(product.ProductID);
                    rptRelatedProducts.DataSource = p.SearchProductsRandom(parentIDs, topNum, product.ProductID);
                    rptRelatedProducts.DataBind();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 绑定相关图片   产品主图和子图
        /// </summary>
        public string BindRelatedImgs()
        {
            string start = "";
            // The main image comes first and is marked active; related images come from the
            // relatedImgs subfolder with names trimmed.
            start = "<li class=\"thumbnail_li active\"><img class=\"related_img\" src=\"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"upload/" + product.ProductImg + "\" /></li>";
            try
            {
                if (product.RelatedImgs != "")
                {
                    string[] imgsp = product.RelatedImgs.Split(',');
                    for (int j = 0; j < imgsp.Length; j++)
                    {
                        start = start + "<li class=\"thumbnail_li\"><img class=\"related_img\" src=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "upload/relatedImgs/" + imgsp[j].Trim() + "\" /></li>";
                    }
                }
            }
            catch
            {
            }
            return start;
        }

        /// <summary>
        /// 获取评分
        /// </summary>
        public string GetRating()
        {
            string rating = "";
            // PID is parsed outside the try block, so a bad PID throws.
            int productId = int.Parse(Request.QueryString["PID"]);
            ReviewDB review = new ReviewDB();
            try
            {
                // The average goes through a string and int.Parse; a score of 4 gives four star
                // images, while a non-integer string fails the parse and yields no stars.
                string score = review.GetAVGProductReviewsScore(productId).ToString();
                if (int.Parse(score) > 0)
                {
                    for (int i = 0; i < int.Parse(score); i++)
                        rating = rating + "<IMG src='/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "images/start.gif'>";
                }
            }
            catch
            {
            }
            return rating;
        }

        /// <summary>
        /// 获取新闻资讯
        /// </summary>
        /// <param name="categoryID">资讯分类ID</param>
        /// <param name="topNumber">前几条资讯</param>
        /// <param name="picUrl">图片URL</param>
        /// <param name="titleNumber">标题长度</param>
        public string GetNews(int categoryID, int topNumber, string picUrl, int titleNumber)        
        {
            string result = "";

            ArticleDB a = new ArticleDB();

            // Titles longer than titleNumber are cut to titleNumber characters plus "..."; for
            // example, with 10 a 14-character title keeps its first 10. The full title stays in
            // the title attribute.
            SqlDataReader dr = a.GetNews(categoryID, topNumber);
            while (dr.Read())
            {
                result += " <img src='" + picUrl + "' border=0>"
                    + "<a href='NewsDetail.aspx?nid=" + dr["ArticleID"].ToString() + "' title='" + dr["Title"].ToString() + "'>"
                    + ((dr["Title"].ToString().Length > titleNumber)
                    ? (dr["Title"].ToString().Remove(titleNumber, dr["Title"].ToString().Length - titleNumber) + "...")
                    : dr["Title"].ToString()) + "</a><br>";
            }
            dr.Close();
            return result;

        }

        /// <summary>
        /// 查看产品时的支付宝按钮 通过支付宝服务器在线购买
        /// </summary>
        public string GetAliPayButton(string pid)        
        {
            //如果开启AliPay
            if (config.AliPayOpen)
                return "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
            else
                return "";
        }


        /// <summary>
        /// 获取产品的一级和二级及三级分类名称
        /// </summary>
        public string GetCategoryName(string font1, string font2)        
        {
            // Climbs at most two parents from the product's first category. Each step prefixes the
            // parent's name and wraps the earlier text in a font1-coloured tag; the first category
            // itself uses font2. For C under B under A this gives "A >> B >> C", nested in that
            // way. Levels above the third are ignored.
            string result = "";

            CategoryDB c = new CategoryDB();
            CatProductDB cp = new CatProductDB();

            int FirstCategoryID = cp.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"].Trim()));

            CategoryDetails cd = c.GetCategoryDetails(FirstCategoryID);

            result = "<font color='" + font2 + "'>" + cd.Name + "</font>";

            if (cd.ParentID != 0)
            {
                cd = c.GetCategoryDetails(cd.ParentID);
                result = cd.Name + " >> <font color='" + font1 + "'>" + result + "</font>";
            }
            //添加第三级
            if (cd.ParentID != 0)
            {
                cd = c.GetCategoryDetails(cd.ParentID);
                result = cd.Name + " >> <font color='" + font1 + "'>" + result + "</font>";
            }


            return result;
        }


        public string showtr(string num)        
        {
            string result = "";

            // Returns a row break for every multiple of six; for example "6", "12" and also "0"
            // return "</tr><tr>".
            if (int.Parse(num) % 6 == 0)
                result = "</tr><tr>";

            return result;
        }

        /// <summary>
        /// Only discounted products shown to a signed-in user are reduced. Group "0" keeps 100
        /// percent; other groups use their Discount percentage. For example, price 200 with
        /// discount 85 gives 170. All other cases return the parsed price unchanged.
        /// </summary>
        public decimal getMemberPrice(string memberPrice)        
        {
            if (product.IsDiscount)
                if (WebUtils.CurrentUser != null)
                {
                    int discount = 100;
                    if (WebUtils.CurrentUser.GroupId == "0")
                        discount = 100;
                    else
                    {
                        //获取会员组对象。
                        MemberGroupDB memdb = new MemberGroupDB();
                        MemberGroupDetails memberDetails = memdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));

                        discount = (int.Parse(memberDetails.Discount));
                    }
                    return decimal.Parse(memberPrice) * (decimal)discount / 100;
                }
                else
                    return decimal.Parse(memberPrice);
            else
                return decimal.Parse(memberPrice);
        }


        public string GetBrandName()
        {
            string bName = "";
            // A Brand value that is not numeric, or a failed lookup, is swallowed and gives an
            // empty name.
            if (product != null)
            {
                try
                {
                    BrandDB brb = new BrandDB();
                    BrandDetails brd = brb.GetBrandDetails(int.Parse(product.Brand));
                    if (brd != null)
                        bName = brd.BrandName;
                }
                catch
                {
                }
            }
            return bName;
        }

        /// <summary>
        /// 获取XPShop当前位置。
        /// </summary>
        public string GetCurrentPosition()        
        {
            // Builds the breadcrumb: home, all categories, the ancestors from ParentPath, the
            // product's first category, then the product name. An empty config.html selects .aspx
            // links, otherwise static Category_ pages with that extension.
            string result = "<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx\">" + GetResourceString("Home") + "</a>";
            if (config.html == "")
                result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx\">" + GetResourceString("AllCategory") + "</a>";
            else
                result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List." + config.html + "\">" + GetResourceString("AllCategory") + "</a>";

            int FirstCategoryID = 0;
            if (Request.QueryString["PID"] != null)
            {
                CatProductDB cp = new CatProductDB();
                ProductDB p = new ProductDB();
                FirstCategoryID = cp.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"].Trim()));

                CategoryDB c = new CategoryDB();
                string[] strCategoryPath = c.GetCategoryDetails(FirstCategoryID).ParentPath.Split(',');

                // Starts at index 1, so the first ParentPath element is skipped; for example,
                // "0,3,8" yields links for 3 and 8.
                for (int i = 1; i < strCategoryPath.Length; i++)
                    if (config.html == "")
                        result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID=" + strCategoryPath[i] + "\">" + c.GetCategoryNameFromID(Int32.Parse(strCategoryPath[i])) + "</a>";
                    else
                        result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Categories/Category_" + strCategoryPath[i] + "." + config.html + "\">" + c.GetCategoryNameFromID(Int32.Parse(strCategoryPath[i])) + "</a>";

                if (config.html == "")
                    result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID=" + FirstCategoryID + "\">" + c.GetCategoryNameFromID(FirstCategoryID) + "</a>";
                else
                    result += " → <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Categories/Category_" + FirstCategoryID + "." + config.html + "\">" + c.GetCategoryNameFromID(FirstCategoryID) + "</a>";


                // The product name is appended as plain text without a link.
                result = result + " → " + p.GetProductName(int.Parse(Request.QueryString["PID"].Trim()));
            }
            return result;
        }
    }
}
