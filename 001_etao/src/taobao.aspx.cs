/*
 * Serves XML documents for a product feed, chosen by the act query value on a first (non-postback)
 * request: a full list of product ids, an always-empty incremental list, a two-level seller
 * category tree, or one product's item record. Each builder concatenates strings into a
 * StringBuilder and writes the result straight to the response. Rows come through MeltaRoDB, and
 * the item record is first loaded into ProductDetails by ProductDB. The site name and seller id
 * come from application settings read when the page object is built.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Configuration;

namespace etao
{
    public partial class etao : System.Web.UI.Page
    {
        /// <summary>
        /// Shared by all builder methods on this page for their queries.
        /// </summary>
        public MeltaRoDB db = new MeltaRoDB();
        /// <summary>
        /// Sitename prefixes every absolute URL written below and etoCompanyName fills seller_id; a
        /// missing setting makes ToString throw while the page is constructed, before Page_Load
        /// runs.
        /// </summary>
        string Sitename = System.Configuration.ConfigurationSettings.AppSettings["siteName"].ToString();
        string etoCompanyName = System.Configuration.ConfigurationSettings.AppSettings["etoCompanyName"].ToString();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A request without act, or with a value not matched below, writes nothing from this
            // code.
            if (!IsPostBack)
            {
                if (Request.QueryString["act"] != null)
                {
                    string act;
                    act = Request.QueryString["act"];
                    #region
                    // Matching is exact and case-sensitive, so "goods" does not reach
                    // CreateProductXml.
                    switch (act)
                    {
                        case "FullIndex":
                            CreafullindexXml();
                            break;
                        case "IncrementIndex":
                            CreateIncrementxml();
                            break;
                        case "Cats":
                            CreatCatxml();
                            break;
                        case "Goods":
                            // id may be absent; CreateProductXml parses it with int.Parse, which
                            // throws on a null or non-numeric value.
                            string pid = Request.QueryString["id"];
                            CreateProductXml(pid);
                            break;

                    }
                    #endregion
                } 
                     
            }
        }
        /// <summary>
        /// 所有产品信息的xml     
        /// </summary>
        protected void CreafullindexXml()
        {
            StringBuilder stb = new StringBuilder();
            // Keeps only products that are in stock, for sale, not deleted and have status 1 or
            // more; only column 1 (productid) is used below.
            string sqlstrq = "select categoryno ,productid ,storage,isforsale,isdel,status from product where storage >0 and isforsale=1 and isdel=0 and status >=1";

            stb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><root><version>1.0</version>");
            // modified is stamped ten minutes before the current time and formatted by
            // DateTime.ToString() in the server's current culture.
            stb.Append("<modified>" + DateTime.Now.AddMinutes(-10).ToString() + "</modified><seller_id>" + etoCompanyName + "</seller_id><cat_url>" + Sitename + "/taobao/SellerCats.xml</cat_url>");
            stb.Append("<dir>" + Sitename + "/taobao/item/</dir>");
            DataTable dt = db.GetData(sqlstrq);
            // Both branches close item_ids and root, so an empty result still yields a complete
            // document with an empty item_ids.
            if (dt.Rows.Count > 0)
            {
                stb.Append("<item_ids>");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // For productid 42 this writes <outer_id action="upload">42</outer_id>; values
                    // are inserted without XML escaping.
                    stb.Append("<outer_id action=\"upload\">" + dt.Rows[i][1].ToString() + "</outer_id>");
                }
                stb.Append("</item_ids></root>");
            }
            else
            {
                stb.Append("<item_ids></item_ids></root>");
            }
            Response.Write(stb.ToString());
        }
        /// <summary>
        /// 分类XML
        /// </summary>
        protected void CreatCatxml()
        {
            StringBuilder stb = new StringBuilder();
            stb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><root><version>1.0</version>");
            stb.Append("<modified>" + DateTime.Now.AddMinutes(-10).ToString() + "</modified><seller_id>" + etoCompanyName + "</seller_id>");
            stb.Append("<seller_cats>");
            #region
            // Every category is loaded; each top one (depth 0) is written with its children.
            string sqlstrq = "select categoryid, categoryno ,parentno,name,depth from category";
            DataTable dt = db.GetData(sqlstrq);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Depth is compared as text; only depth-0 rows start a cat here, and other
                    // rows appear only as direct children found by the Select below, so the output
                    // holds at most two levels.
                    if (dt.Rows[i][4].ToString() != "0") continue;
                    stb.Append("<cat>");
                    // scid is categoryid (column 0), while child lookup uses categoryno (column
                    // 1).
                    stb.Append("<scid>" + dt.Rows[i][0].ToString() + "</scid>");
                    stb.Append("<name>" + dt.Rows[i][3].ToString() + "</name>");
                    // The filter matches parentno against this row's categoryno.
                    DataRow[] dr = dt.Select("parentno=" + dt.Rows[i][1].ToString());
                    // A top category with no children gets no cats element at all.
                    if (dr.Length > 0)
                    {
                        stb.Append("<cats>");
                        for (int j = 0; j < dr.Length; j++)
                        {
                            stb.Append("<cat>");
                            stb.Append("<scid>" + dr[j][0].ToString() + "</scid>");
                            stb.Append("<name>" + dr[j][3].ToString() + "</name>");
                            stb.Append("</cat>");
                        }
                        stb.Append("</cats>");
                    }
                    stb.Append("</cat>");
                }
            }
            #endregion
            stb.Append("</seller_cats></root>");
            // Set before writing so clients receive the body as XML.
            Response.ContentType = "text/xml";
            Response.Write(stb.ToString());
        }
        /// <summary>
        /// 更新的产品信息
        /// 不起作用，放在那里
        /// </summary>
        protected void CreateIncrementxml()
        {
            // Always writes the same header fields with an empty item_ids list; the database is
            // not queried.
            StringBuilder stb = new StringBuilder();
            stb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            stb.Append("<root><version>1.0</version>");
            // The DateTime is concatenated directly, which gives the same culture-dependent text
            // as ToString().
            stb.Append("<modified>" + DateTime.Now.AddMinutes(-10) + "</modified>");
            stb.Append("<seller_id>" + etoCompanyName + "</seller_id>");
            stb.Append("<cat_url>" + Sitename + "/taobao/SellerCats.xml</cat_url>");
            stb.Append("<dir>" + Sitename + "/taobao/item/</dir>");
            stb.Append("<item_ids>");
            stb.Append("</item_ids></root>");
            Response.ContentType = "text/xml";
            Response.Write(stb.ToString());
        }
        /// <summary>
        /// 创建产品
        /// </summary>
        /// <param name="pid"></param>
        protected void CreateProductXml(string pid)
        {
            ProductDetails product=new ProductDetails();
            // If no product row exists, the returned object keeps default fields, so the item is
            // written with outer_id 0, price 0 and empty text for null strings.
            product = new ProductDB().GetProductDetails(int.Parse(pid));
            StringBuilder stb = new StringBuilder();
            stb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            // Each element starts on its own CRLF-prefixed line.
            stb.Append("\r\n<item>");
            stb.Append("\r\n<seller_id>" + etoCompanyName + "</seller_id>");
            stb.Append("\r\n<outer_id>" + product.ProductID + "</outer_id>");
            stb.Append("\r\n<title>" + product.ProductName + "</title>");
            stb.Append("\r\n<type>fixed</type>");
            stb.Append("\r\n<price>" + product.MemberPrice.ToString() + "</price>");
            stb.Append("\r\n<desc>" + product.ShortDesc + "</desc>");
            stb.Append("\r\n<brand>" + product.BrandName + "</brand>");
            // The product's Title field is sent as tags.
            stb.Append("\r\n<tags>" + product.Title + "</tags>");
            // pid is parsed to an int again before concatenation, so only a number reaches the SQL
            // text.
            string sqlstrq = "select img1 from pdtimg where pid=" + int.Parse(pid);
            DataTable dt = db.GetData(sqlstrq);
            // With no image rows, both image and more_images are left out.
            if (dt.Rows.Count > 0)
            {
                // The first image row becomes the main image and is repeated in more_images; with
                // ImgFolder "2011/" and img1 "a.jpg" the path ends in
                // /upload/ProductImg/2011/a.jpg.
                stb.Append("\r\n<image>" + Sitename + "/upload/ProductImg/" + product.ImgFolder + "" + dt.Rows[0][0].ToString() + "</image>");
                stb.Append("\r\n<more_images>");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    stb.Append("\r\n<img>" + Sitename + "/upload/ProductImg/" + product.ImgFolder + "" + dt.Rows[i][0].ToString() + "</img>");
                }
                stb.Append("\r\n</more_images>");
            }
            // scids carries CategoryID, not CategoryNo.
            stb.Append("\r\n<scids>" + product.CategoryID + "</scids>");
            // Postage is fixed at 0.00, and props and showcase are sent empty.
            stb.Append("\r\n<post_fee>0.00</post_fee>");
            stb.Append("\r\n<props></props>");
            stb.Append("\r\n<showcase></showcase>");
            // For ProductID 42 the link ends in /products/product-42.html.
            stb.Append("\r\n<href>"+Sitename+"/products/product-" + product.ProductID + ".html</href>");
            stb.Append("\r\n</item>");
            Response.ContentType = "text/xml";
            Response.Write(stb.ToString());
        }
    }

    /// <summary>
    /// Field bag filled by ProductDB.GetProductDetails; Status, Sort and AddTime are never assigned
    /// there and keep their defaults.
    /// </summary>
    public class ProductDetails
    {
        public int ProductID;					// 商品ID,主健，自动增量
        public int ProductGroup;				// 商品组
        public string ProductName;				// 商品名字
        public int CategoryID;					// 商品分类ID
        public decimal CategoryNo;				// 商品分类编号
        public string ProductNo;				// 商品编号
        public int BrandID;						// 商品品牌ID
        public string BrandName;				// 商品品牌
        public string ShortDesc;					// 商品简单介绍
        public string Unit;						// 商品单位:件/dd
        public decimal Weight;					// 商品重量:g/克
        public decimal MarketPrice;				// 市场价
        public decimal MemberPrice;				// 会员价
        public int Score;						// 积分价格:兑换商品需要的积分
        public string ThumbnailImg;				// 小图片url
        public string ProductImg;					// 大图片url
        public string Description;				// 商品详细介绍
        public string PackingList;				// 商品包装清单
        public string AfterService;				// 商品售后服务
        public int Storage;						// 商品库存
        public int AarnNum;						// 累计浏览人数
        public bool IsForSale;					// 是否上架
        public bool IsBuyLimited;				// 是否限量供货
        public bool IsPackaged;					// 是否可以礼品包装
        public string PackageInfo;				// 商品礼品包装估价
        public DateTime StartTime;				// 促销开始时间
        public DateTime EndTime;					// 促销结束时间
        public DateTime AddTime;					// 商品上传时间
        public int Status;						// 商品状态:分为上传、待审批、审批通过、审批未通过、下架
        public int Sort;							// 商品排序
        public bool IsVirtual;					// 是否为虚拟产品
        public bool CanReview;					// 是否允许用户评论
        public bool IsDiscount;					// 是否打折
        public string Img5;						// 商品报价单图片url
        public int Hits;							// 累计点击数
        public int MiniBuyNum;					// 最小批发数量
        public string Spec;						// 商品规格
        public string SpecDesc;					// 商品规格介绍
        public string Properties;					// 商品属性
        public int SaleNum;						// 累计销售件数
        /// <summary>
        /// Written to the tags element of the item XML.
        /// </summary>
        public string Title;
        public string MetaKeywords;				// META搜索关键词
        public string MetaDescription;			// META搜索描述
        public int SupplierID;					// 供应商ID
        public string keyword;
        public int UseScore;
        /// <summary>
        /// Path segment placed between upload/ProductImg/ and each image file name.
        /// </summary>
        public string ImgFolder;  
    }

    /// <summary>
    /// Loads a single Product row into a ProductDetails object through MeltaRoDB's reader.
    /// </summary>
    public class ProductDB
    {
        MeltaRoDB db = new MeltaRoDB();

        public ProductDetails GetProductDetails(int productID)
        {
            ProductDetails productDetails = new ProductDetails();
            // productID is an int, so only a number is concatenated; Storage comes from
            // dbo.f_getstorage rather than a table column.
            string sql = "SELECT ProductID,ProductGroup,ProductName,CategoryID,CategoryNo,ProductNo,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,PackingList,AfterService, dbo.f_getstorage(productid) As Storage,AarnNum,IsForSale,IsBuyLimited,IsPackaged,PackageInfo,StartTime,EndTime,IsVirtual,CanReview,IsDiscount,Product.Img5,Hits,MiniBuyNum,Spec,SpecDesc,Properties,SaleNum,Title,MetaKeywords,MetaDescription,SupplierID,Keyword,UseScore, ImgFolder FROM Product WHERE  ProductID ="
                + productID;
            SqlDataReader rdr = db.ExecuteReader(sql, CommandType.Text, null);
            // When no row matches, the new object is returned unfilled, with ProductID 0 and null
            // strings.
            if (rdr.HasRows)
            {
                // Only the first row is read.
                rdr.Read();
                // Taken from the argument, not from the reader.
                productDetails.ProductID = productID;
                // Numeric fields go through ToString and Parse; a NULL gives an empty string,
                // which makes Parse throw FormatException.
                productDetails.ProductGroup = int.Parse(rdr["ProductGroup"].ToString());
                productDetails.ProductName = rdr["ProductName"].ToString();
                productDetails.CategoryID = int.Parse(rdr["CategoryID"].ToString());
                productDetails.CategoryNo = decimal.Parse(rdr["CategoryNo"].ToString());
                productDetails.ProductNo = rdr["ProductNo"].ToString();
                productDetails.BrandID = int.Parse(rdr["BrandID"].ToString());
                productDetails.BrandName = rdr["BrandName"].ToString();
                productDetails.ShortDesc = rdr["ShortDesc"].ToString();
                productDetails.Unit = rdr["Unit"].ToString();
                productDetails.Weight = decimal.Parse(rdr["Weight"].ToString());
                productDetails.MarketPrice = decimal.Parse(rdr["MarketPrice"].ToString());
                productDetails.MemberPrice = decimal.Parse(rdr["MemberPrice"].ToString());
                productDetails.Score = int.Parse(rdr["Score"].ToString());
                productDetails.ThumbnailImg = rdr["ThumbnailImg"].ToString();
                productDetails.ProductImg = rdr["ProductImg"].ToString();
                productDetails.Description = rdr["Description"].ToString();
                productDetails.PackingList = rdr["PackingList"].ToString();
                productDetails.AfterService = rdr["AfterService"].ToString();
                productDetails.Storage = int.Parse(rdr["Storage"].ToString());
                productDetails.AarnNum = int.Parse(rdr["AarnNum"].ToString());
                // True only when the value's text is exactly "1"; any other text, including the
                // empty string from NULL, gives false.
                productDetails.IsForSale = rdr["IsForSale"].ToString() == "1" ? true : false;
                productDetails.IsBuyLimited = rdr["IsBuyLimited"].ToString() == "1" ? true : false;
                productDetails.IsPackaged = rdr["IsPackaged"].ToString() == "1" ? true : false;
                productDetails.PackageInfo = rdr["PackageInfo"].ToString();
                // NULL dates are skipped and stay DateTime.MinValue; other values round-trip
                // through text in the current culture.
                if (!(rdr["StartTime"] is DBNull)) productDetails.StartTime = DateTime.Parse(rdr["StartTime"].ToString());
                if (!(rdr["EndTime"] is DBNull)) productDetails.EndTime = DateTime.Parse(rdr["EndTime"].ToString());
                productDetails.IsVirtual = rdr["IsVirtual"].ToString() == "1" ? true : false;
                productDetails.CanReview = rdr["CanReview"].ToString() == "1" ? true : false;
                productDetails.IsDiscount = rdr["IsDiscount"].ToString() == "1" ? true : false;
                productDetails.Img5 = rdr["Img5"].ToString();
                productDetails.Hits = int.Parse(rdr["Hits"].ToString());
                productDetails.MiniBuyNum = int.Parse(rdr["MiniBuyNum"].ToString());
                productDetails.Spec = rdr["Spec"].ToString();
                productDetails.SpecDesc = rdr["SpecDesc"].ToString();
                productDetails.Properties = rdr["Properties"].ToString();
                productDetails.SaleNum = int.Parse(rdr["SaleNum"].ToString());
                productDetails.Title = rdr["Title"].ToString();
                productDetails.MetaKeywords = rdr["MetaKeywords"].ToString();
                productDetails.MetaDescription = rdr["MetaDescription"].ToString();
                productDetails.SupplierID = int.Parse(rdr["SupplierID"].ToString());
                productDetails.keyword = rdr["Keyword"].ToString();
                productDetails.UseScore = int.Parse(rdr["UseScore"].ToString());
                productDetails.ImgFolder =rdr["ImgFolder"].ToString();
            }
            // Closing the reader also closes its connection, because ExecuteReader used
            // CommandBehavior.CloseConnection.
            rdr.Close();
            return productDetails;
        }

    }
}
