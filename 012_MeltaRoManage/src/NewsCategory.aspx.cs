/*
 * Manages news categories on one admin page whose mode comes from the lowercased "Action" query
 * value. In "manage" mode a grid lists the categories, allowing per-row delete, bulk delete of
 * checked rows and inline saving of name, sort order and active flag. In "add" and "modify" modes
 * the grid is hidden and a form with a parent-category dropdown is shown. Deletes cascade through
 * DeleteCategory to the category's news rows and article files. Every add or modify save is
 * followed by ResetAllNewsCategories, then a redirect back to manage mode.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class NewsCategory : AdminBase
    {
        protected HtmlForm Form1;
        protected Button btnDeleteUp;
        protected Button btnModifyUp;
        protected DataGrid dgCategoryList;
        protected Button btnDeleteDn;
        protected Button btnModifyDn;
        protected TextBox txtCategoryName;
        protected TextBox txtCategoryDesc;
        protected DropDownList ddlNewsCategories;
        protected CheckBox cbxActive;
        protected Button btnSave;
        protected Button btnBack;

        /// <summary>
        /// Shared by every handler on the page; newsCategory only holds the record loaded for
        /// modify mode.
        /// </summary>
        private NewsCategoryDB ncDB=new NewsCategoryDB();
        private NewsCategoryDetails newsCategory = new NewsCategoryDetails();


        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Article);
            if (!IsPostBack)
            {
                // Binding happens only on the first request; postbacks depend on view state to
                // keep the grid and dropdown contents, and an unknown Action binds nothing.
                if (Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"].Trim().ToLower())
                    {
                        case "manage":
                            BindNewsCategoryList();
                            break;

                        case "add":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            break;

                        case "modify":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            // CategoryID must be present and numeric in modify mode, or int.Parse
                            // throws.
                            newsCategory = ncDB.GetNewsCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
                            txtCategoryName.Text = newsCategory.CategoryName;
                            txtCategoryDesc.Text = newsCategory.Readme;
                            cbxActive.Checked = newsCategory.IsActive;
                            break;


                    }
                }
            }


        }


        private void BindNewsCategoryList()
        {
            DataTable table = ncDB.GetSortCategories(true);
            // Binds through DefaultView; the hover attributes are added afterwards because the
            // rows exist only once DataBind has run.
            dgCategoryList.DataSource = table.DefaultView;
            dgCategoryList.DataBind();
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
            table.Clear();
        }
        private void BindCategoryList()
        {
            // Clearing first keeps repeated calls, such as the one after ModifyList, from
            // duplicating items.
            ddlNewsCategories.Items.Clear();


            DataTable table = ncDB.GetSortCategories(true);
            ListItem li = new ListItem("作为一级分类", "0");
            ddlNewsCategories.Items.Add(li);
            // In add mode a given CategoryID is preselected as the new category's parent; in
            // modify mode it is replaced by the category's current parent. When that parent is 0,
            // no row matches and the first item, the top-level option, stays selected.
            string CategoryId = "0";
            if (Request.QueryString["CategoryID"] != null)
            {
                CategoryId = Request.QueryString["CategoryID"];
                // Like the switch in Page_Load, any casing of "Modify" preselects the parent.
                if (Request.QueryString["Action"] != null && Request.QueryString["Action"].Trim().ToLower() == "modify")//编辑自己，不能选择自己为父栏目
                {

                    CategoryId = ncDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();


                }
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                string blank = "";
                // One full-width space per Depth level, so the dropdown shows the tree; a Depth of
                // 1 gives one space before "├".
                for (int j = 0; j < (int)table.Rows[i]["Depth"]; j++)
                    blank += "　";

                li = new ListItem(blank + "├" + table.Rows[i]["CategoryName"].ToString(), table.Rows[i]["CategoryID"].ToString());
                ddlNewsCategories.Items.Add(li);
                if (Request.QueryString["CategoryID"] != null)
                {
                    if (table.Rows[i]["CategoryID"].ToString() == CategoryId)
                    {
                        li.Selected = true;

                    }
                }

            }
            // Clearing the local table after use frees its rows; the dropdown items are already
            // built.
            table.Clear();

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
            this.dgCategoryList.DeleteCommand +=new DataGridCommandEventHandler(dgCategoryList_DeleteCommand);

        }
        protected void dgCategoryList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            // The key is read through the clicked row's ItemIndex, and the grid is rebound so the
            // deleted row disappears.
            DeleteCategory(int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString()));
            BindNewsCategoryList();
        }
        /// <summary>
        /// Deletes one category with its news items and their article files, for the row and the bulk delete.
        /// </summary>
        private void DeleteCategory(int id)
        {
            // The log entry is written first because it reads the category name, which is gone
            // once the row is deleted.
            new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName, (int)InfoCategory.NewsManage, (int)EventLogType.DelInfo, "删除新闻分类:" + ncDB.GetNewsCategoryDetails(id).CategoryName, Request.UserHostAddress, DateTime.Now);

            NewsDB n = new NewsDB();
            DataTable dt = n.GetNewsIDsByCategoryID(id);
            // Article files are removed before the news rows, since the ids come from those rows.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                Utils.DeleteFile("News_" + dt.Rows[i][0].ToString(), "articles/");
            }
            n.DeleteNewsByCategoryID(id);
            ncDB.DeleteNewsCategory(id);
        }
        protected void btnDeleteUp_Click(object sender, EventArgs e)
        {
            DeleteList();
        }

        protected void btnDeleteDn_Click(object sender, EventArgs e)
        {
            DeleteList();

        }
        /// <summary>
        /// Bulk delete removes the category rows and writes a log entry per row. Like the
        /// single-row delete, it also deletes news items and removes their article files.
        /// </summary>
        private void DeleteList()
        {
            // DataKeys[i] lines up with Items[i]; the grid is rebound only after the loop so the
            // indexes stay valid while rows are deleted.
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                CheckBox cbxItem = (CheckBox)dgCategoryList.Items[i].FindControl("chkItem");
                if (cbxItem.Checked)
                {
                    DeleteCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()));
                }
            }
            BindNewsCategoryList();
        }

        protected void btnModifyUp_Click(object sender, EventArgs e)
        {
            ModifyList();
        }

        protected void btnModifyDn_Click(object sender, EventArgs e)
        {
            ModifyList();

        }
        private void ModifyList()
        {
            // Every row is saved and logged, changed or not. A non-numeric sort box makes
            // int.Parse throw partway through, leaving the earlier rows already updated.
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
                TextBox customName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
                CheckBox cbxIsActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");

                ncDB.UpdateNewsCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()), customName.Text , int.Parse(txtSort.Text.Trim()), cbxIsActive.Checked);
                new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName, (int)InfoCategory.NewsManage, (int)EventLogType.UpdateInfo, "修改新闻分类:" + customName.Text, Request.UserHostAddress, DateTime.Now);

            }
            // Refreshes the parent-category dropdown after the updates.
            BindCategoryList();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (Request.QueryString["Action"] != null)
            {
                int rootCategoryId = 0;
               


                switch (Request.QueryString["Action"].Trim().ToLower())
                {
                    case "add":
                        // AddNewsCategory returns the new id, which becomes the root passed to
                        // ResetAllNewsCategories below.
                        rootCategoryId = ncDB.AddNewsCategory(txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue.Trim()), cbxActive.Checked, txtCategoryDesc.Text);
                        new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName, (int)InfoCategory.NewsManage, (int)EventLogType.AddInfo, "添加新闻分类:" + txtCategoryName.Text, Request.UserHostAddress, DateTime.Now);
                        Response.Write(Utils.ShowMsg("操作已成功"));
                        break;

                    case "modify":
                        // Without CategoryID the modify case writes a retry message and
                        // rootCategoryId stays 0.
                        if (Request.QueryString["CategoryID"] != null)
                        {
                            rootCategoryId = int.Parse(Request.QueryString["CategoryID"]);
                            int id = int.Parse(Request.QueryString["CategoryID"]);
                            ncDB.UpdateNewsCategoryInfo(id, txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue), cbxActive.Checked, txtCategoryDesc.Text);


                            new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName, (int)InfoCategory.NewsManage, (int)EventLogType.UpdateInfo, "修改新闻分类:" + txtCategoryName.Text, Request.UserHostAddress, DateTime.Now);
                            Response.Write(Utils.ShowMsg("操作已成功"));

                            break;

                        }

                        Response.Write(Utils.ShowMsg("请重新操作"));
                        break;


                }
                // Runs after every add or modify path, including the failed one with root 0,
                // before the redirect script back to manage mode.
                ncDB.ResetAllNewsCategories(rootCategoryId);
                Response.Write(Utils.Redirect("NewsCategory.aspx?Action=Manage"));

            }

        }
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect("NewsCategory.aspx?Action=Manage");
        }

        protected void dgCategoryList_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Controls[0] is the grid's inner table; only the header row is needed, so the
                // loop stops there.
                foreach (DataGridItem e1 in dgCategoryList.Controls[0].Controls)
                {
                    if (e1.ItemType == ListItemType.Header)
                    {
                        System.Web.UI.WebControls.CheckBox cb = (System.Web.UI.WebControls.CheckBox)e1.FindControl("chkAll");
                        System.Text.StringBuilder sb = new System.Text.StringBuilder("<script language='javascript'> \n");
                        sb.Append("    function checkStatus() { \n");
                        sb.Append("        var bAll = true; \n");
                        // The generated checkStatus script copies the header checkbox state to
                        // each row's chkItem. The script lists client ids for the rows present at
                        // render time.
                        sb.Append("        bAll = document.all('" + cb.ClientID + "').checked; \n");
                        for (int i = 0; i < dgCategoryList.Items.Count; i++)
                        {
                            sb.Append("        document.all('" + dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        sb.Append("    } \n");
                        sb.Append("</script> \n");
                        // Registered under the "checkStatus" key at most once per page, so later
                        // calls do not add a second copy.
                        if (!this.Page.IsClientScriptBlockRegistered("checkStatus")) this.Page.RegisterClientScriptBlock("checkStatus", sb.ToString());
                        cb.Attributes.Add("onclick", "checkStatus()");
                        break;
                    }
                }
            }
            catch
            {
                // Any failure while building the script shows an alert and sends the browser back
                // one page.
                Response.Write(Utils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

    }
}
