/*
 * Backs a supplier's product management page: on a first, non-postback request it fills the
 * category filter and then, when a "type" query value is present, acts as an AJAX endpoint that
 * searches, recycles, restores or deletes products, or updates prices or sort order, and ends the
 * response. Postbacks from the two export buttons write product rows as a GB2312-encoded CSV
 * download. Every mutating path checks ownership with IsOwnProduct before touching a product and
 * finishes with RemoveAllCaches, so cached pages and the cache timestamp file are refreshed after
 * data changes. When config.Static is on, changed products and the shop's listing pages are also
 * regenerated through Utils.CreateHtml.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Supplier
{
	/// <summary>
	///		Product 的摘要说明。
	/// </summary>
	public class Product : SupplierBase
	{
        public Button btnOutput;
        public Button btnOutputAll;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        /// <summary>
        /// Filled by BindCategories with a leading "0" entry for all categories followed by the
        /// category tree.
        /// </summary>
        protected DropDownList ddlCategory;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Login is checked before anything else, so both the AJAX branches and the export
			// postbacks are reached only by a logged-in supplier.
			CheckLogin();
			if(!IsPostBack)
			{
                // This runs before the AJAX dispatch as well, so the category query also happens
                // on AJAX calls whose output never includes the dropdown.
                BindCategories();
                if (Request.QueryString["type"] != null)
                {
                    switch (Request.QueryString["type"])
                    {
                        case "SearchProductsAjax":
                            SearchProductsAjax();
                            break;
                        case "DeleteProduct":
                            DeleteProduct();
                            break;
                        case "UpatePriceAjax":
                            UpatePriceAjax();
                            break;
                        case "UpdateSortAjax":
                            UpdateSortAjax();
                            break;
                    }
                    // Ends the response so no page markup follows the handler's output; an
                    // unrecognised type value therefore returns an empty body.
                    Response.End();
                }
			}
		}
        void BindCategories()
        {
            ddlCategory.Items.Clear();
            // The "0" value is the same default category the search uses when no CatID is given.
            ListItem allProducts = new ListItem("全部类别", "0");
            ddlCategory.Items.Add(allProducts);
            CategoryDB db = new CategoryDB();
            DataTable dt = db.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string blank = "";
                // Each level of Depth adds one full-width space, so a row with Depth 2 is shown as
                // two full-width spaces, then "├", then its Name.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    blank += "　";
                }
                ListItem li = new ListItem(blank + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(li);
                // Preselects the row whose CategoryID equals the trimmed CatID query value,
                // keeping the filter in step with the URL.
                if (Request.QueryString["CatID"] != null)
                {
                    if (dt.Rows[i]["CategoryID"].ToString() == Request.QueryString["CatID"].Trim())
                    {
                        li.Selected = true;
                    }
                }
            }
            dt.Clear();
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
        /// <summary>
        /// Applies the "action" query value to the comma-separated PIDs list and writes the
        /// affected row count as the whole response body.
        /// </summary>
        void DeleteProduct()
        {
            int affectedCount = 0;
            if (Request.QueryString["action"] != null)
            {
                ProductDB productDB = new ProductDB();
                string pIds = Request.QueryString["PIDs"];
                string[] ids = pIds.Split(',');
                // Every id must belong to the current supplier; if any one fails, nothing is
                // changed, 0 is written and caches are left untouched.
                if (!ids.All(id => IsOwnProduct(int.Parse(id))))
                {
                    Response.Write(affectedCount);
                    return;
                }
                // "toRecycle" sets status -1 for each id and also removes the product from
                // shopping carts and favorites and deletes its generated static page
                // "Product_{id}".
                if (Request.QueryString["action"] == "toRecycle")
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        affectedCount += productDB.ChangeProductStatus(int.Parse(ids[i]), -1);
                        MeltaRo.Utility.ShoppingCartDB sc = new MeltaRo.Utility.ShoppingCartDB();
                        sc.RemoveItem(int.Parse(ids[i]));
                        MeltaRo.Utility.FavoriteDB af = new MeltaRo.Utility.FavoriteDB();
                        af.DeleteFavoriteByProductID(int.Parse(ids[i]));
                        string file = "Product_" + int.Parse(ids[i]);
                        Utils.DeleteFile(file, "products/");
                    }
                    // After recycling, listing and home pages are regenerated from their live
                    // .aspx URLs so static HTML no longer shows the recycled products.
                    if (config.Static)
                    {
                        string path = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                        string filepath = path + "Price.aspx";
                        Utils.CreateHtml(filepath, "Price", "");
                        filepath = path + "Default.aspx";
                        Utils.CreateHtml(filepath, "Index", "");
                        filepath = path + "NewProducts.aspx";
                        Utils.CreateHtml(filepath, "NewProducts", "");
                        filepath = path + "CommendProducts.aspx";
                        Utils.CreateHtml(filepath, "CommendProducts", "");
                        filepath = path + "SpecialProducts.aspx";
                        Utils.CreateHtml(filepath, "SpecialProducts", "");
                        filepath = path + "HotProducts.aspx";
                        Utils.CreateHtml(filepath, "HotProducts", "");
                        filepath = path + "List.aspx";
                        Utils.CreateHtml(filepath, "List", "");
                    }
                }
                else if (Request.QueryString["action"] == "deleteRecycle")
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        try
                        {
                            MeltaRo.Utility.ProductDetails info = productDB.GetProductDetails(int.Parse(ids[i]));
                            System.IO.File.Delete(Server.MapPath("../" + config.Path + "Upload/" + info.ProductImg));
                            System.IO.File.Delete(Server.MapPath("../" + config.Path + "Upload/" + info.ThumbnailImg));
                            // Img5 holds a comma-separated list of related image file names stored
                            // under Upload/relatedImgs/.
                            if (info.Img5 != "")
                            {
                                string[] iimgs = info.Img5.Split(',');
                                for (int j = 0; j < iimgs.Length; j++)
                                {
                                    System.IO.File.Delete(Server.MapPath("../" + config.Path + "Upload/relatedImgs/" + iimgs[j].ToString()));
                                }
                            }
                        }
                        catch { }
                    }
                    // The original comma-separated PIDs string is passed in one call, and its
                    // return value replaces the count rather than adding to it.
                    affectedCount = productDB.DeleteProduct(pIds);

                }
                else if (Request.QueryString["action"] == "reuse")
                {
                    // "reuse" restores products by setting status 1, counting each update's
                    // result.
                    for (int i = 0; i < ids.Length; i++)
                    {
                        affectedCount += productDB.ChangeProductStatus(int.Parse(ids[i]), 1);
                    }
                }
            }
            // Reached for every recognised or missing action after the ownership check passes,
            // including when no action was given and the count is 0.
            RemoveAllCaches();
            Response.Write(affectedCount);
        }
        /// <summary>
        /// Collects search filters from the query string, runs the paged product search scoped to
        /// the current supplier, and writes one JSON object.
        /// </summary>
        void SearchProductsAjax()
        {
            int pagesize = 15;
            string category = "0";
            string keyword = Request.QueryString["keyword"];
            // Despite its name, this holds the page number taken from the Page query value,
            // defaulting to 1.
            int searchType;
            int pageCount = 0;
            int supplierid = CurrentSupplier.SupplierID;
            string tag = "0";
            string lp = "";
            string hp = "";
            string ls = "";
            string hs = "";
            string st = "";
            string et = "";

            string brand = Utils.ReqStrParams("Brands", "0");
            int KeyType = Utils.ReqIntParams("KeyType", 0);
            int isDel = Utils.ReqIntParams("isDel", 0);
            int isForSale = Utils.ReqIntParams("isForSale", 1);
            // Only a ProductType of exactly "-1" changes the product type; any other value keeps
            // 1.
            int ProType = 1;
            string sort = Utils.ReqStrParams("sort", "sort");

            if (Request.QueryString["PageSize"] != null)
            {
                pagesize = int.Parse(Request.QueryString["PageSize"]);
            }
            if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
            {
                category = Request.QueryString["CatID"].Trim();
            } 
            if (Request.QueryString["Page"] != null)
            {
                searchType = int.Parse(Request.QueryString["Page"].Trim());
            }
            else
            {
                searchType=1;
            }
            if (Request.QueryString["ProductType"] != null && Request.QueryString["ProductType"] == "-1")
            {
                ProType = -1;
            }
            if (Request.QueryString["Tag"] != null)
            {
                tag = Request.QueryString["Tag"];
            }
            if (Request.QueryString["lp"] != null)
            {
                lp = Request.QueryString["lp"];
            }
            if (Request.QueryString["hp"] != null)
            {
                hp = Request.QueryString["hp"];
            }
            if (Request.QueryString["ls"] != null)
            {
                ls = Request.QueryString["ls"];
            }
            if (Request.QueryString["hs"] != null)
            {
                hs = Request.QueryString["hs"];
            }
            if (Request.QueryString["st"] != null && Request.QueryString["st"] != "")
            {
                // Date bounds get a midnight time appended, so an end date of a given day becomes
                // that day's 00:00:00.
                st = Request.QueryString["st"] + " 00:00:00";
            }
            if (Request.QueryString["et"] != null && Request.QueryString["et"] != "")
            {
                et = Request.QueryString["et"] + " 00:00:00";
            }
            DataTable dtPro = new DataTable();
            // pageCount is filled through the ref parameter by the search and is written below
            // under the totalCount key.
            dtPro = MeltaRo.Utility.ProductDB.SearchProducts(keyword, category, brand, searchType, pagesize, ProType, isForSale, isDel, KeyType, false, supplierid, sort, lp, hp, ls, hs, st, et, tag, ref pageCount);

            StringBuilder strm = new StringBuilder();
            strm.Append("{");
            strm.Append("\"totalCount\":");
            strm.Append("\"" + pageCount + "\",");
            dtPro.TableName = "Product";
            string strJson = MeltaRoJson.DtToJSON(dtPro);
            if (strJson.Trim() != "")
            {
                // Dropping the first and last characters of the table JSON lets its members sit
                // inside the same object as totalCount; for example "{X}" becomes "X" and the
                // output becomes {"totalCount":"5",X}.
                strJson = strJson.Remove(0, 1);
                strJson = strJson.Remove(strJson.Length - 1, 1);
            }
            strm.Append(strJson);
            strm.Append("}");
            Response.Write(strm);
            Response.End();
        }
        /// <summary>
        /// Reads PriceInfo as "|"-separated entries of "id,price,price", e.g.
        /// "12,9.50,8.00|15,20,18", and updates each product the supplier owns.
        /// </summary>
        void UpatePriceAjax()
        {
            string supplierpath = "http://" + Request.ServerVariables["server_name"] + "/" + SupplierBase.ShopFolder;
            string filepath = "";
            int count = 0;

            ProductDB productDB = new ProductDB();
            string pIds = Request.QueryString["PriceInfo"];
            string[] ids = pIds.Split('|');
            for (int i = 0; i < ids.Length; i++)
            {
                try
                {
                    string[] temp = ids[i].Split(',');
                    // Products not owned by the current supplier are skipped individually here,
                    // unlike DeleteProduct, which rejects the whole request.
                    if (!IsOwnProduct(int.Parse(temp[0]))) continue;
                    // The two decimals are passed in entry order; a malformed entry throws and is
                    // swallowed by the catch, so only that entry is lost.
                    count += productDB.UpdatePrice(int.Parse(temp[0]), decimal.Parse(temp[1]), decimal.Parse(temp[2]));

                    if (config.Static)
                    {
                        // The product's own static page is rebuilt right after its price change,
                        // using the same "Product_{id}" name that recycling deletes.
                        filepath = supplierpath + "Show.aspx?PID=" + temp[0];
                        Utils.CreateHtml(filepath, "Product_" + temp[0], "products/");
                    }
                }
                catch
                {
                }
            }

            // Listing pages are regenerated once after the loop rather than per product.
            if (config.Static)
            {
                filepath = supplierpath + "Price.aspx";
                Utils.CreateHtml(filepath, "Price", "");
                filepath = supplierpath + "Default.aspx";
                Utils.CreateHtml(filepath, "Index", "");
                filepath = supplierpath + "NewProducts.aspx";
                Utils.CreateHtml(filepath, "NewProducts", "");
                filepath = supplierpath + "CommendProducts.aspx";
                Utils.CreateHtml(filepath, "CommendProducts", "");
                filepath = supplierpath + "SpecialProducts.aspx";
                Utils.CreateHtml(filepath, "SpecialProducts", "");
                filepath = supplierpath + "HotProducts.aspx";
                Utils.CreateHtml(filepath, "HotProducts", "");
                filepath = supplierpath + "List.aspx";
                Utils.CreateHtml(filepath, "List", "");
            }

            RemoveAllCaches();
            // The response body is the sum of UpdatePrice results for the entries that succeeded.
            Response.Write(count);
        }

        /// <summary>
        /// Reads SortInfo as "|"-separated "id,sort" pairs, e.g. "12,3|15,1", and sets each owned
        /// product's sort value; skipped and malformed entries add nothing to the count written
        /// back.
        /// </summary>
        void UpdateSortAjax()
        {
            int count = 0;
            string pSost = Request.QueryString["SortInfo"];
            string[] ids = pSost.Split('|');

            ProductDB productDB = new ProductDB();

            for (int i = 0; i < ids.Length; i++)
            {
                try
                {
                    string[] temp = ids[i].Split(',');
                    if (!IsOwnProduct(int.Parse(temp[0]))) continue;
                    count += productDB.UpdateSort(int.Parse(temp[0]), int.Parse(temp[1]));
                }
                catch
                {
                }
            }

            RemoveAllCaches();
            Response.Write(count);
        }
        protected void btnOutput_Click(object sender, EventArgs e)
        {
            // Checkbox fields sharing the name chkItem post their values as one comma-separated
            // string, which is used both for the ownership check and as the id list for the query.
            string ids = Request.Form["chkItem"];
            // If any id is not owned, the handler returns and the page renders normally with no
            // download.
            if (!ids.Split(',').All(id => IsOwnProduct(int.Parse(id)))) return;

            ProductDB proDB = new ProductDB();

            DataTable dt = proDB.GetExcelProductPart(ids);

            // The file name is a timestamp using hh, the 12-hour clock hour, with no AM/PM marker.
            string FileName = DateTime.Now.ToString("yyyyMMddhhmmss");

            CreateExcel(dt, FileName);
        }
        /// <summary>
        /// Exports every product matching the filter form fields for the current supplier, using
        /// the same filter set as the AJAX search but read from posted form values.
        /// </summary>
        protected void btnOutputAll_Click(object sender, EventArgs e)
        {
            string category = "0";
            string brand = "";
            string keyword = Request.Form["txtKeyword"];
            int searchType = 0;
            int ProType = 1;
            string tag = "0";
            string lp = "";
            string hp = "";
            string ls = "";
            string hs = "";
            string st = "";
            string et = "";

            if (Request.Form["sel_category"] != "" && Request.Form["sel_category"] != null)
            {
                category = Request.Form["sel_category"].Trim();
            }
            if (Request.Form["sel_brand"] != null && Request.Form["sel_brand"] != "")
            {
                brand = Request.Form["sel_brand"];
            }
            if (Request.Form["sel_searchType"] != null && Request.Form["sel_searchType"] != "")
            {
                searchType = int.Parse(Request.Form["sel_searchType"]);
            }
            // A ProductType of "-1" in the query string takes priority; only otherwise is the
            // posted rdStatus value used as the product type.
            if (Request.QueryString["ProductType"] != null && Request.QueryString["ProductType"] != "" && Request.QueryString["ProductType"] == "-1")
            {
                ProType = -1;
            }
            else
            {
                if (Request.Form["rdStatus"] != null && Request.Form["rdStatus"] != "")
                {
                    ProType = int.Parse(Request.Form["rdStatus"]);
                }
            }
            if (Request.Form["sel_tag"] != null && Request.Form["sel_tag"] != "")
            {
                tag = Request.Form["sel_tag"];
            }
            if (Request.Form["txtLowPrice"] != null && Request.Form["txtLowPrice"] != "")
            {
                lp = Request.Form["txtLowPrice"];
            }
            if (Request.Form["txtHighPrice"] != null && Request.Form["txtHighPrice"] != "")
            {
                hp = Request.Form["txtHighPrice"];
            }
            if (Request.Form["txtLowStorage"] != null && Request.Form["txtLowStorage"] != "")
            {
                ls = Request.Form["txtLowStorage"];
            }
            if (Request.Form["txtHighStorage"] != null && Request.Form["txtHighStorage"] != "")
            {
                hs = Request.Form["txtHighStorage"];
            }
            if (Request.Form["txtLowDate"] != null && Request.Form["txtLowDate"] != "")
            {
                st = Request.Form["txtLowDate"] + " 00:00:00";
            }
            if (Request.Form["txtHighDate"] != null && Request.Form["txtHighDate"] != "")
            {
                et = Request.Form["txtHighDate"] + " 00:00:00";
            }

            ProductDB proDB = new ProductDB();

            DataTable dt = proDB.GetExcelProduct(CurrentSupplier.SupplierID, keyword, category, brand, ProType, searchType, lp, hp, ls, hs, st, et, tag);

            string FileName = DateTime.Now.ToString("yyyyMMddhhmmss");

            CreateExcel(dt, FileName);
        }

        /// <summary>
        /// Writes the table as CSV straight to the response and ends it, so nothing of the page is
        /// rendered after the data.
        /// </summary>
        public void CreateExcel(DataTable dt, string FileName)
        {
            HttpResponse rs = this.Page.Response;
            // The body is encoded as GB2312 for the Chinese column headers and data, while the
            // file name is URL-encoded as UTF-8 for the header.
            rs.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            //设置输出流的 HTTP MIME 类型 
            rs.ContentType = "text/csv";
            //给当前输出的 HTTP 实体附加一个 HTTP 头和值，以使其能够被指定的客户端令牌解析 
            rs.AddHeader("Content-Disposition", @"attachment; filename=" + HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8) + ".csv");
            this.EnableViewState = false;
            string colHeaders = "", ls_item = "";
            int i = 0;
            // An empty filter expression returns all rows in the table's current order.
            DataRow[] myRow = dt.Select("");
            //写出列名称 
            colHeaders += "\"产品名称\",\"产品编号\",\"品牌\",\"简单描述\",\"单位\",\"重量\",\"市场价\",\"会员价\",\"详细描述\",\"库存\",\"是否发布\",\"是否推荐\",\"是否是热销产品\",\"是否是特价产品\",\"是否打折\",\"是否可以评论\",\"最低购买数量\",\"所属分类\",\"大图名称\",\"小图名称\",\"库存警告数量\"";
            // The header row is fixed text and is not built from dt.Columns, so the query feeding
            // this method must return its columns in exactly this order and number.
            colHeaders += "\n";
            rs.Write(colHeaders);
            //写出各行数据 
            foreach (DataRow row in myRow)
            {
                for (i = 0; i < dt.Columns.Count; i++)
                {
                    // Every field is quoted and embedded quotes are doubled, so a value a"b is
                    // written as "a""b".
                    ls_item = ls_item + "\"" + row[i].ToString().Replace("\"", "\"\"") + "\",";
                }
                if (ls_item != "")
                {
                    // Removes the comma left after the last field before the row's newline.
                    ls_item = ls_item.Remove(ls_item.Length - 1, 1);
                }
                ls_item += "\n";
                rs.Write(ls_item);
                ls_item = "";
            }
            rs.End();
        }

        /// <summary>
        /// Clears every cache entry whose key passes IncludeInList, then stamps allpages.txt with
        /// the current time.
        /// </summary>
        void RemoveAllCaches()
        {
            System.Collections.IDictionaryEnumerator id = Cache.GetEnumerator();
            while (id.MoveNext())
            {
                // Removing entries while enumerating the cache may throw, so each removal is
                // wrapped and failures are ignored so the loop and the timestamp write can still
                // run.
                try
                {
                    if (IncludeInList(id.Key.ToString()))
                    {
                        Cache.Remove(id.Key.ToString());
                    }
                }
                catch
                {
                }
            }
            try
            {
                // 创建/更新 文件缓存时间
                string path = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
                // BinaryWriter writes the string with a length prefix before its characters, not
                // as plain text.
                bw.Write(DateTime.Now.ToString());
                bw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false for keys beginning, case-insensitively, with "ISAPIWo" or "System", so
        /// those entries are kept; any other key, such as "ProductList", is cleared.
        /// </summary>
        private bool IncludeInList(string text)
        {
            if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0) //ISAPIWorkerHashCount
                return false;

            if (string.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;

            return true;
        }
    }
}
