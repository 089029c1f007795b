/*
 * Builds the settings for the active template. It reads the folder name from the Config row with
 * ConfigID 1, derives the settings from that name, and caches the result per folder in the ASP.NET
 * cache. The cache entry depends on that folder's settings.xml, so editing the file evicts it. It
 * also expires after 30 minutes without access. Only the name, folder, image, description and
 * style path are filled in.
 */
using System;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Web.Security;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class TemplateSettings
	{
		public string Folder; 
		public string Name;
		public string Image;
		public string Description;

        public TransFile TransferFiles;

        // style.css的路径
        public string StyleFilePath;

        // 相关颜色设置
        public CssItem CssItems;
        public PicItem PicItems;
	}

    /// <summary>
    /// TemplateSettingDB 的摘要说明
    /// </summary>
    public class TemplateSettingDB
    {
        public TemplateSettingDB()
        {
        }

        /// <summary>
        /// 获取模板设置获取当前模板文件夹名称
        /// </summary>
        /// <returns></returns>
        public string GetCurrentTemplateFolder()
        {
            // If no such row exists, the scalar is null and the ToString call throws.
            string strSql = "SELECT TemplateFolder FROM Config WHERE	ConfigID = 1";
            return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
        }

        /// <summary>
        /// 获取当前模板设置
        /// </summary>
        /// <returns></returns>
        public TemplateSettings GetTemplateSettings()
        {
            TemplateSettings settings = new TemplateSettings();
            // 获取当前模板文件夹名称
            string folderName = this.GetCurrentTemplateFolder();
            // 写缓存
            if (HttpContext.Current.Cache["TemplateSettings" + folderName] != null)
            {
                // The key includes the folder, for example "TemplateSettingsblue". A folder change
                // in Config therefore reads a different key, and the old entry stays until it
                // expires.
                settings = (TemplateSettings)HttpContext.Current.Cache["TemplateSettings" + folderName];
            }
            else
            {
                settings = GetTemplateSettings(folderName);
                // 如果settings.xml文件发生改变，同样用新的缓存
                System.AppDomain CurrentDomain = System.AppDomain.CurrentDomain;
                // For folder "blue" this is BaseDirectory + VirtualDir +
                // "Template/blue/settings.xml". The slashes are turned into backslashes for the
                // file dependency.
                string settingsFile = CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + folderName + "/settings.xml";
                //Cache
                HttpContext.Current.Cache.Add("TemplateSettings" + folderName, settings,
                    new System.Web.Caching.CacheDependency(settingsFile.Replace("/", "\\")), System.DateTime.MaxValue,
                    new TimeSpan(0, 30, 0), System.Web.Caching.CacheItemPriority.High, null);
            }
            // The cached instance is the same object on every hit, so changes made to it by one
            // caller are seen by all later requests.
            return settings;
        }

        /// <summary>
        /// 获取指定文件夹下的模板信息
        /// </summary>
        /// <param name="templateFolder"></param>
        /// <returns></returns>
        public TemplateSettings GetTemplateSettings(string templateFolder)
        {
            TemplateSettings settings = new TemplateSettings();
            // For folder "blue", Name and Description are "blue", Image is "template.jpg" and
            // StyleFilePath is "Template/blue/style.css".
            settings.Name = templateFolder;
            settings.Folder = templateFolder;
            settings.Image = "template.jpg";
            settings.Description = templateFolder;
            settings.StyleFilePath = "Template/" + templateFolder + "/style.css";

            return settings;
        }


    }
}
