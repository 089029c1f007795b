/*
 * Shows the ASP.NET application cache to admins with the "Cache" power and lets them remove one
 * entry or clear them all. BindGrid walks the cache and skips keys that start with "ISAPIWo" or
 * "System", as well as the key "Licenses". It wraps every other entry in a CachedItem with its
 * type name and, for IList values, its element count. RemoveAllCaches removes the same filtered
 * keys, writes the current time to allpages.txt, empties the "dtcategories" XPUtility.Cache, and
 * rebinds. All five update links call it and then redirect back here.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Configuration;

using XPBase = MeltaRo.Config ;
using XPDBUtility = MeltaRo.DBUtility ;
using XPMD5  = MeltaRo.DBUtility.DataConvert ; 
using XPTool  = MeltaRo.DBUtility.Tools ;
using XPUtility   = MeltaRo.Utility ;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CacheViewer 的摘要说明。
	/// </summary>
	public class CacheViewer :AdminBase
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
		private void Page_Load(object sender, System.EventArgs e)
		{
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Cache")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				// The refresh link uses RawUrl, so it keeps the current query string.
				hlRefresh.NavigateUrl=Request.RawUrl;
				BindGrid();
			}

			
		}

		private void BindGrid()
		{
			ArrayList alItems=new ArrayList();

			IDictionaryEnumerator CacheEnum=Cache.GetEnumerator();
			while(CacheEnum.MoveNext())
			{		
				// Any exception while handling one entry skips that entry, and the walk carries
				// on.
				try
				{
				if(IncludeInList(CacheEnum.Key.ToString()))
				{
					// An IList value reports its Count; for example, an ArrayList of 5 shows "5".
					// Any other value uses the two-argument constructor and shows "0".
					IList list = CacheEnum.Value as IList;
					if(CacheEnum.Key.ToString() != "Licenses")
						if (list != null)
							alItems.Add(new CachedItem(CacheEnum.Key.ToString(),CacheEnum.Value.GetType().ToString(),list.Count));
						else		
							alItems.Add(new CachedItem(CacheEnum.Key.ToString(),CacheEnum.Value.GetType().ToString()) );
				}
				}
				catch{}


			}

			litCount.Text=alItems.Count.ToString();
			dgCachedItems.DataSource=alItems;
			dgCachedItems.DataBind();
		}

		/// <summary>
		/// A row object for the grid. Count is kept as a string and is read-only after
		/// construction.
		/// </summary>
		public class CachedItem 
		{
			private string _cacheKey;
			private string _cacheType;    
			private string _count;
			public CachedItem(){}
			public CachedItem(string key,string type,int count)
			{
				CacheKey=key;
				CacheType=type;
				this._count=count.ToString();

			}
			/// <summary>
			/// Chains to the main constructor with 0, so values that are not lists show a count of
			/// "0".
			/// </summary>
			public CachedItem(string key, string type) : this(key,type,0){}


			public string CacheKey
			{
				get { return _cacheKey; }
				set {_cacheKey=value;}
			}
			public string CacheType
			{
				get { return _cacheType;}
				set {_cacheType=value;}
			}

			public string Count
			{
				get {return this._count;}
			}


		}

		#region Web Form 设计器生成的代码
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
			this.lbRemoveAll.Click +=new EventHandler(lbRemoveAll_Click);
			this.dgCachedItems.ItemCreated+=new DataGridItemEventHandler(dgCachedItems_ItemCreated);
			this.dgCachedItems.ItemCommand+=new DataGridCommandEventHandler(dgCachedItems_ItemCommand);
			this.lbtUpdate.Click+=new EventHandler(lbtUpdate_Click);
			this.lbtUpdateList.Click+=new EventHandler(lbtUpdateList_Click);
			this.lbtUpdateNews.Click+=new EventHandler(lbtUpdateNews_Click);
			this.lbtUpdatePrice.Click+=new EventHandler(lbtUpdatePrice_Click);
			this.lbtUpdateSearch.Click+=new EventHandler(lbtUpdateSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgCachedItems_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// Any grid command lands here. It removes the key named by the row's "CacheItemName"
			// literal when that control exists, and it rebinds in either case.
			Literal key=(Literal)e.Item.FindControl("CacheItemName");
			if(key!=null)
				Cache.Remove(key.Text);
			BindGrid();
		}

		private void dgCachedItems_ItemCreated(object sender, DataGridItemEventArgs e)
		{
			// Numbers only data rows, so header and footer rows are skipped. ItemIndex starts at
			// zero, so the third row shows "3".
			if(e.Item.ItemType==ListItemType.Item||e.Item.ItemType==ListItemType.AlternatingItem)
			{
				((Literal)e.Item.FindControl("Counter")).Text=(e.Item.ItemIndex+1).ToString();
			}
		}

		private bool IncludeInList(string text)
		{
			
			// Both checks ignore case and compare only the prefix; for example, "system.web.x" is
			// hidden while "MySystem" is listed.
			if(string.Compare(text,0,"ISAPIWo",0,7,true)==0)
				return false;
			if(string.Compare(text,0,"System",0,6,true)==0) 
				return false;
			return true;
		}

		public void lbRemoveAll_Click(object sender, EventArgs e)
		{
			RemoveAllCaches();			
		}

		private void RemoveAllCaches()
		{
			// Uses the same IncludeInList filter as BindGrid, so only entries the grid can show
			// are removed. Each removal is wrapped so one failure does not stop the loop.
			IDictionaryEnumerator CacheEnum=Cache.GetEnumerator();
			while(CacheEnum.MoveNext())
			{
				try
				{
				if(this.IncludeInList(CacheEnum.Key.ToString()))
					Cache.Remove(CacheEnum.Key.ToString());
				}
				catch{}
			}
			try
			{
				// The path is the application base directory, then the CachePath app setting, then
				// "allpages.txt". The file is opened with OpenOrCreate, and the current time is
				// written as a length-prefixed string. Any I/O failure is ignored.
				string fileName=System.AppDomain.CurrentDomain.BaseDirectory+ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				FileStream fs=new FileStream(fileName,FileMode.OpenOrCreate,FileAccess.Write);			
				BinaryWriter bw=new BinaryWriter(fs);
				bw.Write(System.DateTime.Now.ToString());
				bw.Close();
				fs.Close();
			}
			catch
			{}

			// Also empties the "dtcategories" XPUtility.Cache, which is separate from the page
			// cache walked above.
			string  configid="dtcategories";
			XPUtility.Cache xcache=new XPUtility.Cache(configid);
			xcache.MakeCacheEmpty(configid);

			BindGrid();
		}
	

		private void lbtUpdate_Click(object sender, System.EventArgs e)
		{
			XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
			// All five update links run the same full clear; only the message text differs.
			this.RemoveAllCaches();
			Response.Write(WebUtils.ShowMsg("成功更新Default.aspx"));	
			Response.Write(WebUtils.Redirect("CacheViewer.aspx"));	
		}

		private void lbtUpdateList_Click(object sender, System.EventArgs e)
		{
			XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
			this.RemoveAllCaches();
			Response.Write(WebUtils.ShowMsg("成功更新List.aspx"));	
			Response.Write(WebUtils.Redirect("CacheViewer.aspx"));	
		}

		private void lbtUpdateNews_Click(object sender, System.EventArgs e)
		{
			XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
			this.RemoveAllCaches();
			Response.Write(WebUtils.ShowMsg("成功更新NewsIndex.aspx"));	
			Response.Write(WebUtils.Redirect("CacheViewer.aspx"));	
		}

		private void lbtUpdatePrice_Click(object sender, System.EventArgs e)
		{
			XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
			this.RemoveAllCaches();
			Response.Write(WebUtils.ShowMsg("成功更新Price.aspx"));	
			Response.Write(WebUtils.Redirect("CacheViewer.aspx"));	
		}

		private void lbtUpdateSearch_Click(object sender, System.EventArgs e)
		{
			XPUtility.ConfigDB configDB=new XPUtility.ConfigDB();
			this.RemoveAllCaches();
			Response.Write(WebUtils.ShowMsg("成功更新Search.aspx"));	
			Response.Write(WebUtils.Redirect("CacheViewer.aspx"));	
		}

	}
}
