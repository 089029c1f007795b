/*
 * Manages site templates, with the mode taken from the Action query value. "Manage" lists the
 * templates in dgTemplate. "Add" and "Modify" show a form where a folder name is checked against
 * the template directory and its settings.xml is read for the name, description and preview image.
 * btnSave_Click stores the entry through TemplateDB. The grid's Choose command makes a template
 * current through ConfigDB, then clears cached items and rewrites allpages.txt. IsTemplate starts
 * hidden and becomes visible once template info has been read.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Data.SqlClient;

using MeltaRo.Interface;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.IO;

namespace MeltaRo.Manage
{
    public partial class Template : AdminBase
    {
        /// <summary>
        /// Style text that starts hidden; btnGetTemInfo_Click replaces it after settings.xml is
        /// read.
        /// </summary>
        public string IsTemplate = "style='display:none'";
        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckPower(CurrentAdmin.Powers.Template);

            if (!Page.IsPostBack)
            {
                if (Request.QueryString["Action"] != null)
                {
                    // Any other Action leaves the label empty and shows neither the list nor the
                    // details.
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Manage":
                            this.lblAction.Text = "模板管理";
                            BindTemplates();
                            break;
                        case "Add":
                            this.lblAction.Text = "模板添加";
                            break;
                        case "Modify":
                            this.lblAction.Text = "修改模板";
                            // Modify needs a numeric TemplateID in the query string; int.Parse
                            // throws otherwise.
                            int iTemplateID = int.Parse(Request.QueryString["TemplateID"].Trim());
                            TemplateDB templateDB = new TemplateDB();
                            TemplateDetails templateDetails = templateDB.GetTemplateDetials(iTemplateID);
                            this.txtFolder.Text = templateDetails.Folder;
                            this.txtTName.Text = templateDetails.Name;
                            SetTemplateInfo(templateDetails.Folder);
                            break;
                    }
                }
            }
        }

        private void BindTemplates()
        {
            TemplateDB templateDB = new TemplateDB();
            SqlDataReader dataReader = templateDB.GetTemplates();
            this.dgTemplate.DataSource = dataReader;
            this.dgTemplate.DataBind();
            // The reader is closed right after DataBind, which has already read every row.
            dataReader.Close();

            // Items exist only after DataBind, so the hover attributes are added afterwards.
            for (int i = 0; i < dgTemplate.Items.Count; i++)
            {
                this.dgTemplate.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                this.dgTemplate.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

        private void SetTemplateInfo(string folderName)
        {
            // An empty folder name skips the lookup, leaving the description and image blank.
            if (folderName != "")
            {
                // The path is the application base directory, plus the VirtualDir setting, plus
                // "Template/" and the folder name.
                string dirPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
                if (Directory.Exists(dirPath) == false)
                {
                    Utils.ShowMsg2(this, "该文件夹不在模板目录，请检查");
                    return;
                }

                string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";

                if (File.Exists(xmlFilePath) == false)
                {
                    Utils.ShowMsg2(this, "该模板配置文件不存在，请检查");
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, loading the file fetches no external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlFilePath);
                // Index 1 is taken as the root element, which holds when an XML declaration sits
                // at index 0. A file without one has no second node.
                XmlNode xmlData = xmlDoc.ChildNodes[1];
                foreach (XmlNode xmlChildNode in xmlData.ChildNodes)
                {
                    // Only the first "template" node counts, matched without regard to case. Its
                    // description and image attributes must exist, or .Value throws.
                    if (xmlChildNode.Name.ToLower() == "template")
                    {
                        this.lblDescription.Text = xmlChildNode.Attributes["description"].Value;

                        string image = xmlChildNode.Attributes["image"].Value;
                        this.imgTemplateImage.ImageUrl = image.ToLower().StartsWith("http://") ? image : "/" + ShopFolder + "Template/" + folderName + "/" + image;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The current folder is read from TemplateSettingDB on every call, and the match ignores
        /// case.
        /// </summary>
        public string IsCurrentTemplate(string folder)
        {
            TemplateSettingDB configDB = new TemplateSettingDB();
            string currFolderStr = configDB.GetCurrentTemplateFolder();
            if (currFolderStr.ToLower() == folder.ToLower())
            {
                return "<img src='images/publish_True.png' border=0>";
            }
            else
            {
                return "";
            }
        }

        #region Web Form 设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.dgTemplate.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_DeleteCommand);
            this.dgTemplate.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgTemplate_ItemCommand);
        }
        #endregion

        protected void dgTemplate_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            TemplateDB templateDB = new TemplateDB();
            // The row's DataKeys entry holds the template ID, and the grid is rebound afterwards
            // so the deleted row disappears.
            templateDB.DeleteTemplate(int.Parse(this.dgTemplate.DataKeys[e.Item.ItemIndex].ToString()));
            BindTemplates();
        }

        protected void btnGetTemInfo_Click(object sender, EventArgs e)
        {
            // The back URL keeps the current Action and TemplateID, for example
            // "Template.aspx?Action=Modify&TemplateID=3".
            string pastAction = "";
            string pastTempID = "";
            if (Request.QueryString["Action"] != null)
            {
                pastAction = "?Action=" + Request.QueryString["Action"];
            }
            if (Request.QueryString["TemplateID"] != null)
            {
                pastTempID = "&TemplateID=" + Request.QueryString["TemplateID"];
            }

            string backToUrl = "Template.aspx" + pastAction + pastTempID;
            // This test uses the untrimmed text, so a whitespace-only entry passes it, trims to
            // empty, and skips the block below.
            if (this.txtFolder.Text == "")
            {
                Response.Write(Utils.ShowMsg("文件名必须提供"));
                Response.Write(Utils.Redirect(backToUrl));
                return;
            }

            string folderName = this.txtFolder.Text.Trim();
            if (folderName != "")
            {
                string dirPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
                if (Directory.Exists(dirPath) == false)
                {
                    Response.Write(Utils.ShowMsg("该文件夹不在模板目录，请检查"));
                    Response.Write(Utils.Redirect(backToUrl));
                    return;
                }

                string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";

                if (File.Exists(xmlFilePath) == false)
                {
                    Response.Write(Utils.ShowMsg("该模板配置文件不存在，请检查"));
                    Response.Write(Utils.Redirect(backToUrl));
                    return;
                }

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlFilePath);
                XmlNode xmlData = xmlDoc.ChildNodes[1];
                foreach (XmlNode xmlChildNode in xmlData.ChildNodes)
                {
                    if (xmlChildNode.Name.ToLower() == "template")
                    {
                        // Unlike SetTemplateInfo, this also fills the name box from the XML so the
                        // admin can keep or edit it.
                        this.txtTName.Text = xmlChildNode.Attributes["name"].Value;
                        this.lblDescription.Text = xmlChildNode.Attributes["description"].Value;

                        string image = xmlChildNode.Attributes["image"].Value;
                        this.imgTemplateImage.ImageUrl = image.ToLower().StartsWith("http://") ? image : "/" + ShopFolder + "Template/" + folderName + "/" + image;
                        break;
                    }
                }

                // The details area is revealed only after a folder has been validated.
                IsTemplate = "style='display:'''";
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            string pastAction = "";
            string pastTempID = "";
            if (Request.QueryString["Action"] != null)
            {
                pastAction = "?Action=" + Request.QueryString["Action"];
            }
            if (Request.QueryString["TemplateID"] != null)
            {
                pastTempID = "&TemplateID=" + Request.QueryString["TemplateID"];
            }

            string backToUrl = "Template.aspx" + pastAction + pastTempID;
            if (this.txtFolder.Text == "")
            {
                Response.Write(Utils.ShowMsg("文件名必须提供"));
                Response.Write(Utils.Redirect(backToUrl));
                return;
            }

            string folderName = this.txtFolder.Text.Trim();
            if (folderName != "")
            {
                string dirPath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName;
                if (Directory.Exists(dirPath) == false)
                {
                    Response.Write(Utils.ShowMsg("该文件夹不在模板目录，请检查"));
                    Response.Write(Utils.Redirect(backToUrl));
                    return;
                }

                string xmlFilePath = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";

                if (File.Exists(xmlFilePath) == false)
                {
                    Response.Write(Utils.ShowMsg("该模板配置文件不存在，请检查"));
                    Response.Write(Utils.Redirect(backToUrl));
                    return;
                }
            }
            TemplateDB templateDB = new TemplateDB();
            // Only Add and Modify save anything; any other Action falls through without writing.
            switch (Request.QueryString["Action"].Trim())
            {
                case "Add":
                    if (this.txtTName.Text == "")
                    {
                        Response.Write(Utils.ShowMsg("模板名称必须提供"));
                        Response.Write(Utils.Redirect("Template.aspx?Action=Add"));
                        return;
                    }
                    // Duplicates are detected by folder name, not by template name.
                    if (templateDB.IsTemplateExist(folderName))
                    {
                        Response.Write(Utils.ShowMsg("该模板已经添加，请检查"));
                        Response.Write(Utils.Redirect("Template.aspx?Action=Add"));
                        return;
                    }
                    templateDB.AddTemplate(this.txtTName.Text.Trim(), folderName, 1);
                    // Response.Redirect ends the request, so the break below is not reached after
                    // a successful add.
                    Response.Redirect("Template.aspx?Action=Add");
                    break;
                case "Modify":
                    if (this.txtTName.Text == "")
                    {
                        Response.Write(Utils.ShowMsg("模板名称必须提供"));
                        Response.Write(Utils.Redirect(backToUrl));
                        return;
                    }
                    // Modify trusts the TemplateID from the query string and does not re-check for
                    // duplicate folders.
                    templateDB.UpdateTemplate(int.Parse(Request.QueryString["TemplateID"].Trim()), this.txtTName.Text.Trim(), folderName, 1);
                    Response.Redirect("Template.aspx?Action=Manage");
                    break;
            }
        }

        protected void dgTemplate_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Preview")
            {
                // Preview writes only the row index into the response.
                Response.Write(e.Item.ItemIndex.ToString());
                return;
            }
            if (e.CommandName == "Choose")
            {
                ConfigDB configDB = new ConfigDB();
                TemplateDB templateDB = new TemplateDB();
                // The row's DataKeys entry gives the template ID, and that template's folder is
                // stored as the active one.
                configDB.UpdateConfigTemplate(templateDB.GetTemplateDetials(int.Parse(this.dgTemplate.DataKeys[e.Item.ItemIndex].ToString())).Folder);
                // Cached items are cleared so pages built with the previous template are not
                // served again.
                RemoveAllCaches();
                Response.Write(Utils.ShowMsg("成功更新系统模板！"));
                Response.Write(Utils.Redirect("Template.aspx?Action=Manage"));
            }
        }

        private void RemoveAllCaches()
        {
            // Each key is checked on its own, and a failure on one entry is swallowed so the rest
            // are still processed.
            System.Collections.IDictionaryEnumerator en = Cache.GetEnumerator();
            while (en.MoveNext())
            {
                try
                {
                    if (IncludeInList(en.Key.ToString()))
                    {
                        Cache.Remove(en.Key.ToString());
                    }
                }
                catch { }
            }

            //清除静态页面
            try
            {
                string cacheFile;
                // The file lives under the CachePath setting. The current time is written into it,
                // and any failure is ignored.
                cacheFile = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                FileStream fs = new FileStream(cacheFile, FileMode.OpenOrCreate, FileAccess.Write);
                BinaryWriter sw = new BinaryWriter(fs);
                sw.Write(DateTime.Now.ToString());
                sw.Close();
                fs.Close();
            }
            catch { }
        }

        private bool IncludeInList(string text)
        {
            // The first 7 or 6 characters are compared without regard to case. For example,
            // "System.Web.X" is kept, and "ProductList" returns true and is removed.
            if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
                return false;
            else if (String.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;
            else
                return true;
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel always goes back to the template list, whatever the current Action is.
            Response.Redirect("Template.aspx?Action=Manage");
        }
    }
}
