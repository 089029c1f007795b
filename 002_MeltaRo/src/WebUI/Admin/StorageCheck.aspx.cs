/*
 * Lists stock-check records for admins, one page at a time, with search and deletion. All search
 * state lives in the query string. The search button turns the chosen type and keyword into a
 * redirect URL. BindStorageChecks reads SearchType, Keyword and Page back from that URL to fetch
 * one page through StorageCheckDB, then builds the record counts, page links and previous/next
 * links. Page_Load requires the "StorageCheck" power and, on first load only, binds the grid and
 * the issue list and restores the search controls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
    public class StorageCheck : AdminBase
    {
        protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DataGrid dgStorageCheckList;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
		protected System.Web.UI.WebControls.DropDownList ddlSearchType;
		protected System.Web.UI.WebControls.DropDownList ddlIssue;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            AdminDB adb = new AdminDB();
            // The admin's Power string must contain the substring "StorageCheck"; otherwise a
            // message and a client redirect are written, and Response.End stops the page before
            // any data is bound.
            if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("StorageCheck") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
				((WebControl)btnDelete).Attributes.Add("onclick", "javascript:return confirm('确认要删除选中的记录吗？')");
                // Binding only on the first request lets the delete handlers read the rows,
                // DataKeys and checkboxes as they were rendered before they rebind.
                BindStorageChecks();
                // BindIssue must run before the switch below, because case "2" selects the query's
                // Keyword in ddlIssue and that value has to be among the loaded items.
                BindIssue();
                // Matches the controls to the URL built by btnSearch_Click: type 1 hides both
                // inputs, type 2 shows the issue list, type 3 shows the keyword box.
                if (Request.QueryString["SearchType"] != null)
                {
                    switch (Request.QueryString["SearchType"].ToString())
                    {
                        case "1":
                            txtKeyword.Visible = false;
                            ddlIssue.Visible = false;
                            break;

                        case "2":
                            txtKeyword.Visible = false;
                            ddlIssue.Visible = true;
                            ddlIssue.SelectedValue = Request.QueryString["Keyword"].ToString();
                            break;

                        case "3":
                            txtKeyword.Visible = true;
                            ddlIssue.Visible = false;
                            txtKeyword.Text = Request.QueryString["Keyword"].ToString();
                            break;

                    }
                    ddlSearchType.SelectedValue = Request.QueryString["SearchType"].ToString();
				}
                else
                {
                    txtKeyword.Visible = false;
                    ddlIssue.Visible = false;
                }
            }
        }

        // Get and display the current page of storage check records
        private void BindStorageChecks()
        {
            // With no query values the page shows page 1 of type "1" with an empty keyword.
            // Request.QueryString is case-insensitive, so "keyword" reads the same entry as
            // "Keyword". A non-numeric Page makes int.Parse throw.
            int PageSize = dgStorageCheckList.PageSize;
            string Keyword = "";
            int CurrentPage = 1;
            string SearchType = "1";
            if (Request.QueryString["keyword"] != null) Keyword = Request.QueryString["keyword"].ToString();
            if (Request.QueryString["Page"] != null) CurrentPage = int.Parse(Request.QueryString["Page"].Trim());
            if (Request.QueryString["SearchType"] != null) SearchType = Request.QueryString["SearchType"].Trim();
            int Count = 0;
            StorageCheckDB sadb = new StorageCheckDB();
			// Count is filled with the total number of matching records, not just this page's
			// rows; it drives the page count and the range label.
			DataTable dt = sadb.SearchStorageChecks(Keyword, SearchType, CurrentPage, PageSize, ref Count).Tables[0];
            int TotalPage = GetTotalPage(Count, PageSize);
            if (dt.Rows.Count != 0)
            {
                this.lblTotalPage.Text = "<b>" + TotalPage.ToString() + "</b>页 <b>" + Count.ToString() + "</b>条纪录";
                // With PageSize 10 and Count 25, page 2 gives 20 < 25, so "11 - 20"; page 3 gives
                // 30, so the end is clamped to "21 - 25".
                string current_page = "0 - 0";
                if (dt.Rows.Count != 0)
                    if (CurrentPage * PageSize < Count) current_page = ((CurrentPage - 1) * PageSize + 1).ToString() + " - " + (CurrentPage * PageSize).ToString();
                    else current_page = ((CurrentPage - 1) * PageSize + 1).ToString() + " - " + Count;
				lblCurrentPage.Text = current_page;
                string PageSplit = "";
                // The current page is bold and not a link. From page 5 on, links cover pages
                // CurrentPage-4 to CurrentPage+5 (page 7: i from 2 to 11, pages 3 to 12); before
                // page 5, only the first ten pages are linked.
                for (int i = 0; i < TotalPage; i++)
                    if (i + 1 == CurrentPage) PageSplit += "<b>" + (i + 1).ToString() + "</b>  ";
                    else
                        if (CurrentPage >= 5)
                        {
                            if (i > CurrentPage - 6 && i < CurrentPage + 5)
                                PageSplit = PageSplit + "<a href='StorageCheck.aspx?SearchType=" + EncodeQueryValue(Request.QueryString["SearchType"]) + "&Keyword=" + EncodeQueryValue(Request.QueryString["Keyword"]) + "&Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                        }
                        else
                        {
                            if (i < 10)
                                PageSplit = PageSplit + "<a href='StorageCheck.aspx?SearchType=" + EncodeQueryValue(Request.QueryString["SearchType"]) + "&Keyword=" + EncodeQueryValue(Request.QueryString["Keyword"]) + "&Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                        }
                lbPage.Text = PageSplit;
                // Page 1 sets only next, and only if there is more than one page; a middle page
                // sets both; the last page sets only previous.
                if (CurrentPage == 1)
                {
                    // If current page is the first page, the button to the previous page is unavailable. The button to the next page is available when page count is greater than or equals to 2
                    //이게 1이면 오른쪽화살표만 보이게
                    if (CurrentPage != TotalPage)
						hplNext.NavigateUrl = "StorageCheck.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + System.Convert.ToString(CurrentPage + 1);
                }
                else
                    if (CurrentPage != 1 && CurrentPage != TotalPage)
                    {
                        //if current page is the last page, the button to the previous page is available when page count is greater than or equals to two
                        hplPrev.NavigateUrl = "StorageCheck.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + System.Convert.ToString(CurrentPage - 1);
						hplNext.NavigateUrl = "StorageCheck.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + System.Convert.ToString(CurrentPage + 1);
					}
                    else
                        hplPrev.NavigateUrl = "StorageCheck.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + System.Convert.ToString(CurrentPage - 1);
				dgStorageCheckList.DataSource = dt;
                dgStorageCheckList.DataBind();
            }
            else
            {
				// An empty result still binds the grid so old rows are cleared, and the labels
				// show zero records.
				dgStorageCheckList.DataSource = dt;
                dgStorageCheckList.DataBind();
				lblCurrentPage.Text = "0 - 0";
				lblTotalPage.Text = "0页";
				lbPage.Text = "<b>1</b> ";
            }
            for (int i = 0; i < dgStorageCheckList.Items.Count; i++)
            {
				((WebControl)dgStorageCheckList.Items[i]).Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				((WebControl)dgStorageCheckList.Items[i]).Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
            // Refills the keyword box from the query string when empty, so the search text stays
            // visible after the redirect.
            if (txtKeyword.Text.Trim() == "") txtKeyword.Text = Request.QueryString["keyword"];
        }
        /// <summary>
        /// Fills the issue list from the first column of GetIssue, used as both text and value,
        /// then closes the reader.
        /// </summary>
        private void BindIssue()
        {
            StorageCheckDB storageCheckDB = new StorageCheckDB();
            SqlDataReader Brand = storageCheckDB.GetIssue();
            while (Brand.Read())
            {
                ListItem li = new ListItem(Brand.GetString(0), Brand.GetString(0));
                ddlIssue.Items.Add(li);
            }
            Brand.Close();
        }
        public string GetProductName(string productNo)
        {
            ProductDB pdb = new ProductDB();
            return (pdb.GetProductName(productNo));
        }
        public string GetMemberName(string memberID)
        {
            MemberDB mdb = new MemberDB();
            // Throws if memberID does not parse as an int.
            return (mdb.GetMemberNameByMemberID(int.Parse(memberID)));
        }
        /// <summary>
        /// Shows only the input the new type uses and clears the keyword, so text left from type 3
        /// is not sent with another type.
        /// </summary>
        private void ddlSearchType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string SearchType = this.ddlSearchType.SelectedValue;
            switch (SearchType)
            {
                case "1"://1所有期数库存盘点
                    txtKeyword.Visible = false;
                    ddlIssue.Visible = false;
                    break;

                case "2"://2 按期搜索
                    txtKeyword.Visible = false;
                    ddlIssue.Visible = true;
                    break;

                case "3"://3 按商品编码搜索
                    txtKeyword.Visible = true;
                    ddlIssue.Visible = false;
                    break;
			}
            txtKeyword.Text = "";
        }
        /// <summary>
        /// Redirects so the search runs through BindStorageChecks on a fresh first load; an unknown
        /// type leaves s empty.
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            string SearchType = this.ddlSearchType.SelectedValue;
			string s="";
            switch (SearchType)
            {
                case "1"://1所有期数库存盘点
                   s = "StorageCheck.aspx?SearchType=" + SearchType;
                    break;

                case "2"://2 按期搜索
                    s = "StorageCheck.aspx?SearchType=" + SearchType + "&Keyword=" + ddlIssue.SelectedValue;
                    break;

                case "3"://3 按商品编码搜索
                    s = "StorageCheck.aspx?SearchType=" + SearchType + "&Keyword=" + txtKeyword.Text.Trim();
                    break;
			}
            Response.Redirect(s);
        }
        private void txtGo_Click(object sender, System.EventArgs e)
        {
            try
            {
                int PageSize = dgStorageCheckList.PageSize;
                string Keyword = Request.QueryString["keyword"];
                string SearchType = "1";
                if (Request.QueryString["SearchType"] != null && Request.QueryString["SearchType"] != "") SearchType = Request.QueryString["SearchType"].Trim();
                int Count = 0;
                StorageCheckDB sadb = new StorageCheckDB();
                // The search runs with page 1 only to learn Count, the total used to check the
                // typed page number.
                sadb.SearchStorageChecks(Keyword, SearchType, 1, PageSize, ref Count);
                // Numbers above the total, or "0", are rejected. Non-numeric input makes int.Parse
                // throw and lands in the catch. Both paths show the InputError text and return to
                // the unfiltered list.
                if (int.Parse(txtGOPage.Text.Trim()) > GetTotalPage(Count, PageSize) || txtGOPage.Text.Trim() == "0")
                {
					Response.Write(WebUtils.ShowMsg(GetResourceString("InputError")));
					Response.Write(WebUtils.Redirect("StorageCheck.aspx"));
				}
                else
					Response.Write(WebUtils.Redirect("StorageCheck.aspx?SearchType=" + SearchType + "&Keyword=" + Request.QueryString["Keyword"] + "&Page=" + txtGOPage.Text.Trim()));
			}
            catch
            {
				Response.Write(WebUtils.ShowMsg(GetResourceString("InputError")));
				Response.Write(WebUtils.Redirect("StorageCheck.aspx"));
			}
        }
        private void dgStorageCheckList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // Get the ID of the record to be deleted
			int StorageCheckID = int.Parse(dgStorageCheckList.DataKeys[e.Item.ItemIndex].ToString());
            StorageCheckDB sadb = new StorageCheckDB();
            // Execute the deletion operation and get the executon result
            sadb.DeleteStorageCheck(StorageCheckID);
            // Rebind the list
            BindStorageChecks();
        }
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            StorageCheckDB sadb = new StorageCheckDB();
            // DataKeys[i] lines up with Items[i], since both are built row by row from the same
            // binding; each ticked "chkItem" row is deleted, then one rebind follows.
            for (int i = 0; i < dgStorageCheckList.Items.Count; i++)
            {
                CheckBox c = (CheckBox)dgStorageCheckList.Items[i].FindControl("chkItem");
                if (c.Checked) sadb.DeleteStorageCheck(int.Parse(dgStorageCheckList.DataKeys[i].ToString()));
            }
            BindStorageChecks();
        }

        /// <summary>
        /// A null value becomes an empty string. Apostrophes become %27 because the link markup
        /// puts the href between single quotes.
        /// </summary>
        private static string EncodeQueryValue(string value)
        {
            if (value == null) return "";
            return HttpUtility.UrlEncode(value).Replace("'", "%27");
        }

        // Calculate the max page number
        private int GetTotalPage(int count, int page)
        {
            // Rounds count / page up: 25 records at 10 per page give 2 remainder 5, so 3 pages; 20
            // give 2; 0 give 0. page must not be zero.
            int result;
            int i = count;
            if (i % page == 0)
                result = i / page;
            else
                result = (i / page) + 1;
            return result;
        }
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		private void dgStorageCheckList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// Controls[0] is the grid's inner table, whose children are the DataGridItems; the
				// loop stops at the header. The generated script sets every row's "chkItem" to the
				// header "chkAll" state, is registered once under "checkStatus", and runs on the
				// header box's click. Any failure shows an alert and sends the browser back.
				foreach (DataGridItem i in this.dgStorageCheckList.Controls[0].Controls)
					if (i.ItemType == ListItemType.Header)
					{
						//  Get the CheckBox of the title
						CheckBox cb = (CheckBox)i.FindControl("chkAll");
						//  Register the client-side script
						StringBuilder stb = new StringBuilder("<script language='javascript'> \n");
						stb.Append("    function checkStatus() { \n");
						stb.Append("        var bAll = true; \n");
						stb.Append("        bAll = document.all('" + cb.ClientID + "').checked; \n");
						for (int j = 0; j < dgStorageCheckList.Items.Count; j++)
							stb.Append("        document.all('" + dgStorageCheckList.Items[j].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
						stb.Append("    } \n");
						stb.Append("</script> \n");
						if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
							this.Page.RegisterClientScriptBlock("checkStatus", stb.ToString());
						//  Register the event 
						cb.Attributes.Add("onclick", "checkStatus()");
						break;
					}
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit so Load and the control handlers are
        /// attached before those events fire.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.ddlSearchType.SelectedIndexChanged += new System.EventHandler(this.ddlSearchType_SelectedIndexChanged);
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.btnGo.Click += new System.EventHandler(this.txtGo_Click);
            this.dgStorageCheckList.PreRender += new System.EventHandler(this.dgStorageCheckList_PreRender);
            this.dgStorageCheckList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgStorageCheckList_DeleteCommand);
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
        }
        #endregion

    }

}
