/*
 * Admin list page for software entries, filtered by keyword, category and page size taken from the
 * query string. The search button only redirects with those values, and every rebind goes back
 * through SearchSoftware, which rereads the query string, queries SoftInfoDB and binds the
 * DataGrid. Paging, jumping to a page and single or checked-row deletes change the grid's page
 * index and then rebind. At render time a script is emitted so the header checkbox can tick or
 * clear every row checkbox.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Text;

namespace MeltaRo.WebUI.Admin
{
    public class Software : AdminBase
    {
        protected Button btnDelete;
        protected TextBox txtKeyword;
        protected DropDownList ddlCategory;
        protected Button btnSearch;
        protected DataGrid dgSoftwareList;
        protected Label lblPager;
        protected TextBox txtPage;
        protected Button btnJump;
        protected TextBox txtPageSize;
        /// <summary>
        /// Receives the grid's ID from SetPagerInfo so client script can tell which grid the pager
        /// refers to.
        /// </summary>
        protected HtmlInputHidden controlID;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Only the first request binds here; postbacks rebind in their own handlers after
            // changing the page index or deleting rows.
            if (!IsPostBack)
            {
                BindCategories();
                SearchSoftware();
            }
        }
        //绑定分类
        private void BindCategories()
        {
            MeltaRo.Utility.SoftCategoryDB myCat = new MeltaRo.Utility.SoftCategoryDB();

            // The list is rebuilt from scratch with value "0" first, which SearchSoftware also
            // uses for no category filter.
            ddlCategory.Items.Clear();
            ListItem liDefault = new ListItem("所有类别", "0");
            ddlCategory.Items.Add(liDefault);
            DataTable catIDs = myCat.GetSortCategories(true);
            for (int i = 0; i < catIDs.Rows.Count; i++)
            {
                string namePrex = "";
                // Each Depth level adds one full-width space before the tree marker, e.g. Depth 2
                // shows two spaces then ├ and the name.
                for (int j = 0; j < (int)catIDs.Rows[i]["Depth"]; j++) namePrex += "　";
                ListItem li = new ListItem(namePrex + "├" + catIDs.Rows[i]["CategoryName"].ToString(),
                                catIDs.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(li);
                // Reselects the category named in CatID so the dropdown matches the current filter
                // after a redirect.
                if (Request.QueryString["CatID"] != null && catIDs.Rows[i]["CategoryID"].ToString() == Request.QueryString["CatID"]) li.Selected = true;
            }
            catIDs.Clear();
        }

        //搜索软件
        private void SearchSoftware()
        {
            string keyword = Request.QueryString["keyword"];
            int catID = 0;
            // CatID must be numeric when present; int.Parse throws otherwise.
            if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null) catID = int.Parse(Request.QueryString["CatID"].Trim());

            MeltaRo.Utility.SoftInfoDB myProduct = new MeltaRo.Utility.SoftInfoDB();
            DataTable dt = myProduct.SearchSoftwares(keyword, catID, 0, "Order By IsCommend DESC,SoftID DESC").Tables[0];

            if (Request.QueryString["PageSize"] != null)
            {
                try
                {
                    // A non-numeric PageSize falls back to 20, but the text box still shows the
                    // raw query value.
                    dgSoftwareList.PageSize = int.Parse(Request.QueryString["PageSize"]);
                }
                catch
                {
                    dgSoftwareList.PageSize = 20;
                }
                txtPageSize.Text = Request.QueryString["PageSize"];
            }

            dgSoftwareList.DataSource = dt;
            dgSoftwareList.DataBind();
            //设置页码信息
            SetPagerInfo("dgSoftwareList", dt.Rows.Count, dgSoftwareList.CurrentPageIndex + 1, dgSoftwareList.PageSize);

            for (int i = 0; i < dgSoftwareList.Items.Count; i++)
            {
                dgSoftwareList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgSoftwareList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");

            }

            // The keyword box is filled from the query string only when empty, so typed text
            // survives a postback rebind.
            if (this.txtKeyword.Text.Trim() == "") this.txtKeyword.Text = Request.QueryString["keyword"];
        }

        //设置页码信息
        private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
        {
            this.controlID.Value = controlID;
            // Page count is rounded up, e.g. 45 rows at 20 per page gives 2 full pages plus 1 = 3.
            int pageSum = total / pagesize;
            if ((total % pagesize) != 0) pageSum++;
            lblPager.Text = "软件总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pageSum + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            this.dgSoftwareList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgSoftwareList_PageIndexChanged);
            this.dgSoftwareList.PreRender += new System.EventHandler(this.dgSoftwareList_PreRender);
            this.dgSoftwareList.DeleteCommand += new DataGridCommandEventHandler(this.dgSoftwareList_DeleteCommand);
            this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
        //全选
        private void dgSoftwareList_PreRender(object sender, System.EventArgs e)
        {
            try
            {
                // 输出一段脚本，以实现功能：全选
                foreach (DataGridItem i in dgSoftwareList.Controls[0].Controls)
                {
                    // Only the header row holds chkAll; after handling it the loop breaks.
                    if (i.ItemType != ListItemType.Header) continue;
                    CheckBox cball = (CheckBox)i.FindControl("chkAll");
                    StringBuilder sb = new StringBuilder("<script language='javascript'> \n");
                    sb.Append("    function checkStatus() { \n");
                    sb.Append("        var bAll = true; \n");
                    sb.Append("        bAll = document.all('" + cball.ClientID + "').checked; \n");
                    for (int j = 0; j < dgSoftwareList.Items.Count; j++)
                    {
                        // One assignment per row currently bound, so the script covers only
                        // checkboxes on the visible page.
                        sb.Append("        document.all('" + dgSoftwareList.Items[j].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                    }
                    sb.Append("    } \n");
                    sb.Append("</script> \n");
                    //向客户端输出脚本
                    if (!this.Page.IsClientScriptBlockRegistered("checkStatus")) this.Page.RegisterClientScriptBlock("checkStatus", sb.ToString());
                    cball.Attributes.Add("onclick", "checkStatus()");
                    break;
                }
            }
            catch
            {
                Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }
        //分页
        private void dgSoftwareList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            dgSoftwareList.CurrentPageIndex = e.NewPageIndex;
            SearchSoftware();
        }
        //搜索
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Software.aspx?keyword=" + Server.UrlEncode(txtKeyword.Text.Trim()) + "&CatID=" + ddlCategory.SelectedValue + "&PageSize=" + Server.UrlEncode(txtPageSize.Text));
        }
        //删除
        private void dgSoftwareList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            int productID = int.Parse(dgSoftwareList.DataKeys[e.Item.ItemIndex].ToString());
            MeltaRo.Utility.SoftInfoDB myProduct = new MeltaRo.Utility.SoftInfoDB();
            myProduct.DeleteSoftInfo(productID);
            // Deleting the only row on a page after the first steps back one page so the rebind
            // does not land on a page that no longer has rows.
            if (dgSoftwareList.Items.Count == 1 && dgSoftwareList.CurrentPageIndex > 0) dgSoftwareList.CurrentPageIndex--;
            SearchSoftware();
        }
        //多条删除
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.SoftInfoDB myProduct = new MeltaRo.Utility.SoftInfoDB();
            int deleted = 0;
            for (int i = 0; i < dgSoftwareList.Items.Count; i++)
            {
                CheckBox cb = (CheckBox)dgSoftwareList.Items[i].FindControl("chkItem");
                if (cb.Checked)
                {
                    myProduct.DeleteSoftInfo(int.Parse(dgSoftwareList.DataKeys[i].ToString()));
                    deleted++;
                }
            }
            // Same step-back rule when every row on a later page was checked and deleted.
            if (deleted > 0 && deleted == dgSoftwareList.Items.Count && dgSoftwareList.CurrentPageIndex > 0) dgSoftwareList.CurrentPageIndex--;
            SearchSoftware();
        }

        //跳转到指定页
        private void btnJump_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The box takes a one-based page number; a non-numeric value or a failure inside
                // SearchSoftware lands in the catch and shows a message.
                dgSoftwareList.CurrentPageIndex = int.Parse(txtPage.Text) - 1;
                SearchSoftware();
            }
            catch
            {
                Response.Write(WebUtils.ShowMsg("请输入正确数值"));
            }
        }
    }
}
