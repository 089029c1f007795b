/*
 * Lists and clears entries of the ASP.NET application cache for admins holding the Cache power.
 * BindGrid walks the cache and skips keys that IncludeInList rejects, plus the "Licenses" key. It
 * shows each remaining key with its value type and, for IList values, an item count. A row command
 * removes that single entry and rebinds. The remove-all and update buttons all go through
 * RemoveAllCaches, which drops every key IncludeInList accepts (Licenses included), writes the
 * current time to allpages.txt under the configured CachePath, rebinds, and then calls
 * ClearCache.ClearAllCache.
 */
using System;
using System.Configuration;
using System.Collections;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Interface;
namespace MeltaRo.Manage
{
	/// <summary>
	/// 缓存查看页面类
	/// </summary>
	public class CacheViewer : AdminBase
	{
		protected HtmlForm Form1;
		protected LinkButton lbRemoveAll;
		protected HyperLink hlRefresh;
		protected Literal litCount;
		protected DataGrid dgCachedItems;
		protected LinkButton lbtUpdate;
		protected LinkButton lbtUpdateList;
		protected LinkButton lbtUpdateNews;
		protected LinkButton lbtUpdatePrice;
		protected LinkButton lbtUpdateSearch;
		protected LinkButton lbtUpdateTableCache;

	#region CacheItem 类
	/// <summary>
	///		CachedItem 类保存一个缓存数据的有关信息
	///						现在保存 Key 和 Type
	/// </summary>
	public class CachedItem{
		public CachedItem(){}

		/// <summary>
		/// Count is kept as a string; the two-argument constructor passes 0, which gives "0".
		/// </summary>
		public CachedItem(string key, string type, int count){
			this.CacheKey = key;
			this.CacheType = type;
			_count = count.ToString();
		}

		public CachedItem(string key, string type) : this(key, type, 0){
		}


		#region public properties
		public string CacheKey {
			get {return _cacheKey;}
			set {_cacheKey = value;}
		}

		public string CacheType {
			get {return _cacheType;}
			set {_cacheType = value;}
		}

		public string Count {
			get {return _count;}
		}

		#endregion

		#region private variables
		private string _cacheKey;
		private string _cacheType;
		private string _count;
		#endregion
	}
	#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Cache);

			if (!IsPostBack){
				// The refresh link points at the current raw URL, query string included.
				hlRefresh.NavigateUrl = Request.RawUrl;
				BindGrid();
			}
		}

		private void BindGrid(){
			ArrayList arrCachedItems = new ArrayList();

			// Each entry is wrapped in a try with an empty catch, so an entry whose key or value
			// throws is skipped and the loop continues.
			IDictionaryEnumerator enu = Cache.GetEnumerator();
			while (enu.MoveNext()){
				try{
					if (IncludeInList(enu.Key.ToString())){
						// For non-list values, as IList yields null; those entries use the
						// constructor without a count and show "0".
						IList itemValue = enu.Value as IList;
						if(enu.Key.ToString()!="Licenses")
						{
							if (itemValue != null)
								arrCachedItems.Add(new CachedItem(enu.Key.ToString(), enu.Value.GetType().ToString(), itemValue.Count));
							else
								arrCachedItems.Add(new CachedItem(enu.Key.ToString(), enu.Value.GetType().ToString()));
						}
					}
				}catch{}
			}

			litCount.Text = arrCachedItems.Count.ToString();
			dgCachedItems.DataSource = arrCachedItems;
			dgCachedItems.DataBind();
		}

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);

            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dgCachedItems.ItemCreated += new DataGridItemEventHandler(dgCachedItems_ItemCreated);
            this.dgCachedItems.ItemCommand += new DataGridCommandEventHandler(dgCachedItems_ItemCommand);
        }
        #endregion

		private void dgCachedItems_ItemCommand(object source, DataGridCommandEventArgs e){
			Literal lit = (Literal) e.Item.FindControl("CacheItemName");
			if (lit != null){
				// Removes the entry named by the row's CacheItemName literal. Rows without that
				// literal only trigger the rebind.
				Cache.Remove(lit.Text);
			}
			BindGrid();
		}

		private void dgCachedItems_ItemCreated(object sender, DataGridItemEventArgs e){
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem){
				Literal lit = (Literal) e.Item.FindControl("Counter");
				// ItemIndex is zero-based, so the first data row shows 1.
				lit.Text = (e.Item.ItemIndex + 1).ToString();
			}
		}

		private bool IncludeInList(string text){
			// Compares only the first 7 or 6 characters, ignoring case. "systemX" is excluded, but
			// "Sys" is shorter than the prefix, compares unequal and is listed.
			return !(string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0 ||
					string.Compare(text, 0, "System", 0, 6, true) == 0);
		}




		public void lbRemoveAll_Click(object sender, EventArgs e){
			RemoveAllCaches();
		}

		
		/// <summary>
		/// 移除最上层的所有缓存的东东
		/// </summary>
		private void RemoveAllCaches(){
			IDictionaryEnumerator enu = Cache.GetEnumerator();
			while (enu.MoveNext()){
				try{
					if (IncludeInList(enu.Key.ToString())){
						Cache.Remove(enu.Key.ToString());
					}
				}catch{}
			}
			try
			{
				//添加静态文件
				string path=AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write); 
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(System.DateTime.Now.ToString());
				w.Close(); 
				fs.Close(); 
			}
			catch
			{
			}
			// Rebinding here shows what is left after the removals; ClearCache.ClearAllCache runs
			// only after that.
			BindGrid();

			ClearCache.ClearAllCache();
		}

		protected void lbtUpdate_Click(object sender, EventArgs e){
			//首页Default.aspx
			RemoveAllCaches();
			// Every update button runs the same full clear, and only the message text differs. The
			// message and redirect output are both written to the response.
			Response.Write(Utils.ShowMsg("成功更新Default.aspx"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
		}

		protected void lbtUpdateList_Click(object sender, EventArgs e){
			RemoveAllCaches();
			Response.Write(Utils.ShowMsg("成功更新List.aspx"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
			
		}

		protected void lbtUpdateNews_Click(object sender, EventArgs e){
			RemoveAllCaches();
			Response.Write(Utils.ShowMsg("成功更新NewsIndex.aspx"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
		}

		protected void lbtUpdatePrice_Click(object sender, EventArgs e){
			RemoveAllCaches();
			Response.Write(Utils.ShowMsg("成功更新Price.aspx"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
		}

		protected void lbtUpdateSearch_Click(object sender, EventArgs e){
			RemoveAllCaches();
			Response.Write(Utils.ShowMsg("成功更新Search.aspx"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
		}

		protected void lbtUpdateTableCache_Click(object sender, EventArgs e){
			//首页左边分类
			RemoveAllCaches();
			Response.Write(Utils.ShowMsg("成功更新左边分类"));
            Response.Write(Utils.Redirect("CacheViewer.aspx"));
		}

	}
}
