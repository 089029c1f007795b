/*
 * Shows and clears the ASP.NET application cache for admins with the "Cache" permission. BindGrid
 * walks the cache, filters keys through IncludeInList, wraps each entry in a CachedItem row and
 * binds the rows. Every removal path calls BindGrid again, so the grid and the count show what is
 * left. RemoveAllCaches is shared by the remove-all link and the five update links; those links
 * clear the same entries and differ only in the message they write.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

	namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// This page presents for viewing the current cached items in
	/// the format of an ASP.NET datagrid control.
	/// </summary>
	public class CacheViewer : System.Web.UI.Page
	{

        protected Literal litCount;
        protected LinkButton lbRemoveAll;
        protected DataGrid dgCachedItems;
        protected LinkButton lbtUpdate;
        protected LinkButton lbtUpdateList;
        protected LinkButton lbtUpdateNews;
        protected LinkButton lbtUpdatePrice;
        protected LinkButton lbtUpdateSearch;
        protected HyperLink hlRefresh;
	
		#region Web 窗体设计器生成的代码
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB aBoss = new AdminDB();
			if (aBoss.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Cache")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				// The refresh link points back at the current URL, query string included, so a
				// plain reload lists the cache again.
				hlRefresh.NavigateUrl = Request.RawUrl;
				BindGrid();
			}
		}
		private void BindGrid()
		{
			IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			ArrayList Items = new ArrayList();

			// Each entry is read inside its own try, so an entry that throws is skipped instead of
			// stopping the whole listing.
			while(CacheEnum.MoveNext())
			{
				try
				{
					if(IncludeInList(CacheEnum.Key.ToString()))
					{
						// Values that implement IList, such as an ArrayList, report their element
						// count. Any other value uses the two-argument constructor and shows 0.
						IList t = CacheEnum.Value as IList;
						// The "Licenses" key is never listed, though RemoveAllCaches still removes
						// it.
						if(CacheEnum.Key.ToString() != "Licenses")
						{
							if(t != null)
								Items.Add(new CachedItem(CacheEnum.Key.ToString(), CacheEnum.Value.GetType().ToString(), t.Count));
							else
								Items.Add(new CachedItem(CacheEnum.Key.ToString(), CacheEnum.Value.GetType().ToString()));
						}
					}
				}
				catch
				{
				}
			}
			litCount.Text = Items.Count.ToString();

			dgCachedItems.DataSource = Items;
			dgCachedItems.DataBind();
		}

		/// <summary>
		/// This is just for display only
		/// We need to wrap the object cached so that the data grid
		/// displays the information that we want to show
		/// </summary>
		public class CachedItem
		{
			/// <summary>
			/// All three values are held as strings for display. Count has no setter, so only the
			/// constructor fixes it.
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
			this.lbRemoveAll.Click += new System.EventHandler(this.lbRemoveAll_Click);
			this.dgCachedItems.ItemCreated += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCachedItems_ItemCreated);
			this.dgCachedItems.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCachedItems_ItemCommand);
			this.lbtUpdate.Click += new System.EventHandler(this.lbtUpdate_Click);
			this.lbtUpdateList.Click += new System.EventHandler(this.lbtUpdateList_Click);
			this.lbtUpdateNews.Click += new System.EventHandler(this.lbtUpdateNews_Click);
			this.lbtUpdatePrice.Click += new System.EventHandler(this.lbtUpdatePrice_Click);
			this.lbtUpdateSearch.Click += new System.EventHandler(this.lbtUpdateSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void dgCachedItems_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// Any row command removes the key shown in that row's CacheItemName literal. A row
			// without that literal only triggers a rebind.
			Literal CacheItemName = (Literal)e.Item.FindControl("CacheItemName");

			if(CacheItemName != null)
			{
				Cache.Remove(CacheItemName.Text);
			}
			BindGrid();
		}

		private void dgCachedItems_ItemCreated(object sender, DataGridItemEventArgs e)
		{
			// Header and footer rows have ItemIndex -1, so only data rows get the 1-based counter;
			// the first data row shows 1.
			if(e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
				((Literal)e.Item.FindControl("Counter")).Text = (e.Item.ItemIndex + 1).ToString();
			}
		}

		/// <summary>
		/// Returns false for keys whose first 7 characters match "ISAPIWo" or whose first 6 match
		/// "System", ignoring case. So "system.Foo" is left out, while "Sys" and "ProductList" are
		/// kept.
		/// </summary>
		private bool IncludeInList(string text)
		{
			return
				((string.Compare(text, 0, "ISAPIWo", 0, 7, true) != 0) &&
				(string.Compare(text, 0, "System", 0, 6, true) != 0));
		}

		public void lbRemoveAll_Click(object sender, System.EventArgs e)
		{
			RemoveAllCaches();
		}

		private void RemoveAllCaches()
		{
			IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			while(CacheEnum.MoveNext())
			{
				try
				{
					if(IncludeInList(CacheEnum.Key.ToString()))
					{
						Cache.Remove(CacheEnum.Key.ToString());
					}
				}
				catch
				{}
			}
			BindGrid();
		}

		private void lbtUpdate_Click(object sender, System.EventArgs e)
		{
			ConfigDB cDB= new ConfigDB();
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Default.aspx</div>");
		}

		private void lbtUpdateList_Click(object sender, System.EventArgs e)
		{
			ConfigDB cDB= new ConfigDB();
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新List.aspx</div>");
		}

		private void lbtUpdateNews_Click(object sender, System.EventArgs e)
		{
			ConfigDB cDB= new ConfigDB();
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新NewsIndex.aspx</div>");
		}

		private void lbtUpdatePrice_Click(object sender, System.EventArgs e)
		{
			ConfigDB cDB= new ConfigDB();
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Price.aspx</div>");
		}

		private void lbtUpdateSearch_Click(object sender, System.EventArgs e)
		{
			ConfigDB cDB= new ConfigDB();
			RemoveAllCaches();
			Response.Write("<div align=center>成功更新Search.aspx</div>");
		}
	}
}
