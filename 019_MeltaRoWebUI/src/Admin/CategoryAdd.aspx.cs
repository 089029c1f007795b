/*
 * Creates or edits a product category for admins with the "ProductCategory" permission, switching
 * to edit mode when a CategoryID query-string value is present. Page_Load loads the site config on
 * every request. On the first request it fills the form from the stored category or from config
 * defaults, and only then binds the parent lists and field checkboxes, since both read the loaded
 * category. btnSave_Click joins the checked fields into a pipe-separated string and, in edit mode,
 * checks the chosen parent. It then writes through CategoryDB, calls ResetAllCategory and clears
 * the application cache using the key filter CacheViewer uses.
 */
using System;
using System.Data;
using System.Collections;
using MeltaRo.Utility;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CategoryAdd 的摘要说明。
	/// </summary>
	public class CategoryAdd : System.Web.UI.Page
	{
		  /// <summary>
		  /// Reloaded in every Page_Load; on an add it supplies the default logo, head ad and page
		  /// size.
		  /// </summary>
		  public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Starts empty and is replaced only in edit mode; BindParentCategory reads its ParentID to
        /// preselect the current parent.
        /// </summary>
        private CategoryDetails category = new CategoryDetails();
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtImgMouseout;
		protected System.Web.UI.WebControls.TextBox txtImgMouseover;
		protected System.Web.UI.WebControls.DropDownList ynInBar;
		protected System.Web.UI.WebControls.DropDownList ynInNav;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbLogo;
		protected FreeTextBoxControls.FreeTextBox ftbTopAD;
		protected System.Web.UI.WebControls.TextBox txtProductPageSize;
		protected System.Web.UI.WebControls.DropDownList ddlCategories;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.CheckBoxList cblProductFields;
		protected System.Web.UI.WebControls.Label lblAction;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB aBoss = new AdminDB();
			if (aBoss.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			ftbAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			ftbLogo.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbLogo.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			ftbTopAD.ToolbarLayout = "FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbTopAD.ImageGalleryPath = ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			ConfigDB cDB = new ConfigDB();
			config = cDB.GetSystemConfig();
			if (!IsPostBack)
			{
				if (Request.QueryString["CategoryID"] != null)
				{
					lblAction.Text = "修改";
					CategoryDB pDB = new CategoryDB();
					category=pDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
					txtName.Text=category.Name;
					txtProductPageSize.Text = category.ProductPageSize.ToString();
					// A stored true selects the first item and false the second; on save, each
					// flag is taken as SelectedValue being "1".
					ynInBar.SelectedIndex = category.InBar?0:1;
					ynInNav.SelectedIndex = category.InNav?0:1;
					ftbLogo.Text = category.Logo;
					ftbAD.Text = category.ProductAd;
					ftbTopAD.Text = category.HeadAd;
				}
				else
				{
					// A new category starts with the second InBar item and the first InNav item
					// selected.
					ynInBar.SelectedIndex = 1;
					ynInNav.SelectedIndex = 0;
					ftbLogo.Text = config.SiteLogo;
					ftbTopAD.Text = config.DefaultHeadAD;
					txtProductPageSize.Text = config.ProductPageSize.ToString();
				}
				BindParentCategory();
				BindProductFields();
			}
		}

		private void BindProductFields()
		{
			ProductFieldDB pfDB = new ProductFieldDB();
			System.Data.SqlClient.SqlDataReader dr = pfDB.GetProductFields();
			cblProductFields.DataSource = dr;
			cblProductFields.DataTextField = "FieldName";
			cblProductFields.DataValueField = "ProductFieldID";
			cblProductFields.DataBind();
			dr.Close();
			if (Request.QueryString["CategoryID"]!=null)
			{
				SelectProductFields(int.Parse(Request.QueryString["CategoryID"]));
			}
		}
		/// <summary>
		/// Unchecks every field, then for a nonzero catID checks each item whose value appears in
		/// that category's CustomField; for example, "3|7" checks values 3 and 7. A catID of 0
		/// leaves everything unchecked, and that is what the "-无-" entry of ddlCategories passes.
		/// </summary>
		private void SelectProductFields(int catID)
		{
			foreach (ListItem item in cblProductFields.Items)
			{
				item.Selected = false;
			}
			if (catID != 0)
			{
				CategoryDB cDB = new CategoryDB();
				string fID = cDB.GetCategoryDetails(catID).CustomField;
				string[] FID= fID.Split(new char[]{'|'});
				foreach (string id in FID)
				{
					foreach (ListItem item in cblProductFields.Items)
					{
						if (item.Value==id)
						{
							item.Selected = true;
						}
					}
				}
			}
		}

		private void BindParentCategory()
		{
			ddlCategory.Items.Clear();	
			CategoryDB cDB=new CategoryDB();
			System.Data.DataTable dt=cDB.GetSortCategories(true, false, false,false);	//获取一般和不是系统用的分类

			ListItem li = new ListItem("作为一级分类", "0");
			ddlCategory.Items.Add(li);

			// This entry has value 0, so choosing it clears all field checks through
			// SelectProductFields.
			ListItem lli = new ListItem("-无-", "0");
			ddlCategories.Items.Add(lli);

			for(int i=0;i<dt.Rows.Count;i++)
			{
				string prepend = "";
				// Each Depth level adds one full-width space, so a row at Depth 2 shows as two
				// spaces followed by "├" and its name.
				for(int j=0;j<int.Parse(dt.Rows[i]["Depth"].ToString());j++)
				{
					prepend = prepend + "　";
				}
				li = new ListItem(prepend+"├"+dt.Rows[i]["Name"], dt.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(li);
				// The same ListItem object goes into both lists, so setting Selected below marks
				// the parent in both.
				ddlCategories.Items.Add(li);

				// Only in edit mode is the row matching the loaded category's ParentID
				// preselected; otherwise the first entry stays selected.
				if (Request.QueryString["CategoryID"] != null && dt.Rows[i]["CategoryID"].ToString() == category.ParentID.ToString())
				{
					li.Selected = true;
				}
			}
			dt.Clear();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.ddlCategories.SelectedIndexChanged += new System.EventHandler(this.ddlCategories_SelectedIndexChanged);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
				return;
			}
			string fID="";
			foreach (ListItem item in cblProductFields.Items)
			{
				if (item.Selected == true)
				{
					// Each checked value gets a trailing pipe, and the last pipe is then cut:
					// values 3 and 7 give "3|7|" and then "3|7". No checked items give an empty
					// string.
					fID = fID + item.Value + "|";
				}
			}
			if (fID.Length > 0)
			{
				fID = fID.Remove(fID.Length - 1, 1);
			}

			CategoryDB pDB=new CategoryDB();
			if (Request.QueryString["CategoryID"]==null)
			{
				// int.Parse on the page size throws for an empty or non-numeric entry.
				pDB.AddCategory(txtName.Text.Trim(), fID, int.Parse(ddlCategory.SelectedValue.Trim()), true, 0, int.Parse(txtProductPageSize.Text.Trim()), ynInBar.SelectedValue.Trim()=="1", ynInNav.SelectedValue.Trim()=="1", "", ftbLogo.Text.Trim(), ftbAD.Text.Trim(), ftbTopAD.Text.Trim(), DateTime.Now, 0);
				pDB.ResetAllCategory();
				Response.Write(WebUtils.ShowMsg("添加成功"));
				Response.Write(WebUtils.Redirect("Category.aspx"));
			}
			else
			{
				int cID=int.Parse(Request.QueryString["CategoryID"].Trim());
				string parentID=ddlCategory.SelectedValue.Trim();				
				// A parent is refused when its ID appears in this category's comma-separated
				// ChildIDs. With ChildIDs "5,8,9", choosing 8 shows the message and returns before
				// any update or cache clearing.
				string childIDs=pDB.GetCategoryDetails(cID).ChildIDs;
				string[] array = childIDs.Split(new char[]{','});
				foreach (string id in array)
				{
					if (id.Trim() == parentID)
					{
						Response.Write(WebUtils.ShowMsg("不能选择类别自身以及其子类别作为父级类别，请重新选择"));
						return;
					}
				}
				pDB.UpdateCategory(cID,txtName.Text.Trim(), fID, int.Parse(parentID), true, "", "", int.Parse(txtProductPageSize.Text.Trim()), 0, 0, 0, 0, false, ynInBar.SelectedValue.Trim()=="1", ynInNav.SelectedValue.Trim()=="1", "", ftbLogo.Text.Trim(), ftbAD.Text.Trim(), ftbTopAD.Text.Trim(), DateTime.Now, 0);
				pDB.ResetAllCategory();
				ConfigDB cDB2= new ConfigDB();
				Response.Write(WebUtils.ShowMsg("修改成功"));
				Response.Write(WebUtils.Redirect("Category.aspx"));
			}
            // Runs after either branch, because Response.Write does not end the request; the early
            // returns above skip it.
            RemoveAllCaches();
		}

        /// <summary>
        /// Removes every cache entry whose key passes IncludeInList and swallows errors entry by
        /// entry, so the next request that needs a removed entry finds it absent.
        /// </summary>
        private void RemoveAllCaches()
        {
            IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                try
                {
                    if (IncludeInList(CacheEnum.Key.ToString()))
                    {
                        Cache.Remove(CacheEnum.Key.ToString());
                    }
                }
                catch
                { }
            }
        }

        private bool IncludeInList(string text)
        {
            return
                ((string.Compare(text, 0, "ISAPIWo", 0, 7, true) != 0) &&
                (string.Compare(text, 0, "System", 0, 6, true) != 0));
        }

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Category.aspx");
		}

		/// <summary>
		/// Picking another category here copies that category's field selection into the
		/// checkboxes.
		/// </summary>
		private void ddlCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SelectProductFields(int.Parse(ddlCategories.SelectedValue));
		}
		/// <summary>
		/// This is just for display only
		/// We need to wrap the object cached so that the data grid
		/// displays the information that we want to show
		/// </summary>
		public class CachedItem
		{
			/// <summary>
			/// Holds a cache key, type name and count as strings for grid display; the two-argument
			/// constructor records a count of "0".
			/// </summary>
			private string _cacheKey, _cacheType, _count;

			public CachedItem()
			{
			}

			public CachedItem(string key, string type, int count)
			{
				CacheKey = key;
				CacheType = type;
				_count = count.ToString();
			}

			public CachedItem(string key, string type) : this (key, type, 0)
			{
			}
		

			public string CacheKey
			{
				get
				{
					return _cacheKey;
				}
				set
				{
					_cacheKey = value;
				}
			}

			public string CacheType
			{
				get
				{
					return _cacheType;
				}
				set
				{
					_cacheType = value;
				}
			}

			public string Count
			{
				get
				{
					return _count;
				}
			}
		}
	}
}
