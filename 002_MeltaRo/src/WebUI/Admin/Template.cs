/*
 * Admin page for the site's template list. It only opens when the current admin's Power string
 * contains "Template". The Action query value picks the mode: Manage binds the grid, Add shows an
 * empty form, and Modify loads one record by TemplateID. Folder names are checked against the
 * Template directory under the app base plus VirtualDir, and the template node in that folder's
 * settings.xml supplies the name, description and preview image. Choosing a row writes its folder
 * into the config, then clears the cache entries that are not system entries and rewrites a cache
 * marker file.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml;
using System.IO;
using System.Configuration;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Template 的摘要说明。
	/// </summary>
	public class Template : MeltaRo.Utility.AdminBase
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
		/// <summary>
		/// Public style fragment that starts as display:none; btnGetTemInfo_Click replaces it after
		/// it has read a folder's settings.xml.
		/// </summary>
		public string IsTemplate="style='display:none'";
		protected System.Web.UI.WebControls.Panel pnlTemplateInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.AdminDB userip= new MeltaRo.Utility.AdminDB();
			// Power is searched as a plain substring, so any Power text that contains "Template"
			// passes. Otherwise an alert and a redirect script are written and Response.End stops
			// the rest of the page.
			if (userip.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Template")<0) 
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			// Mode setup runs only on the first load; on postbacks the controls keep their
			// view-state values and the button handlers take over.
			if (!IsPostBack)
			{
				if(Request.QueryString["Action"] != null)
				{
					// Action is trimmed before matching, and any other value leaves the page with
					// no title and no data.
					switch(Request.QueryString["Action"].Trim())
					{
						case "Manage":
							lblAction.Text="模板管理";
							//绑定表格
							BindTemplates();
							break;
						case "Add":
							lblAction.Text="模板添加";
							break;
						case "Modify":
							lblAction.Text="修改模板";
							// TemplateID must be present and numeric here, since it goes straight
							// into int.Parse.
							int templateid = int.Parse(Request.QueryString["TemplateID"].Trim());
							MeltaRo.Utility.TemplateDB templatedb=new MeltaRo.Utility.TemplateDB();
							MeltaRo.Utility.TemplateDetails templatedetails= templatedb.GetTemplateDetials(templateid);
							txtFolder.Text = templatedetails.Folder;
							txtTName.Text = templatedetails.Name;
							// Fills the description and preview image from the stored folder's
							// settings.xml, or writes a notice if the folder or the file is not
							// there.
							SetTemplateInfo(templatedetails.Folder);
							break;
					}
				}
			}
		}
		
		#region 绑定控件
		/// <summary>
		/// 绑定模板列表
		/// </summary>
		private void BindTemplates()
		{
			MeltaRo.Utility.TemplateDB templatedb=new MeltaRo.Utility.TemplateDB();
			// The reader is closed right after DataBind, so the grid has to copy every row during
			// binding; the hover attributes are then added to the bound items.
			SqlDataReader dr= templatedb.GetTemplates();
			dgTemplate.DataSource = dr;
			dgTemplate.DataBind();
			dr.Close();
			for(int i=0;i<dgTemplate.Items.Count;i++)
			{
				dgTemplate.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgTemplate.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}//End of For
		}


		/// <summary>
		/// 设定页面上各种信息
		/// </summary>
		/// <param name="folderName"></param>
		private void SetTemplateInfo(string folderName)
		{
			// An empty folder name skips everything and leaves the description and image blank.
			if(folderName!="")
			{
				//XML路径
				string xmlFolder=AppDomain.CurrentDomain.BaseDirectory +ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
				if(!Directory.Exists(xmlFolder))
					Response.Write("<div align=center>该文件夹不在模板目录，请检查</div>");		
				else
				{
					string xmlFilePath =AppDomain.CurrentDomain.BaseDirectory  +ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
					if (!File.Exists(xmlFilePath))
						Response.Write("<div align=center>该模板配置文件不存在，请检查</div>");		
					else
					{
						XmlDocument xmlDoc=new XmlDocument();
						xmlDoc.Load(xmlFilePath);
						// Index 1 is taken as the root element, so settings.xml must have exactly
						// one node ahead of it, such as the XML declaration.
						XmlNode node=xmlDoc.ChildNodes[1];
						foreach(XmlNode subNode in node.ChildNodes)
						{
							// Only the first child named template, in any letter case, is used; it
							// must have description and image attributes, because .Value is read
							// from each without a check.
							if(subNode.Name.ToLower()=="template")
							{
								lblDescription.Text = subNode.Attributes["description"].Value;
								string imageURl =subNode.Attributes["image"].Value ;
								imgTemplateImage.ImageUrl = imageURl.ToLower().StartsWith("http://") ? imageURl : "/" + ConfigurationSettings.AppSettings["ShopFolder"]+"Template/"+folderName+"/"+ imageURl;
								break;
							}
						}
					}
				}			
			}//End of if
		}

		
		
		/// <summary>
		/// Reads the current template folder from the settings on every call and compares it
		/// case-insensitively with folder; on a match it returns the published icon tag, otherwise
		/// an empty string.
		/// </summary>
		public string IsCurrentTemplate(string folder)
		{
			MeltaRo.Utility.TemplateSettingDB templatesettingdb=new MeltaRo.Utility.TemplateSettingDB();
			string CurFolder=templatesettingdb.GetCurrentTemplateFolder();
			if (CurFolder.ToLower() ==folder.ToLower())
				return "<img src='images/publish_True.png' border=0>";
			else 
				return "";
		}
		#endregion
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

		/// <summary>
		/// DataKeys gives the clicked row's template id by item index; the grid is rebound after
		/// the delete so the row disappears.
		/// </summary>
		private void dgTemplate_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			MeltaRo.Utility.TemplateDB templatedb=new MeltaRo.Utility.TemplateDB(); 
			templatedb.DeleteTemplate(int.Parse(dgTemplate.DataKeys[e.Item.ItemIndex].ToString()));
			//绑定表格
			BindTemplates();
		}

		/// <summary>
		/// Rebuilds the incoming Action and TemplateID as the redirect target for error alerts,
		/// e.g. Action=Modify and TemplateID=5 give Template.aspx?Action=Modify&amp;TemplateID=5.
		/// </summary>
		private void btnGetTemInfo_Click(object sender, System.EventArgs e)
		{
			string divAction="";
			string divTemplateID="";
			if(Request.QueryString["Action"] !=null)
				divAction="?Action="+Request.QueryString["Action"];
			if(Request.QueryString["TemplateID"]!=null)
				divTemplateID="&TemplateID="+Request.QueryString["TemplateID"];
			string divString = "Template.aspx"+ divAction+divTemplateID ;
			// This check uses the untrimmed text, so input made only of spaces passes it and then
			// fails the trimmed check below, and the click does nothing.
			if(txtFolder.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
				Response.Write(WebUtils.Redirect(divString));
			}
			else
			{
				string folderName = txtFolder.Text.Trim();			
				if (folderName != "")
				{
					string foldPath = AppDomain.CurrentDomain.BaseDirectory +ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
					if (!Directory.Exists(foldPath) )
						{
						Response.Write(WebUtils.ShowMsg("该文件夹不在模板目录，请检查"));
						Response.Write(WebUtils.Redirect(divString));
					}
					else
					{
						string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
						if (!File.Exists(xmlFilePath))
						{
							Response.Write(WebUtils.ShowMsg("该模板配置文件不存在，请检查"));
							Response.Write(WebUtils.Redirect(divString));
						}
						else
						{
							XmlDocument xmlDoc=new XmlDocument();
							xmlDoc.Load(xmlFilePath);
							XmlNode node=xmlDoc.ChildNodes[1];
							foreach(XmlNode subNode in node.ChildNodes)
							{
								if(subNode.Name.ToLower()=="template")
								{
									// Unlike SetTemplateInfo, this also copies the name attribute
									// into the name box and overwrites whatever was typed there.
									txtTName.Text = subNode.Attributes["name"].Value;
									lblDescription.Text = subNode.Attributes["description"].Value;
									string imageURl =subNode.Attributes["image"].Value ;
									imgTemplateImage.ImageUrl = imageURl.ToLower().StartsWith("http://") ? imageURl : "/" + ConfigurationSettings.AppSettings["ShopFolder"]+"Template/"+folderName+"/"+ imageURl;
									break;
								}
							}
							// Set once settings.xml has been loaded, whether or not a template
							// node was found.
							IsTemplate="style='display:'''";
						}
					}
				}
			}
		}

		/// <summary>
		/// Checks the folder the same way as btnGetTemInfo_Click, but returns on failure, then adds
		/// or updates the record according to Action.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			string divAction="";
			string divTemplateID="";
			if(Request.QueryString["Action"] !=null)
				divAction="?Action="+Request.QueryString["Action"];
			if(Request.QueryString["TemplateID"]!=null)
				divTemplateID="&TemplateID="+Request.QueryString["TemplateID"];
			string divString = "Template.aspx"+ divAction+divTemplateID ;
			if(txtFolder.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("文件名必须提供"));
				Response.Write(WebUtils.Redirect(divString));
			}
			else
			{
				string folderName = txtFolder.Text.Trim();			
				// A folder made only of spaces skips both existence checks and reaches the save
				// with an empty folderName.
				if (folderName != "")
				{
					string foldPath = AppDomain.CurrentDomain.BaseDirectory +ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
					if (!Directory.Exists(foldPath) )
					{
						Response.Write(WebUtils.ShowMsg("该文件夹不在模板目录，请检查"));
						Response.Write(WebUtils.Redirect(divString));
						return;
					}
					string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
					if (!File.Exists(xmlFilePath))
					{
						Response.Write(WebUtils.ShowMsg("该模板配置文件不存在，请检查"));
						Response.Write(WebUtils.Redirect(divString));
						return;
					}
				}
				//保存数据库
				MeltaRo.Utility.TemplateDB templatedb=new MeltaRo.Utility.TemplateDB();
				// Action must be present, since Trim is called on it directly; values other than
				// Add and Modify save nothing.
				switch(Request.QueryString["Action"].Trim())
				{
					case "Add":
						if(txtTName.Text=="")
						{
							Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
							Response.Write(WebUtils.Redirect("Template.aspx?Action=Add"));
							return;
						}
						// Duplicates are judged by folder, so two templates can share a display
						// name but not a folder.
						if(templatedb.IsTemplateExist(folderName))
						{
							Response.Write(WebUtils.ShowMsg("该模板已经添加，请检查"));
							Response.Write(WebUtils.Redirect("Template.aspx?Action=Add"));
							return;
						}
						// The trailing 1 is passed by both add and update; after a successful add
						// the empty add form is loaded again.
						templatedb.AddTemplate(txtTName.Text.Trim(),folderName,1);
						Response.Redirect("Template.aspx?Action=Add");
						break;
					case "Modify":
						if(txtTName.Text=="")
						{
							Response.Write(WebUtils.ShowMsg("模板名称必须提供"));
							Response.Write(WebUtils.Redirect(divString));
							return;
						}
						// TemplateID is the same query value the Modify branch of Page_Load used
						// to load the form.
						templatedb.UpdateTemplate(int.Parse(Request.QueryString["TemplateID"].Trim()),txtTName.Text.Trim(),folderName,1);
						Response.Redirect("Template.aspx?Action=Manage");
						break;
				}
			}
		}

		private void dgTemplate_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Preview only writes the row index into the response; Choose makes the row's folder
			// the site template.
			if(e.CommandName=="Preview")
			{
				Response.Write(e.Item.ItemIndex.ToString());
			}
			else if(e.CommandName=="Choose")
			{
				MeltaRo.Utility.ConfigDB configdb=new MeltaRo.Utility.ConfigDB();
				MeltaRo.Utility.TemplateDB templatedb=new MeltaRo.Utility.TemplateDB();
				MeltaRo.Utility.TemplateDetails templatedetails=templatedb.GetTemplateDetials(int.Parse(dgTemplate.DataKeys[e.Item.ItemIndex].ToString()));
				configdb.UpdateConfigTemplate(templatedetails.Folder);
				//清除模板引用的标签cache
				RemoveAllCaches();
				Response.Write(WebUtils.ShowMsg("成功更新系统模板！"));
				Response.Write(WebUtils.Redirect("Template.aspx?Action=Manage"));
			}
		}
		/// <summary>
		/// Walks the whole application cache and removes each key that IncludeInList accepts. Each
		/// removal is wrapped in try, so one failure does not end the loop.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			// 删除ASP.NET的系统缓存
			while ( CacheEnum.MoveNext() )
			{
				try
				{
					if (IncludeInList(CacheEnum.Key.ToString()))
						Cache.Remove(CacheEnum.Key.ToString());
				}
				catch
				{}
			}
			// 更新页面缓存发布文件
			try
			{
				string CacheFile = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				FileStream fs = new FileStream(CacheFile, FileMode.Create, FileAccess.Write);
				BinaryWriter w = new BinaryWriter(fs);
				// BinaryWriter.Write(string) puts a length prefix before the text, so the file
				// holds the current time in that binary string form and changes on every call.
				w.Write(DateTime.Now.ToString());
				w.Close();
				fs.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Case-insensitive prefix test on the first 7 or 6 characters, e.g. "isapiwork" and
		/// "SystemX" return false, while "Sys" and "tagList" return true.
		/// </summary>
		private bool IncludeInList(string text)
		{
			bool temp;
			temp=string.Compare(text,0,"ISAPIWo",0,7,true)==0;
			if(!temp) temp=string.Compare(text,0,"System",0,6,true)==0 ;
			if(temp)
				return false;
			else
				return true;
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Template.aspx?Action=Manage");
		}
	}
}
