/*
 * Lists stock entry records for administrators, with paged search and deletion. The search state
 * lives only in the query string. btnSearch_Click and btnGo_Click redirect with SearchType,
 * Keyword and Page. On each first load, BindStorages queries StorageDB with those values and
 * builds page links that carry the same parameters. Page_Load and the dropdown handler show or
 * hide the filter inputs for search modes 1 to 4. Deletes go straight to StorageDB and then the
 * grid is rebound. The grid's PreRender adds the client script for the select-all checkbox.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage {
    public class Storage : AdminBase {
        protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected Button btnDelete;
        protected DropDownList ddlSearchType;
        protected TextBox txtKeyword;
        protected TextBox txtStorageFrom;
        protected Label lblTo;
        protected TextBox txtStorageTo;
        protected Button btnSearch;
        protected DataGrid dgStorageList;
        protected HyperLink hplPrev;
        protected Label lbPage;
        protected HyperLink hplNext;
        protected Label lblTotalPage;
        protected Label lblCurrentPage;
        protected TextBox txtGOPage;
        protected Button btnGo;

        protected void Page_Load(object sender, EventArgs e) {
            CheckPower(CurrentAdmin.Powers.Storage);

            if (!IsPostBack) {
                // The confirm returns false on cancel, which stops the delete postback in the
                // browser.
                btnDelete.Attributes.Add("onclick", "javascript:return confirm('确认要删除选中的记录吗？')");
                // Binding runs before the filter inputs are set up. Mode 3 below then overwrites
                // the keyword box with the same Keyword value.
                BindStorages();
                if (Request.QueryString["SearchType"] != null) {
                    string searchType = Request.QueryString["SearchType"].ToString();
                    switch (searchType) {
                        //查询全部
                        case "1":
                            txtKeyword.Visible = false;
                            txtStorageFrom.Visible = false;
                            txtStorageTo.Visible = false;
                            lblTo.Visible = false;
                            break;
                        //今日入货
                        case "2":
                            txtKeyword.Visible = false;
                            txtStorageFrom.Visible = false;
                            txtStorageTo.Visible = false;
                            lblTo.Visible = false;
                            break;
                        //指定单号
                        case "3":
                            txtKeyword.Visible = true;
                            txtStorageFrom.Visible = false;
                            txtStorageTo.Visible = false;
                            lblTo.Visible = false;
                            // Modes 3 and 4 need a Keyword parameter; without it, ToString on the
                            // missing value throws.
                            txtKeyword.Text = Request.QueryString["Keyword"].ToString();
                            break;
                        //按指定的入货时间范围
                        case "4":
                            txtKeyword.Visible = false;
                            txtStorageFrom.Visible = true;
                            txtStorageTo.Visible = true;
                            lblTo.Visible = true;
                            // Mode 4 expects Keyword as from^to, the form btnSearch_Click builds.
                            // The part before the first ^ is the start and the next part is the
                            // end.
                            txtStorageFrom.Text = Request.QueryString["Keyword"].ToString().Split('^')[0];
                            txtStorageTo.Text = Request.QueryString["Keyword"].ToString().Split('^')[1];
                            break;
                        default:
                            break;
                    }
                    ddlSearchType.SelectedValue = (searchType == "" ? "1" : searchType);
                }
                else {
                    txtKeyword.Visible = false;
                    txtStorageFrom.Visible = false;
                    txtStorageTo.Visible = false;
                    lblTo.Visible = false;
                }
            }
        }

        private void BindStorages() {
            // Paging math here and in btnGo_Click uses the grid's own PageSize.
            int pageSize = dgStorageList.PageSize;
            string keyword = "";
            int currentPage = 1;
            string searchType = "1";

            #region 获取查询参数
            if (Request.QueryString["keyword"] != null && Request.QueryString["keyword"] != "")
                keyword = Request.QueryString["keyword"].ToString();

            // Page must be numeric, because Int32.Parse throws on other text.
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "")
                currentPage = Int32.Parse(Request.QueryString["Page"].Trim());

            if (Request.QueryString["SearchType"] != null && Request.QueryString["SearchType"] != "")
                searchType = Request.QueryString["SearchType"].Trim();
            #endregion

            int count = 0;
            StorageDB sDB = new StorageDB();
            // SearchStorages returns one page of rows in its first table and the total match count
            // through count.
            DataTable dt = sDB.SearchStorages(keyword, searchType, currentPage, pageSize, ref count).Tables[0];

            int totalPage = GetTotalPage(count, pageSize);
            if (dt.Rows.Count != 0) {
                lblTotalPage.Text = "<b>" + totalPage + "</b>页 <b>" + count + "</b>条纪录";
                string currentPageInfo = "0 - 0";
                if (dt.Rows.Count != 0) {
                    // Shows the row range on this page. With pageSize 20 and count 45, page 2
                    // gives 21 - 40. Page 3, where 60 is not below 45, gives 41 - 45.
                    if (currentPage * pageSize < count) {
                        currentPageInfo = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (currentPage * pageSize).ToString();
                    }
                    else {
                        currentPageInfo = ((currentPage - 1) * pageSize + 1).ToString() + " - " + count;
                    }
                }
                lblCurrentPage.Text = currentPageInfo;
                // The numbered links reuse the current SearchType and Keyword, URL-encoded, and
                // change only Page.
                string pageLinkBase = "Storage.aspx?SearchType=" + HttpUtility.UrlEncode(Request.QueryString["SearchType"]) + "&Keyword=" + HttpUtility.UrlEncode(Request.QueryString["Keyword"]) + "&Page=";
                string pageNo = "";
                for (int i = 0; i < totalPage; i++) {
                    if (i + 1 == currentPage) {
                        pageNo += "<b>" + (i + 1).ToString() + "</b>  ";
                    }
                    else {
                        // Below page 5, links go to pages 1 to 10. From page 5 on, the window runs
                        // from currentPage-4 to currentPage+5, so page 8 links 4 to 13. The
                        // current page is bold text, not a link.
                        if (currentPage < 5) {
                            if (i < 10)
                                pageNo += "<a href='" + HttpUtility.HtmlAttributeEncode(pageLinkBase + (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                        }
                        else {
                            if (i > currentPage - 6 && i < currentPage + 5)
                                pageNo += "<a href='" + HttpUtility.HtmlAttributeEncode(pageLinkBase + (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                        }
                    }
                }
                lbPage.Text = pageNo;
                // Page 1 gets only a next link, and only when more pages exist. A middle page gets
                // both links. Any other page, including the last, gets only a previous link.
                if (currentPage == 1) {
                    if (currentPage != totalPage) {
                        hplNext.NavigateUrl = "Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + Convert.ToString(currentPage + 1);
                    }
                }
                else if (currentPage != 1 && currentPage != totalPage) {
                    hplPrev.NavigateUrl = "Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + Convert.ToString(currentPage - 1);
                    hplNext.NavigateUrl = "Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + Convert.ToString(currentPage + 1);
                }
                else {
                    hplPrev.NavigateUrl = "Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + Convert.ToString(currentPage - 1);
                }
                dgStorageList.DataSource = dt;
                dgStorageList.DataBind();
            }
            else {
                // With no rows the grid is still bound so that it empties, and the labels show a
                // single page with range 0 - 0.
                dgStorageList.DataSource= dt;
                dgStorageList.DataBind();
                lblCurrentPage.Text = "0 - 0";
                lblTotalPage.Text = "0页";
                lbPage.Text = "<b>1</b> ";
            }

            // Hover colours are added after binding, because the row items exist only then.
            for (int i = 0; i < dgStorageList.Items.Count; i++) {
                dgStorageList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgStorageList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
            // The keyword box is filled from the query string only if it is still empty.
            if (txtKeyword.Text.Trim() == "")
                txtKeyword.Text = Request.QueryString["keyword"];
        }

        /// <summary>
        /// The ID text is parsed as int before the lookup, so non-numeric text throws; GetAdminName
        /// does the same for admin IDs.
        /// </summary>
        public string GetGoodsName(string goodsID)
        {
            return GoodsDB.GetGoodsName(int.Parse(goodsID));
        }

        public string GetAdminName(string adminID)
        {
            return AdminDB.GetAdminNameByAdminID(int.Parse(adminID));
        }

        public string IsStorageAlert(string productNo) {
            ProductDB pdDB = new ProductDB();
            // Returns a ready HTML fragment: a red marker when ProductDB reports an alert for the
            // product number, a green one otherwise.
            return pdDB.IsStorageAlert(productNo)==true?"<font color='red'>[是]</font>":"<font color='green'>[否]</font>";
        }

        protected void ddlSearchType_SelectedIndexChanged(object sender, EventArgs e) {
            string searchType = ddlSearchType.SelectedValue;
            // Shows only the inputs the chosen mode uses: none for 1 and 2, the keyword box for 3,
            // and the from/to pair with its label for 4.
            switch (searchType) {
                //查询全部
                case "1":
                    txtKeyword.Visible = false;
                    txtStorageFrom.Visible = false;
                    txtStorageTo.Visible = false;
                    lblTo.Visible = false;
                    break;
                //今日入货
                case "2":
                    txtKeyword.Visible = false;
                    txtStorageFrom.Visible = false;
                    txtStorageTo.Visible = false;
                    lblTo.Visible = false;
                    break;
                //指定条形码编码
                case "3":
                    txtKeyword.Visible = true;
                    txtStorageFrom.Visible = false;
                    txtStorageTo.Visible = false;
                    lblTo.Visible = false;
                    break;

                //按指定的入货时间范围
                case "4":
                    txtKeyword.Visible = false;
                    txtStorageFrom.Visible = true;
                    txtStorageTo.Visible = true;
                    lblTo.Visible = true;
                    break;
                default:
                    break;
            }
            // All three boxes are cleared on every change, so text typed for one mode is not sent
            // under another.
            txtStorageFrom.Text = "";
            txtStorageTo.Text = "";
            txtKeyword.Text = "";
        }

        protected void btnSearch_Click(object sender, EventArgs e) {
            string searchType=ddlSearchType.SelectedValue;
            string url="";
            switch (searchType) {
                //查询全部
                case "1":
                    url = "Storage.aspx?SearchType=" + searchType;
                    break;
                 //查询当日入库
                case "2":
                    url = "Storage.aspx?SearchType=" + searchType;
                    break;
                //指定的编码
                case "3":
                    url = "Storage.aspx?SearchType=" + searchType + "&Keyword=" + txtKeyword.Text.Trim();
                    break;
                //按指定的时间范围查询
                case "4":
                    // The dates are joined with ^ so that Page_Load can split them back into the
                    // two boxes.
                    url = "Storage.aspx?SearchType=" + searchType + "&Keyword=" + txtStorageFrom.Text.Trim()+"^"+txtStorageTo.Text.Trim();
                    break;
                default:
                    break;
            }
            // The redirect turns the search into query parameters that BindStorages reads on the
            // next first load.
            Response.Redirect(url);
        }

        protected void btnGo_Click(object sender, EventArgs e) {
            try {
                int pageSize = dgStorageList.PageSize;
                string keyword = Request.QueryString["keyword"];
                string searchType = "1";

                if (Request.QueryString["SearchType"] != null && Request.QueryString["SearchType"] != "") {
                    searchType = Request.QueryString["SearchType"].Trim();
                }
                int count = 0;
                StorageDB sDB = new StorageDB();
                // Queries page 1 only to learn the total count, so the requested page can be
                // checked against the page total.
                DataTable dt = sDB.SearchStorages(keyword, searchType, 1, pageSize,ref count).Tables[0];

                // Rejects a page above the total or the literal text 0. Non-numeric text throws in
                // Int32.Parse and lands in the catch, which shows the same error and returns to
                // the unfiltered list.
                if (Int32.Parse(txtGOPage.Text.Trim()) > GetTotalPage(count, pageSize) || txtGOPage.Text.Trim() == "0") {
                    Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                    Response.Write(Utils.Redirect("Storage.aspx"));
                }
                else {
                    // A valid page redirects with the current search parameters and the typed page
                    // number.
                    Response.Write(Utils.Redirect("Storage.aspx?SearchType=" + searchType + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + txtGOPage.Text.Trim()));
                }
            }
            catch {
                Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                Response.Write(Utils.Redirect("Storage.aspx"));
            }
        }

        protected void dgStorageList_DeleteCommand(object source, DataGridCommandEventArgs e) {
            StorageDB sDB = new StorageDB();
            // DataKeys is indexed by the item's position on the current page; its key is parsed as
            // int for the delete.
            sDB.DeleteStorage(int.Parse(dgStorageList.DataKeys[e.Item.ItemIndex].ToString()));
            BindStorages();
        }

        protected void btnDelete_Click(object sender, EventArgs e) {
            StorageDB sDB = new StorageDB();
            // Rebinding only after the loop keeps Items and DataKeys aligned while the checked
            // rows are deleted.
            for (int i = 0; i < dgStorageList.Items.Count; i++) {
                // The cast needs a chkItem checkbox in every row.
                CheckBox chkItem = (CheckBox)dgStorageList.Items[i].FindControl("chkItem");
                if (chkItem.Checked) {
                    sDB.DeleteStorage(int.Parse(dgStorageList.DataKeys[i].ToString()));
                }
            }
            BindStorages();
        }

        private int GetTotalPage(int count, int page) {
            int totalPage;
            int totalRecord = count;
            // This is ceiling division: 40 rows of 20 give 2 pages, 41 give 3, and 0 rows give 0.
            // The page size must be non-zero.
            if (totalRecord % page == 0)
                totalPage = totalRecord / page;
            else
                totalPage = totalRecord / page + 1;

            return totalPage;
        }

        protected void dgStorageList_PreRender(object sender, EventArgs e) {
            try {
                // The grid's first child control holds its items, header included; the loop stops
                // once the header is handled.
                foreach (DataGridItem d in dgStorageList.Controls[0].Controls) {
                    if (d.ItemType == ListItemType.Header) {
                        CheckBox chkAll = (CheckBox)d.FindControl("chkAll");
                        // Generates checkStatus(), which copies the header chkAll state to each
                        // row's chkItem by client ID, with one line per row now in the grid.
                        StringBuilder stb = new StringBuilder("<script language='javascript'> \n");
                        stb.Append("    function checkStatus() { \n");
                        stb.Append("        var bAll = true; \n");
                        stb.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        for (int i = 0; i < dgStorageList.Items.Count; i++) {
                            stb.Append("        document.all('" + dgStorageList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        stb.Append("    } \n");
                        stb.Append("</script> \n");

                        // The script is registered only once per page, under the key checkStatus.
                        if (!Page.IsClientScriptBlockRegistered("checkStatus"))
                            Page.RegisterClientScriptBlock("checkStatus", stb.ToString());

                        chkAll.Attributes.Add("onclick", "checkStatus()");

                        break;
                    }
                }
            }
            catch {
                // A missing checkbox or any other failure while building the script shows an alert
                // and sends the browser back one page.
                Response.Write(Utils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e) {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.dgStorageList.PreRender += new System.EventHandler(this.dgStorageList_PreRender);
            this.dgStorageList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgStorageList_DeleteCommand);
        }
        #endregion
    }
}
