/*
 * Shows top software categories, each with its newest entries. Page_Load loads the site
 * configuration, and the markup calls BindTopList. As each category row binds, its nested rptChild
 * repeater is filled with up to eight entries in descending SoftID order, queried with the row's
 * data key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class SoftIndex : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlTopList;
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails(); 

		private void Page_Load(object sender, System.EventArgs e)
		{ 
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetSystemConfig();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public void BindTopList()
		{
			SoftCategoryDB softCategoryDB=new SoftCategoryDB();
			SqlDataReader reader=softCategoryDB.GetTopCategories();
			dlTopList.DataSource=reader;
			dlTopList.DataBind();
			// The reader is closed only after DataBind; the nested queries in ItemDataBound run
			// during binding while it is still open.
			reader.Close();
		}
		#region Web Form Designer generated code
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
			this.dlTopList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.dlTopList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dlTopList_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
		{
			Repeater rptChild=(Repeater)e.Item.FindControl("rptChild");
			SoftInfoDB softinfo =new SoftInfoDB();
			// The row's DataKeys entry is parsed as an int and passed as the second search
			// argument; 8 caps the rows returned.
			rptChild.DataSource=softinfo.SearchSoftwares("",int.Parse(dlTopList.DataKeys[e.Item.ItemIndex].ToString()),8,"Order By SoftID DESC").Tables[0].DefaultView;
			rptChild.DataBind();
		}
	}
}
