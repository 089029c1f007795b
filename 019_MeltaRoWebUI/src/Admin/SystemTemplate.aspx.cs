/*
 * Manages the registered site templates for administrators with the Template power: listing,
 * adding, modifying, deleting and choosing the active one. The Action query value picks the mode
 * on first load, and btnSave_Click reads it again to decide between adding and updating. Each
 * template lives in a folder under VirtualDir plus Template/ that must contain settings.xml.
 * SetTemplateInfo and btnGetTemInfo_Click read that file to show the description and preview
 * image. Choosing a template stores its folder in the configuration and empties the application
 * cache.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Xml;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// SystemTemplate 的摘要说明。
	/// </summary>
	public class Template : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgTemplate;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtFolder;
		protected System.Web.UI.WebControls.TextBox txtTName;
		protected System.Web.UI.WebControls.Image imgTemplateImage;
		protected System.Web.UI.WebControls.Button btnGetTemInfo;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.Panel pnlTemplateInfo;
		/// <summary>
		/// Written into the page markup as an inline style. It starts hidden, and
		/// btnGetTemInfo_Click replaces it once template details have been read.
		/// </summary>
		public string IsTemplate="style='display:none'";

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB ad= new AdminDB();
			// The same substring permission test as the system configuration page, here for
			// Template. Response.End stops the request.
			if(ad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Template")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Runs only on the first request that carries an Action value. Values other than
			// Manage, Add and Modify do nothing.
			if (!Page.IsPostBack && Request.QueryString["Action"]!=null)
			{

				switch(Request.QueryString["Action"].Trim())
				{
					case "Manage":
						lblAction.Text="模板管理";
						BindTemplates();
						break;
					case "Add":
						lblAction.Text="模板添加";
						break;
					case "Modify":
						lblAction.Text="修改模板";						
						// int.Parse throws when TemplateID is missing or not a number.
						int TemplateID = int.Parse(Request.QueryString["TemplateID"].Trim());
						TemplateDB td = new TemplateDB();
						TemplateDetails tbd = td.GetTemplateDetials(TemplateID);
						txtFolder.Text = tbd.Folder;
						txtTName.Text = tbd.Name;
						SetTemplateInfo(tbd.Folder);
						break;
				}
			}
		}
		private void BindTemplates()
		{
			TemplateDB td = new TemplateDB();

			SqlDataReader dr= td.GetTemplates();
			this.dgTemplate.DataSource=dr;
			this.dgTemplate.DataBind();
			dr.Close();
			// Hover colours are attached after DataBind because the grid items exist only then.
			for(int i=0;i<dgTemplate.Items.Count;i++)
			{
				dgTemplate.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgTemplate.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void SetTemplateInfo(string folderName)
		{
			if(folderName!="")
			{				
                //读取Template文件夹下的指定目录
                string TemplateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
				if(!Directory.Exists(TemplateFolder))
                {
                    Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
                    return;
                }
                //取得指定模板的settings文件
                string strPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";

				if(!File.Exists(strPath))
				{
					Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
					return;
				}
				XmlDocument xdoc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by settings.xml are not
				// fetched while loading.
				xdoc.XmlResolver = null;
				xdoc.Load(strPath);
				XmlNode root;  			   
				// The second top-level node is taken as the root, which is the document element
				// when the file begins with an XML declaration.
				root = xdoc.ChildNodes[1];
				//测试根节点的名称
				foreach(XmlNode node in root.ChildNodes)
				{
					//检测当前节点是否为templates
					if(node.Name.ToLower()=="template")
					{
						lblDescription.Text = node.Attributes["description"].Value;
						string templateImage = node.Attributes["image"].Value; 
						imgTemplateImage.ImageUrl=templateImage.ToLower().StartsWith("http://")?templateImage : Request.ApplicationPath + "/Template/" + folderName + "/" + templateImage;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Compares the folder case-insensitively with the current template folder, returning a
		/// marker image tag on a match and an empty string otherwise. Each call creates its own
		/// TemplateSettingDB and queries it again.
		/// </summary>
		public string IsCurrentTemplate(string folder)
		{
			TemplateSettingDB tsd=new TemplateSettingDB();
			string currentTemplateFolder = tsd.GetCurrentTemplateFolder();
			if(currentTemplateFolder.ToLower()==folder.ToLower())
				return "<img src='images/publish_True.png' border=0>";
			else
				return "";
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
			this.dgTemplate.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_DeleteCommand);
			this.dgTemplate.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_ItemCommand);
			this.btnGetTemInfo.Click += new System.EventHandler(this.btnGetTemInfo_Click);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void dgTemplate_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's ItemIndex. The grid is rebound afterwards
			// so the deleted row disappears.
			int templateID = Convert.ToInt32(this.dgTemplate.DataKeys[e.Item.ItemIndex].ToString());
			TemplateDB td = new TemplateDB();
			td.DeleteTemplate(templateID);
			BindTemplates();		
		}

		private void btnGetTemInfo_Click(object sender, System.EventArgs e)
		{
			if(txtFolder.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
				return;
			}
			string folder = txtFolder.Text.Trim();
			// A name of only spaces passes the check above but trims to empty, so nothing is read.
			if(folder!="")
			{
                //读取Template文件夹下的指定目录
                string TemplateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folder;
				if(!Directory.Exists(TemplateFolder))
				{
					Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
					return;
				}
				//取得指定模板的settings文件
                string strPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folder + "/settings.xml";

				if(!File.Exists(strPath))
				{
					Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
					return;
				}
				XmlDocument xdoc = new XmlDocument();
				xdoc.XmlResolver = null;
				xdoc.Load(strPath);
				XmlNode root;  			   
				root = xdoc.ChildNodes[1];
				//测试根节点的名称
				foreach(XmlNode node in root.ChildNodes)
				{
					//检测当前节点是否为template
					if(node.Name.ToLower()=="template")
					{
                        txtTName.Text = node.Attributes["name"].Value;
						lblDescription.Text = node.Attributes["description"].Value;
						string templateImage = node.Attributes["image"].Value; 
						imgTemplateImage.ImageUrl=templateImage.ToLower().StartsWith("http://")?templateImage : Request.ApplicationPath + "/Template/" + folder + "/" + templateImage;
						break;
					}
				}
				// Reached only when both the folder and its settings.xml exist.
				IsTemplate="style='display:'''";
			}
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtFolder.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
				return;
			}
			string folder = txtFolder.Text.Trim();
			// Repeats the folder and settings.xml checks so a template is not saved without its
			// file. A name of only spaces trims to empty and skips them.
			if(folder!="")
			{
                //读取Template文件夹下的指定目录
                string TemplateFolder = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folder;
				if(!Directory.Exists(TemplateFolder))
				{
					Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");
					return;
				}
				//取得指定模板的settings文件
                string strPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folder + "/settings.xml";
				if(!File.Exists(strPath))
				{
					Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");
					return;
				}
			}
			TemplateDB td=new TemplateDB(); 			
			// Only Add and Modify act. Response.Redirect ends the response, so the break after it
			// is not reached.
			switch(Request.QueryString["Action"].Trim())
			{
				case "Add":
					if(txtTName.Text=="")
					{
						Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
						return;
					}
					// Duplicates are detected by folder, not by name; the Modify branch has no
					// such check.
					if(td.IsTemplateExist(folder))
					{
						Response.Write("<div align=center>该模板已经添加，请检查</div>");
						return;
					}
					td.AddTemplate(txtTName.Text.Trim(),folder,1);
					Response.Redirect("Template.aspx?Action=Manage");
					break;
				case "Modify":
					if(txtTName.Text=="")
					{
						Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
						return;
					}
					td.UpdateTemplate( Convert.ToInt32(Request.QueryString["TemplateID"].Trim()),txtTName.Text.Trim(),folder,1);
					Response.Redirect("Template.aspx?Action=Manage");
					break;
			}
		}

		private void dgTemplate_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//预览
			if(e.CommandName=="Preview")
			{
                // Preview only writes the row's index into the response.
                Response.Write(e.Item.ItemIndex.ToString());
				
				
			}
			//设为当前默认模板
			if(e.CommandName=="Choose")
			{
				ConfigDB cd=new ConfigDB();
				TemplateDB tdb=new TemplateDB();
				// Stores the chosen row's folder as the configured template, rebinds so
				// IsCurrentTemplate marks the new row, then clears the cache.
				int TemplateID = Convert.ToInt32(this.dgTemplate.DataKeys[e.Item.ItemIndex].ToString());
				cd.UpdateConfigTemplate(tdb.GetTemplateDetials(TemplateID).Folder);
				BindTemplates();
				RemoveAllCaches();
				Response.Write("<font color=red>成功更新系统模板！</font>");
			}
		}
		/// <summary>
		/// The same cache sweep as on the system configuration page, keeping only keys that start
		/// with ISAPIWo or System.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();

			while(CacheEnum.MoveNext())
			{
				try
				{
					if(this.IncludeInList(CacheEnum.Key.ToString()))
					{
						Cache.Remove(CacheEnum.Key.ToString());		
					}			
				}
				catch{}
			}//end while
		}
		private bool IncludeInList(string text)
		{
			return string.Compare(text,0,"ISAPIWo",0,7,true)!=0 && string.Compare(text,0,"System",0,6,true)!=0 ;
	
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Template.aspx?Action=Manage");
		}

	}
}
