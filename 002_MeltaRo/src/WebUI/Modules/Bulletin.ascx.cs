namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Data.SqlClient;
	using MeltaRo.Utility;
	using System.Configuration;


	public class Bulletin : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// One HTML line: an optional red notice, then up to topNum article links, each followed by
		/// its date.
		/// </summary>
		public string GetBulletin(int topNum)
		{
			string bulletinStr="";
			// The ShopStopWords notice is prefixed only when ShopStop is true.
			if(config.ShopStop)
				bulletinStr= "<font color=red>" + config.ShopStopWords + "</font>&nbsp;&nbsp;";
			ArticleDB article= new ArticleDB();
			SqlDataReader dr= article.GetArticles(topNum);
			while(dr.Read())
			{
				// AddTime must not be NULL; the cast throws on DBNull.
				DateTime addTime= (DateTime)dr["AddTime"];
				// An empty html setting links to the dynamic Bulletin.aspx?id= page. Otherwise it
				// links to a file under ShopFolder, e.g. html "htm" and ArticleID 5 give
				// bulletin\Bulletin_5.htm.
				if (config.html=="") 
				{
					bulletinStr= bulletinStr +"<a href=\"/" +	ConfigurationSettings.AppSettings["ShopFolder"] + "Bulletin.aspx?id=" + dr["ArticleID"].ToString() + "\" target=\"_blank\">" + dr["Title"].ToString() +"</a>[" + addTime.ToString(GetResourceString("DateTimeFormatYMD")) + "]&nbsp;&nbsp;";
				}
				else
				{
					bulletinStr= bulletinStr +"<a href=\"/" +	ConfigurationSettings.AppSettings["ShopFolder"] + @"bulletin\Bulletin_" + dr["ArticleID"].ToString() +"." + config.html + "\" target=\"_blank\">" + dr["Title"].ToString() +"</a>[" + addTime.ToString(GetResourceString("DateTimeFormatYMD")) + "]&nbsp;&nbsp;";
				}
			}
			dr.Close();
			return bulletinStr;
		}
	}
}
