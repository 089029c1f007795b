/*
 * Manages software categories on one page whose mode comes from the Action query value. In manage
 * mode it shows the category grid with batch editing; add and modify hide the grid and show a form
 * whose parent drop-down lists the category tree. btnSave_Click writes the add or update and then
 * a redirect back to manage mode. The grid's PreRender builds the select-all script, and each
 * up/down button pair runs the same batch update or delete method. Action is trimmed and
 * lower-cased everywhere, so "Manage" and "manage" match.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// SoftwareCategory 软件类别添加、修改、管理的操作类
	/// </summary>
	public class SoftwareCategory : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnDeleteUp;
        protected System.Web.UI.WebControls.Button btnModifyUp;
        protected System.Web.UI.WebControls.DataGrid dgCategoryList;
        protected System.Web.UI.WebControls.Button btnDeleteDn;
        protected System.Web.UI.WebControls.Button btnModifyDn;
        protected System.Web.UI.WebControls.TextBox txtCategoryName;
        protected System.Web.UI.WebControls.TextBox txtCategoryDesc;
        protected System.Web.UI.WebControls.DropDownList ddlSoftCategories;
        protected System.Web.UI.WebControls.CheckBox cbxActive;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnBack;

        SoftCategoryDB scDB = new SoftCategoryDB();
        /// <summary>
        /// Holds the record loaded in modify mode; it is replaced by the one GetSoftCategoryDetails
        /// returns.
        /// </summary>
        SoftCategoryDetails softCategory=new SoftCategoryDetails();
		
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // Without an Action nothing is bound, so both the grid and the drop-down stay
                // empty.
                if(Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"].Trim().ToLower())
                    {
                        case "manage":
                            BindSoftCategoryList();
                            break;

                        case "add":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            break;

                        // The form is filled only on the first load; on postback the posted text
                        // is kept and is what btnSave_Click saves.
                        case "modify":
                            dgCategoryList.Visible = false;
                            BindCategoryList();
                            //--------读取源数据---------

                            softCategory = scDB.GetSoftCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
                            txtCategoryName.Text = softCategory.CategoryName;
                            txtCategoryDesc.Text = softCategory.Readme;
                            cbxActive.Checked = softCategory.IsActive;
                            break;

                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Fills the parent drop-down with a top-level item of value 0, then every category in the
        /// order GetSortCategories returns, indented by Depth. In modify mode the current
        /// category's parent is preselected, so an unchanged save keeps the same parent. Any other
        /// CategoryID preselects that category itself. With no CategoryID nothing is marked, and
        /// the top-level item shows first.
        /// </summary>
        private void BindCategoryList()
        {
            ddlSoftCategories.Items.Clear();
            DataTable data = scDB.GetSortCategories(true);
            ListItem li = new ListItem("作为一级分类", "0");
            ddlSoftCategories.Items.Add(li);

            //判断是否是修改类别
            string CategoryID = "0";
            if (Request.QueryString["CategoryID"] != null)
            {
                CategoryID = Request.QueryString["CategoryID"];
                if (Request.QueryString["Action"] != null && Request.QueryString["Action"].Trim().ToLower() == "modify")
                {
                    CategoryID = scDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
                }
            }
            for (int i = 0; i < data.Rows.Count; i++)
            {
                //--------在类别名称前显示出类的深度-------
                string renamestr = "";
                // One full-width space per depth level, e.g. Depth 2 gives two spaces, then "├"
                // and the name.
                for (int j = 0; j < (int)data.Rows[i]["Depth"]; j++)
                {
                    renamestr += "　";
                }
                li = new ListItem(renamestr + "├" + data.Rows[i]["CategoryName"].ToString(), data.Rows[i]["CategoryID"].ToString());
                //--------将数据添加进下拉框-------
                ddlSoftCategories.Items.Add(li);
                if (Request.QueryString["CategoryID"] != null)
                {
                    // Compared as text, so CategoryID must equal the row's ID string exactly; for
                    // example, "05" selects nothing.
                    if (data.Rows[i]["CategoryID"].ToString() == CategoryID)
                        li.Selected = true;
                }
            }
            data.Clear();
        }

		/// <summary>
		/// Binds the grid to the same sorted category list, then gives each data row a light-blue
		/// hover colour that returns to white on mouse-out.
		/// </summary>
		private void BindSoftCategoryList()
        {
            DataTable ds = scDB.GetSortCategories(true);
            dgCategoryList.DataSource = ds.DefaultView;
            dgCategoryList.DataBind();

            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }

            ds.Clear();
        }

        /// <summary>
        /// Ignores its arguments and always returns "true".
        /// </summary>
        public string GetVisibility(string sort, string parentID, string type)
        {
            return "true";
        }
		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {    
		}
		#endregion

        protected void btnBack_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("SoftwareCategory.aspx?Action=Manage");
        }

        /// <summary>
        /// Only add and modify write data, but every Action, known or not, ends with a redirect
        /// script to manage mode, written after any message. Without an Action nothing is written.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {

            if (Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"].Trim().ToLower())
                {
                    case "add":
                        // The selected drop-down value becomes the parent ID, with 0 meaning top
                        // level.
                        scDB.AddSoftCategory(txtCategoryName.Text, int.Parse(ddlSoftCategories.SelectedValue.Trim()),cbxActive.Checked,txtCategoryDesc.Text);
                        Response.Write(Utils.ShowMsg("操作已成功"));
                        break;

                    case "modify":
                        // A modify post without CategoryID saves nothing and asks the admin to
                        // retry.
                        if (Request.QueryString["CategoryID"] != null)
                        {
                            int categoryID = int.Parse(Request.QueryString["CategoryID"]);
                            scDB.UpdateSoftCategory(categoryID, txtCategoryName.Text, int.Parse(ddlSoftCategories.SelectedValue),cbxActive.Checked,txtCategoryDesc.Text);
                            Response.Write(Utils.ShowMsg("操作已成功"));
                            break;
                        }
                        else
                        {
                            Response.Write(Utils.ShowMsg("请重新操作"));
                            break;
                        }
                    default:
                        break;
                }
                Response.Write(Utils.Redirect("SoftwareCategory.aspx?Action=Manage"));
            }
        }

        #region 添加多选操作相关代码

        /// <summary>
        /// Runs after data binding, when every row exists, so the script can name each row's
        /// chkItem by its client ID. It finds the header among the grid table's rows and builds a
        /// function that copies chkAll's state to every chkItem. The script is registered once
        /// under the key checkStatus and hooked to chkAll's click. Any exception writes a message
        /// and a history.back script.
        /// </summary>
        protected void dgCategoryList_PreRender(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridItem dgItem in dgCategoryList.Controls[0].Controls)
                {
                    if (dgItem.ItemType == ListItemType.Header)
                    {
                        CheckBox chkAll = (CheckBox)dgItem.FindControl("chkAll");
                        StringBuilder sbClientScript = new StringBuilder("<script language='javascript'> \n");
                        sbClientScript.Append("    function checkStatus() { \n");
                        sbClientScript.Append("        var bAll = true; \n");
                        sbClientScript.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n");
                        // One assignment per data row, e.g. three rows give three lines that each
                        // set a chkItem to bAll.
                        for (int i = 0; i < dgCategoryList.Items.Count; i++)
                        {
                            sbClientScript.Append("        document.all('" + dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        sbClientScript.Append("    } \n");
                        sbClientScript.Append("</script> \n");
                        if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
                            this.Page.RegisterClientScriptBlock("checkStatus", sbClientScript.ToString());
                        chkAll.Attributes.Add("onclick", "checkStatus()");
                        // Only the first header row found is handled.
                        break;
                    }
                }
            }
            catch
            {
                Response.Write(Utils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
            }
        }

        protected void btnModifyUp_Click(object sender, System.EventArgs e)
        {
            ModifyList();
        }

        protected void btnModifyDn_Click(object sender, System.EventArgs e)
        {
            ModifyList();
        }

        /// <summary>
        /// Saves every grid row, not just checked ones. The row's data key is the category ID, and
        /// its name, sort text and active box go to the four-argument UpdateSoftCategory. A
        /// non-numeric sort value makes int.Parse throw at that row, leaving earlier rows saved.
        /// Afterwards the parent drop-down is rebound.
        /// </summary>
        private void ModifyList()
        {
            for (int i = 0; i < dgCategoryList.Items.Count; i++)
            {
                TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
                TextBox categoryName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
                CheckBox isActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");
                scDB.UpdateSoftCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()),categoryName.Text,int.Parse(txtSort.Text.Trim()),isActive.Checked);
            }
            BindCategoryList();
        }

        protected void btnDeleteUp_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }

        protected void btnDeleteDn_Click(object sender, System.EventArgs e)
        {
            DeleteList();
        }

        /// <summary>
        /// Only writes a notice; no category is removed.
        /// </summary>
        private void DeleteList()
        {
            Response.Write(Utils.ShowMsg("暂不提供删除类别功能"));
        }
        #endregion


    }
}
