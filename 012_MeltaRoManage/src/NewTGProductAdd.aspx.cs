/*
 * Runs the admin page that adds existing products to a numbered group-buy period, and answers the
 * page's own AJAX calls for product search and brand options. Page_Load checks the URL and the
 * product power first. A request carrying both "type" and "Action" is served as AJAX and ended
 * before any page rendering. Otherwise, on first load, it fills the period dropdown, the
 * member-group checkboxes and the period's date range. On save, btnSave_Click reads parallel
 * comma-separated lists from the posted form and inserts each product that is not already in the
 * period, collecting the names of those that are.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class NewTGProductAdd : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected TextBox txtName;
        protected TextBox txtNo;
        protected TextBox txtLowPrice;
        protected TextBox txtPeopleSum;
        protected TextBox txtDateTo;
        protected DropDownList ddlNewNumber;
        protected HtmlInputFile File1;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected Button btnSave;
        protected Button btnCancel;
        protected TextBox txtRange;
        protected TextBox txtDateFrom;
        protected CheckBoxList chkListMemberGroup;

        /// <summary>
        /// Public instance that the members shown here never read or assign.
        /// </summary>
        public NewProductDetails newProductDs = new NewProductDetails();
        protected void Page_Load(object sender, EventArgs e)
        {

            // Checked before CheckPower; on failure the page writes an alert and a redirect
            // script, then returns with nothing bound.
            if (!(HaveTG(Request.Url.ToString())))
            {
                string jumpTo = "right.aspx";
                Response.Write(Utils.ShowMsg("未授权！"));
                Response.Write(Utils.Redirect(jumpTo));
                return;
            }
            CheckPower(CurrentAdmin.Powers.PMProduct);

            // Both query keys must be present for the AJAX branch; an unrecognised Action still
            // reaches Response.End, so the reply is empty.
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                
                string action2 = Request.QueryString["Action"];
                switch (action2)
                {
                    //添加新商品的时候进行Ajax搜索
                    case "SearchProductsAjax":
                        SearchProductsAjax();
                        break;

                    case "GetBrandByCatID":                        
                        Response.Write(BindBrand(Request.QueryString["product_category_id"]));
                        break;


                }                
                // Ends the response so the normal page markup is not appended to the AJAX reply;
                // under .NET Framework this throws ThreadAbortException to stop processing.
                Response.End();
            }
            if (!IsPostBack)
            {
                BindNewNumber();
                BindMemberGroup();
                // The "number" query value is a period name, used both here to load its dates and
                // in BindNewNumber to preselect it.
                if (Request.QueryString["number"] != null)
                {
                    NewNumberDB nmdb = new NewNumberDB();
                    NewNumberDetails nm = nmdb.GetNewNumberDetails(Request.QueryString["number"]);
                    txtDateFrom.Text = nm.DateFrom.ToString("yyyy-MM-dd HH:mm");
                    txtDateTo.Text = nm.DateTo.ToString("yyyy-MM-dd HH:mm");
                }
            }

        }

        private void BindNewNumber()
        {
            // The "0" placeholder stays first, so a value of 0 means no period was chosen.
            ListItem li = new ListItem("请选择所属的期数","0");
            ddlNewNumber.Items.Add(li);
            NewNumberDB nmdb = new NewNumberDB();
            SqlDataReader drnm = nmdb.GetNewNumbers();
            while (drnm.Read())
            {
                // Column 0 is the integer id used as the item value and column 1 the display name;
                // selection below matches on the name, not the id.
                li = new ListItem(drnm.GetString(1), drnm.GetInt32(0).ToString());
                ddlNewNumber.Items.Add(li);
                if (drnm.GetString(1) == Request.QueryString["number"])
                {
                    li.Selected = true;
                }
            }
            drnm.Close();
        }
        private void BindMemberGroup()
        {
            MemberGroupDB mgdb = new MemberGroupDB();
            SqlDataReader drmg = mgdb.GetMemberGroups();
            while (drmg.Read())
            {
                // Column 1 becomes the checkbox text and column 0 its value, which btnSave_Click
                // joins into the member-group list.
                ListItem li = new ListItem(drmg[1].ToString(), drmg[0].ToString());
                chkListMemberGroup.Items.Add(li);
            }
            drmg.Close();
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
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The save only proceeds when Utils.request accepts the period name from the query
            // string; otherwise an error alert and a redirect back to this page are written.
            if (Utils.request(Request.QueryString["number"]))
            {
                // The same tyid is passed to both the duplicate check and the insert, so both work
                // on the same set of entries.
                int tyid = 2;
                string ttname = "";
                string number_name = Request.QueryString["number"];
                string strProducts_ID = Request.Form["PIDs"];
                string strProduct_Name = Request.Form["pnames"];
                string strProduct_No = Request.Form["pnos"];
                string strPrices = Request.Form["bidprices"];
                string strRanges = Request.Form["ranges"];
                string strStartTimes = Request.Form["starttimes"];
                string strEndTimes = Request.Form["endtimes"];
                string strMemberGroupID = "";
                // Joins the selected group values with commas and no leading separator; for
                // example, selecting values 3 and 5 gives "3,5", and selecting none leaves "".
                for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
                {
                    if (chkListMemberGroup.Items[i].Selected)
                    {
                        strMemberGroupID = strMemberGroupID + (strMemberGroupID == "" ? "" : ",") + chkListMemberGroup.Items[i].Value;
                    }
                }
                if (string.IsNullOrEmpty(strProducts_ID))
                {
                    Response.Write(Utils.ShowMsg("请选择商品！"));
                    return;
                }
                NewProductDB pdb = new NewProductDB();
                ProductDB productDs = new ProductDB();
                // The seven lists are parallel: entry i of each belongs to product i, so each list
                // must have at least as many entries as PIDs or indexing below throws.
                string[] aryID = strProducts_ID.Split(',');
                string[] aryName = strProduct_Name.Split(',');
                string[] aryNo = strProduct_No.Split(',');
                string[] aryPrice = strPrices.Split(',');
                string[] aryRange = strRanges.Split(',');
                string[] aryStart = strStartTimes.Split(',');
                string[] aryEnd = strEndTimes.Split(',');

                for (int i = 0; i < aryID.Length; i++)
                {
                    ProductDetails pd = productDs.GetProductDetails(int.Parse(aryID[i]));
                    int catid = pd.CategoryID;
                    decimal categoryno = new CategoryDB().GetCategoryNo(catid);


                    // Shrinks the category number until it is no larger than MAX_VALUE squared.
                    // Each pass takes categoryno / MAX_VALUE, adds 0.5, rounds with "f0" and
                    // subtracts 1. A quotient of 7.2 becomes 7.7, rounds to 8 and ends at 7, which
                    // acts as a floor for a non-integer quotient.
                    while (categoryno > Utils.MAX_VALUE * Utils.MAX_VALUE)
                    {
                        categoryno = decimal.Parse((categoryno / Utils.MAX_VALUE + Decimal.Parse("0.5")).ToString("f0")) - 1;
                    }
                    if (!pdb.IsExistProductID(number_name, tyid, int.Parse(aryID[i])))
                    {
                        // The image path is built from the reduced category number and the
                        // product's own image name, and the bid price is passed twice, once for
                        // each of the two price arguments.
                        pdb.AddNewProduct(int.Parse(aryID[i]), aryName[i], aryNo[i], "ProductImg/" + categoryno.ToString() + "/" + pd.ProductImg, decimal.Parse(aryPrice[i]), decimal.Parse(aryPrice[i]), 0, int.Parse(aryRange[i]), DateTime.Parse(aryStart[i]), DateTime.Parse(aryEnd[i] + " :59"), number_name, pd.Description, tyid, 0, 0, 1, strMemberGroupID);
                    }
                    else
                    {
                        // Names of products already in this period are gathered, space-separated,
                        // and reported instead of being inserted.
                        ttname = ttname + aryName[i] + " ";
                    }

                }
                if (ttname.Length > 0)
                {
                    // JavaScriptStringEncode escapes quotes and backslashes in the collected names
                    // before they are placed in the message text.
                    Response.Write(Utils.ShowMsg(HttpUtility.JavaScriptStringEncode(ttname) + "已经存在，其它商品添加成功！"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("操作成功！"));
                }

                Response.Write(Utils.Redirect("NewTGProduct.aspx"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("操作错误！"));
                Response.Write(Utils.Redirect("NewTGProductAdd.aspx"));
            }
        }
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("NewTGProduct.aspx");
        }
        /// <summary>
        /// Builds &lt;option&gt; markup for every category, with "0" meaning all categories. Each
        /// row is indented by one full-width space per Depth level, so a row at Depth 2 gets two
        /// spaces before "├".
        /// </summary>
        public string BindCategories()
        {
            StringBuilder strOption = new StringBuilder();
            strOption.Append("<option value='0'>所有类别</option>");
            CategoryDB ca = new CategoryDB();
            DataTable table = ca.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                string blank = "";
                for (int j = 0; j < (int)table.Rows[i]["Depth"]; j++)
                    blank += "　";
                strOption.Append("<option value='" + table.Rows[i]["CategoryID"] + "'>"
                + blank + "├" + table.Rows[i]["Name"] + "</option>");

            }
            table.Clear();

            return strOption.ToString();
        }
        public string BindBrand(string categoryIDs)
        {
            StringBuilder strOption = new StringBuilder();
            strOption.Append("<option value='0'>所有品牌</option>");

            string pPathStr = "";
            // For each selected category, its ParentPath, a comma, its own id and a trailing comma
            // are appended, and the final comma is then removed. If category 5 had ParentPath
            // "0,1" and category 9 had "0,2", the input "5,9" would yield "0,1,5,0,2,9".
            if (categoryIDs != "0")
            {
                string[] aryCatId = categoryIDs.Split(',');
                CategoryDB cdb = new CategoryDB();
                for (int i = 0; i < aryCatId.Length; i++)
                {
                    pPathStr = pPathStr + cdb.GetCategoryDetails(int.Parse(aryCatId[i].ToString())).ParentPath + "," + aryCatId[i] + ",";
                }
                if (pPathStr!="")
                {
                    pPathStr = pPathStr.Remove(pPathStr.Length-1,1);
                }
            }
            else
            {
                // The all-categories choice is passed on as the single path "0".
                pPathStr = "0";
            }
            SqlDataReader dr = new BrandDB().GetCatBrand(pPathStr);
            while (dr.Read())
            {
                strOption.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();
            return strOption.ToString();
        }
        //搜索商品ajax函数
        private void SearchProductsAjax()
        {
            // Each parameter is read by name with the default shown. The total count comes back
            // through the ref argument of SearchProducts.
            int totalRecords = 0;
            string keyword = Utils.ReqStrParams("keyword", "");
            int isdel = Utils.ReqIntParams("isdel", 0);
            int status = Utils.ReqIntParams("status", 1);
            int isForSale = Utils.ReqIntParams("isForSale", 1);//前台上架否
            int pageSize = Utils.ReqIntParams("PageSize", 15);
            string CatID = Utils.ReqStrParams("CatID", "0");
            int Page = Utils.ReqIntParams("Page", 1);
            int searchType = Utils.ReqIntParams("SearchType", 0);
            string BrandIDs = Utils.ReqStrParams("BrandIDs", "0");
            bool isPackaged = Utils.ReqBooParams("isPackaged", false);
            int sid = Utils.ReqIntParams("sid", 0);
            string sortType = Utils.ReqStrParams("sortType", "sort");

            DataTable dt = ProductDB.SearchProducts(keyword, CatID, BrandIDs, Page, pageSize, status, isForSale, isdel, searchType, isPackaged, sid, sortType, "", "", "", "", "", "", "0", ref totalRecords);

            // The reply is one JSON object. totalCount is written as a quoted string, followed by
            // the table JSON with its outer braces stripped. If DtToJSON returned
            // {"Product":[...]}, the result would be {"totalCount":"42","Product":[...]}.
            StringBuilder jsonStr = new StringBuilder();
            jsonStr.Append("{");//最前

            jsonStr.Append("\"totalCount\":");
            jsonStr.Append("\"" + totalRecords + "\",");
            // Setting TableName before conversion gives the table's JSON its name.
            dt.TableName = "Product";
            string jsonTableStr = MeltaRo.DBUtility.MeltaRoJson.DtToJSON(dt);
            if (jsonTableStr.Trim() != "")
            {
                jsonTableStr = jsonTableStr.Remove(0, 1);
                jsonTableStr = jsonTableStr.Remove(jsonTableStr.Length - 1, 1);
            }
            jsonStr.Append(jsonTableStr);
            jsonStr.Append("}");//最后

            Response.Write(jsonStr);
            // Ends the response here as well, so the caller's own Response.End is never reached
            // after a search.
            Response.End();
        }

    }
}
