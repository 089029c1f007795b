/*
 * Works out which template folder the site uses from the Config table and returns a
 * TemplateSettings object for it, cached per folder in the ASP.NET cache. The parameterless
 * GetTemplateSettings reads the folder and returns the cached object if there is one. Otherwise it
 * builds the object with the folder overload and caches it, tied to that folder's settings.xml
 * file. Only Name, Folder, Image, Description and StyleFilePath are filled; TransferFiles,
 * CssItems and PicItems stay null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Web;
using System.Web.Caching;

namespace MeltaRo.Utility
{
	/// <summary>
	/// TemplateSettings 的摘要说明
	/// </summary>
	public class TemplateSettings
	{
		/// <summary>
		/// 模板目录名字
		/// </summary>
		public string Folder;

		/// <summary>
		/// 模板显示名字
		/// </summary>
		public String Name;

		/// <summary>
		/// 模板截图
		/// </summary>
		public String Image;

		/// <summary>
		/// 模板描述
		/// </summary>
		public String Description;

		/// <summary>
		/// 文件对照
		/// </summary>
		public TransFile TransferFiles;

		/// <summary>
		/// CSS文件路径，如默认：Template/「模板目录」/style.css
		/// </summary>
		public String StyleFilePath;

		/// <summary>
		/// CSS编辑项
		/// </summary>
		public CssItem CssItems;

		/// <summary>
		/// 图片编辑项
		/// </summary>
		public PicItem PicItems;
	}

	/// <summary>
	/// TemplateSettingDB 的摘要说明
	/// </summary>
	public class TemplateSettingDB
	{
		/// <summary>
		/// 根据配置获取当前模板文件夹
		/// </summary>
		/// <returns>当前模板文件夹</returns>
		public string GetCurrentTemplateFolder()
		{
			// Reads the TemplateFolder column of the Config row with ConfigID 1; ToString throws
			// if that row is missing.
			string strSql = "SELECT TemplateFolder FROM Config WHERE	ConfigID = 1";
			return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
		}
		/// <summary>
		/// 获取模板参数
		/// </summary>
		/// <returns>当前模板的参数</returns>
		public TemplateSettings GetTemplateSettings()
		{
			TemplateSettings tmp = new TemplateSettings();
			// The folder is looked up on every call, even on a cache hit, so a change in Config
			// switches to a different cache entry at once.
			string TemplateFolder = GetCurrentTemplateFolder();

			// The cache key includes the folder, so folder Blue uses TemplateSettingsBlue;
			// HttpContext.Current must exist, so this works only inside a request.
			if (HttpContext.Current.Cache["TemplateSettings" + TemplateFolder] != null)
				tmp = (TemplateSettings)HttpContext.Current.Cache["TemplateSettings" + TemplateFolder];
			else
			{
				tmp = GetTemplateSettings(TemplateFolder);
				// Path to the folder's settings.xml under the application base directory and the
				// VirtualDir app setting; forward slashes are turned into backslashes for the file
				// dependency.
				string strFile = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + "Template/" + TemplateFolder + "/settings.xml";
				// The entry is dropped when settings.xml changes or after 30 minutes without
				// access (sliding expiration), and has high priority under memory pressure; Add
				// leaves any entry already stored under the key in place.
				HttpContext.Current.Cache.Add("TemplateSettings" + TemplateFolder,tmp, new CacheDependency(strFile.Replace("/", "\\")), System.Web.Caching.Cache.NoAbsoluteExpiration, new System.TimeSpan(0, 0, 30, 0), System.Web.Caching.CacheItemPriority.High, null);
			}
			return tmp;
		}

		/// <summary>
		/// Derives every filled value from the folder name alone; for example, folder Blue gives
		/// Image template.jpg and StyleFilePath Template/Blue/style.css.
		/// </summary>
		public TemplateSettings GetTemplateSettings(string templateFolder)
		{
			TemplateSettings tmp = new TemplateSettings();
			tmp.Name = templateFolder;
			tmp.Folder = templateFolder;
			tmp.Image = "template.jpg";
			tmp.Description = templateFolder;
			tmp.StyleFilePath = "Template/" + templateFolder + "/style.css";

			return tmp;
		}
	}
}
