/*
 * Loads a per-culture Resources.xml from the Languages folder under the ShopFolder app setting and
 * looks up strings in it by their name attribute. The culture comes from the session key
 * cultureName and defaults to zh-cn, and a missing culture file falls back to the zh-cn file.
 * PrepareResource must run on the same instance before GetString, because GetString reads the
 * loaded document from the hashtable.
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.Web.SessionState;
using System.IO;
using System.Web;
using System.Web.UI;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// 本地化多语言加载类
	/// 文件名约定 Default代表默认语言，为了避免语言标记冲突，与Web.Config中的指定相关
	/// </summary>
	public class ResourceHelper2
	{
		private readonly string ROOT_PATH = "Languages/";//总目录
		private System.Collections.Hashtable _ResourceXmlDocs = null;  //语言集合
		/// <summary>
		/// The session is captured from the current HttpContext when the instance is created, so
		/// each instance is tied to the request that created it.
		/// </summary>
		private System.Web.SessionState.HttpSessionState session = System.Web.HttpContext.Current.Session;

		public ResourceHelper2(System.Web.UI.Page page)
		{
			
		}

		/// <summary>
		/// 根据请求提交的参数应用不同的语言
		/// </summary>
		protected System.Globalization.CultureInfo CurrentCulture
		{
			get
			{
				if(session["cultureName"] != null)
					return CultureInfo.CreateSpecificCulture(session["cultureName"].ToString());
				else
					return CultureInfo.CreateSpecificCulture("zh-cn");
			}
		}
		/// <summary>
		/// 加载语言
		/// </summary>
		public void PrepareResource()
		{
			if(_ResourceXmlDocs == null)
				_ResourceXmlDocs = new Hashtable();

			string path=System.AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+ROOT_PATH+CurrentCulture.Name+"/Resources.xml";//路径
			if(!File.Exists(path))
				path=System.AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+ROOT_PATH+"zh-cn/Resources.xml";	
			
			
			XmlDocument resourceXmlDoc = new XmlDocument();
			resourceXmlDoc.Load(path);
			// Hashtable.Add throws when the culture key is already present, so calling
			// PrepareResource twice on one instance for the same culture fails.
			_ResourceXmlDocs.Add(CurrentCulture.Name, resourceXmlDoc);
		}

		/// <summary>
		/// 获取字符串
		/// </summary>
		/// <returns>字符串</returns>
		public string GetString(string name)
		{
			CultureInfo current = CultureInfo.CurrentCulture;
			string ret = "";
			
			XmlDocument resource = _ResourceXmlDocs[CurrentCulture.Name] as XmlDocument;
			// The element is taken by position as the document's second child, which is the root
			// when an XML declaration comes first.
			XmlNode xmlNode = resource.ChildNodes[1];//选取配置节，Root
			foreach(XmlNode xmlSubNode in xmlNode.ChildNodes)
			{
				//Comment,product或是Element
				if (xmlSubNode.NodeType == XmlNodeType.Comment) 
					continue;
				// Names are matched case-insensitively; a non-comment child without a name
				// attribute makes this line throw.
				if (xmlSubNode.Attributes["name"].Value.ToLower() == name.ToLower())
				{
					string tempStr=xmlSubNode.InnerText;
					//解析换行
					tempStr=System.Text.RegularExpressions.Regex.Replace(tempStr,@"[\r\n]+"," ",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					//解析tab符号
					tempStr=System.Text.RegularExpressions.Regex.Replace(tempStr,@"[\t]+"," ",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					ret = tempStr;
					break ;
				}
			}

			// When no entry matches, or the matching entry's text is empty, the root element's
			// name is returned instead.
			if(ret == "")
				ret = (resource.ChildNodes[1]).Name;  //没找到输出Root节点

			return ret;
		}
	}
}
