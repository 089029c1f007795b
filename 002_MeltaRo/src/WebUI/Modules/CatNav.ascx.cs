/*
 * A category navigation control with nested lists. BindNavList binds GetSubCategories(0), and as
 * each row binds, its handler loads that row's child categories into a nested DataList named
 * dlChild. This costs one extra query per top-level row.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	public class CatNav : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();
		protected System.Web.UI.WebControls.DataList dlNavList;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public void BindNavList()
		{
			CategoryDB categorydb= new CategoryDB();
			// This reader stays open while each row's ItemDataBound runs its own query, and it is
			// closed only after DataBind returns.
			SqlDataReader dr= categorydb.GetSubCategories(0);
			dlNavList.DataSource= dr;
			dlNavList.DataBind();
			dr.Close();
		}
		public string GetTitlePic(string picMember,string title)
		{
			string titlePic;
			if(picMember.Trim()!="")
				titlePic= "<img src=" + picMember + " border=0 alt=" + title + ">";
			else
				titlePic= "<span class=tt>" + title + "</span>";
			return titlePic;
		}
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			return (cssMember.Trim()==""?defaultCss:cssMember);
		}
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: The ASP.NET Web Form Designer requires this call.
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
			this.dlNavList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.dlNavList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dlNavList_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
		{
			DataList dlChild=(DataList)e.Item.FindControl("dlChild");
			CategoryDB categorydb= new CategoryDB();
			// DataKeys holds each bound row's key field value by ItemIndex, so this needs the list
			// to declare a DataKeyField. The item template must also contain a DataList with the
			// ID dlChild.
			SqlDataReader dr= categorydb.GetSubCategories(int.Parse(dlNavList.DataKeys[e.Item.ItemIndex].ToString()));
			dlChild.DataSource= dr;
			dlChild.DataBind();
			dr.Close();
		}
	}
}
