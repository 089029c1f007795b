/*
 * Manages the news category tree in three modes chosen by the Action query string. Manage shows
 * every category in an editable grid with bulk delete and bulk update; add and modify show a form
 * whose dropdown picks the parent. Page_Load sets up the mode only on the first request, and the
 * handlers then work from the grid's DataKeys or the form fields. Saving calls
 * ResetAllNewsCategories and sends the browser back to manage mode. Deleting a single row also
 * removes the category's articles and their static News_{id} pages in articles/. A header checkbox
 * gets client script in PreRender that checks or clears every row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Text;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class NewsCategory : AdminBase
	{

		protected System.Web.UI.WebControls.Button btnDeleteUp;
		protected System.Web.UI.WebControls.Button btnModifyUp;
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		protected System.Web.UI.WebControls.Button btnDeleteDn;
		protected System.Web.UI.WebControls.Button btnModifyDn;
		protected System.Web.UI.WebControls.TextBox txtCategoryName;
		protected System.Web.UI.WebControls.TextBox txtCategoryDesc;
		protected System.Web.UI.WebControls.CheckBox cbxActive;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlNewsCategories;
		protected System.Web.UI.WebControls.Button btnBack;

		NewsCategoryDB ncDB = new NewsCategoryDB();
    NewsCategoryDetails newsCategory = new NewsCategoryDetails();
		
		private void Page_Load(object sender, System.EventArgs e)
		{
      
			// Action is trimmed and lowercased, so any casing works; a missing or unknown Action
			// binds nothing.
			if (!IsPostBack&&Request.QueryString["Action"]!=null)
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
						// Modify needs a CategoryID: int.Parse throws ArgumentNullException when
						// it is missing and FormatException when it is not numeric.
						newsCategory = ncDB.GetNewsCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
						txtCategoryName.Text = newsCategory.CategoryName;
						txtCategoryDesc.Text = newsCategory.Readme;
						cbxActive.Checked = newsCategory.IsActive;
            break;
        }
      }
		}

		private void BindNewsCategoryList()
		{
			DataTable dt= ncDB.GetSortCategories(true);
			dgCategoryList.DataSource = dt.DefaultView;
			dgCategoryList.DataBind();

      // Adds a hover highlight to each data row.
      for (int i = 0; i < dgCategoryList.Items.Count; i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			dt.Clear();
		}

		private void BindCategoryList()
		{
			ddlNewsCategories.Items.Clear();
      DataTable dt= ncDB.GetSortCategories(true);
					
      // Value "0" at the top means no parent, and AddNewsCategory receives it as the parent ID.
      ListItem liCate = new ListItem("作为一级分类","0");
      ddlNewsCategories.Items.Add(liCate);

      string selectedCateID="0";
			if(Request.QueryString["CategoryID"]!=null) 
      {
        selectedCateID=Request.QueryString["CategoryID"];
        // Any casing of "Modify" preselects the category's parent. Otherwise CategoryID itself
        // is preselected, which in Add mode makes it the new parent.
        if (Request.QueryString["Action"] != null && Request.QueryString["Action"].Trim().ToLower() == "modify")
          selectedCateID = ncDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
      }
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string strPrefix = "";
				// Indents by depth with full-width spaces, as NewsAdd does, so the list reads as a
				// tree.
				for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
					strPrefix += "　";
				ListItem li = new ListItem(strPrefix+"├"+dt.Rows[i]["CategoryName"].ToString(), dt.Rows[i]["CategoryID"].ToString());
				ddlNewsCategories.Items.Add(li);
				if(Request.QueryString["CategoryID"]!=null)
					if (dt.Rows[i]["CategoryID"].ToString() == selectedCateID)
						li.Selected = true;
			}
			dt.Clear();
		}

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
			
		private void InitializeComponent()
		{    
			this.btnDeleteUp.Click += new System.EventHandler(this.btnDeleteUp_Click);
			this.btnModifyUp.Click += new System.EventHandler(this.btnModifyUp_Click);
			this.dgCategoryList.PreRender +=new EventHandler(dgCategoryList_PreRender);
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.btnDeleteDn.Click += new System.EventHandler(this.btnDeleteDn_Click);
			this.btnModifyDn.Click += new System.EventHandler(this.btnModifyDn_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
      this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
      this.Load += new System.EventHandler(this.Page_Load);
    }

		private void dgCategoryList_DeleteCommand(object source,System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
      
			int newsCategoryID = int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
			      
      #region --- 删除该分类下的文章和静态页面 --------------------

      NewsDB newsDB = new NewsDB();
			// The article IDs must be read before DeleteNewsByCategoryID removes them, since each
			// static file name News_{id} is built from them.
			DataTable dt = newsDB.GetNewsIDsByCategoryID(newsCategoryID);
			for (int i=0; i<dt.Rows.Count; i++)
			{
        string html="News_"+dt.Rows[i][0].ToString();
        WebUtils.DeleteFile(html,"articles/");
			}
			newsDB.DeleteNewsByCategoryID(newsCategoryID);

      #endregion
   			
			// The category is removed after its articles, and the grid is then bound again.
			ncDB.DeleteNewsCategory(newsCategoryID);
			BindNewsCategoryList();
		}

		private void btnDeleteUp_Click(object sender, System.EventArgs e)
		{
			DeleteList();
		}

		private void btnDeleteDn_Click(object sender, System.EventArgs e)
		{
			DeleteList();
		}

		private void DeleteList()
		{
			// Bulk delete passes each ticked row's ID to DeleteNewsCategory only; unlike the row
			// delete command, it removes no articles or static pages itself.
			for (int i = 0; i < dgCategoryList.Items.Count; i++)
			{
        CheckBox chkItem = (CheckBox)dgCategoryList.Items[i].FindControl("chkItem");
				if (chkItem.Checked)
				{
					// DataKeys is indexed by row position, in the same order as Items.
					int newsCategoryID = int.Parse(dgCategoryList.DataKeys[i].ToString());
			
					ncDB.DeleteNewsCategory(newsCategoryID);
				}
			}
			BindNewsCategoryList();
		}

		private void btnModifyUp_Click(object sender, System.EventArgs e)
		{
			ModifyList();
		}

		private void btnModifyDn_Click(object sender, System.EventArgs e)
		{
			ModifyList();
		}

    private void ModifyList()
    {
      for (int i = 0; i < dgCategoryList.Items.Count; i++)
      {
        TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
        TextBox txtCategoryName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
        CheckBox cbxIsActive = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");

				// Every row is saved, ticked or not; the sort text must parse as an integer once
				// trimmed, or FormatException stops the loop with the earlier rows already
				// updated.
				ncDB.UpdateNewsCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()), txtCategoryName.Text, int.Parse((txtSort.Text).Trim()), cbxIsActive.Checked);
			}

			BindCategoryList();
		}

    private void btnSave_Click(object sender, System.EventArgs e)
    {
      if(Request.QueryString["Action"] != null)
      {

        int categoryID =0;
        switch(Request.QueryString["Action"].Trim().ToLower()){
          case "add":
            // AddNewsCategory returns the new ID, and the parent comes from the dropdown, where
            // "0" means top level.
            categoryID= ncDB.AddNewsCategory(txtCategoryName.Text,int.Parse(ddlNewsCategories.SelectedValue.Trim()),cbxActive.Checked,txtCategoryDesc.Text);
            WebUtils.ShowMsg2( this,"操作已成功");
            break;
          case "modify":
            if(Request.QueryString["CategoryID"] != null)
            {
              categoryID = int.Parse(Request.QueryString["CategoryID"]);
              int categoryID_ = int.Parse(Request.QueryString["CategoryID"]);
              ncDB.UpdateNewsCategoryInfo(categoryID_, txtCategoryName.Text,int.Parse(ddlNewsCategories.SelectedValue), cbxActive.Checked, txtCategoryDesc.Text);
              WebUtils.ShowMsg2( this,"操作已成功");
				}
            else
              WebUtils.ShowMsg2(this,"请重新操作");
            break;

        }

        // This runs after either branch with the new ID, the edited ID, or 0 when modify came
        // without a CategoryID.
        ncDB.ResetAllNewsCategories(categoryID);
        // The redirect is written as script so the message shown above still appears first.
        Response.Write( WebUtils.Redirect("NewsCategory.aspx?Action=Manage"));
      }   
    }

    private void btnBack_Click(object sender, System.EventArgs e)
    {
      Response.Redirect("NewsCategory.aspx?Action=Manage");
    }

    private void dgCategoryList_PreRender(object sender,EventArgs e)
		{
			try
			{
        // Controls[0] is the grid's rendered table, and its children are the grid items; the loop
        // stops at the header item.
        foreach (DataGridItem dgItem in dgCategoryList.Controls[0].Controls)
          if (dgItem.ItemType == ListItemType.Header)
          {
            CheckBox chkAll = (CheckBox) dgItem.FindControl("chkAll");
            StringBuilder sb=new StringBuilder("<script language='javascript'> \n");
            sb.Append("    function checkStatus() { \n");
            sb.Append("        var bAll = true; \n");
            sb.Append("        bAll = document.all('"+chkAll.ClientID+"').checked; \n");
            // One assignment per data row, using ClientID so the script names the ids the
            // checkboxes actually render with.
            for(int i=0;i<dgCategoryList.Items.Count;i++)
                sb.Append("        document.all('"+((TableRow) dgCategoryList.Items[i]).Cells[0].FindControl("chkItem").ClientID+"').checked = bAll; \n");
            sb.Append("    } \n");
            sb.Append("</script> \n");
            // The key makes the block register only once per page.
            if(!this.Page.IsClientScriptBlockRegistered("checkStatus"))
               this.Page.RegisterClientScriptBlock("checkStatus",sb.ToString());

            chkAll.Attributes.Add("onclick","checkStatus()");
            break;
          }
      }
      catch
			{
				// If anything fails while building the script, a message and a history.back script
				// are written instead.
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
                Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}

	}
}
