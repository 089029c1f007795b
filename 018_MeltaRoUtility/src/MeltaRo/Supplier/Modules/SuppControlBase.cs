/*
 * Base for supplier-area user controls. It supplies the system configuration, the ShopFolder
 * setting, localized text read from a per-culture Resources.xml, and the logged-in supplier from
 * session state. GetResourceString loads the culture's XML file once, keeps it in the ASP.NET
 * cache, and scans it on each call. CurrentSupplier reads the same "CurrentSupplier" session entry
 * that SupplierBase pages read.
 */
namespace MeltaRo.Supplier.Modules
{
    using System;
    using System.Collections;
    using System.Configuration;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Caching;
    using System.Web.UI;
    using System.Xml;
    using MeltaRo.Entity;
    using MeltaRo.Utility;

    public class SuppControlBase : System.Web.UI.UserControl
    {
        /// <summary>
        /// Filled by a ConfigDB call each time a control instance is constructed.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new ConfigDB().GetSystemConfig();
        public string ShopFolder = ConfigurationSettings.AppSettings["ShopFolder"];

        public string GetResourceString(string name)
        {
            CultureInfo currentCulture = CultureInfo.CurrentCulture;
            string resourceText = "";
            // The cache key holds the culture name, e.g. "Resourcezh-CN". Its value is a Hashtable
            // that maps that same name to the loaded XmlDocument.
            Hashtable hashtable = (Hashtable) HttpContext.Current.Cache["Resource" + currentCulture.Name];
            if (hashtable == null)
            {
                hashtable = new Hashtable();
                string path = System.AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/" + currentCulture.Name + "/Resources.xml";
                // A culture without its own file falls back to the zh-cn file under the shop
                // folder.
                if (!File.Exists(path))
                {
                    path = System.AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["ShopFolder"] + "Languages/zh-cn/Resources.xml";
                }
                XmlDocument document = new XmlDocument();
                try
                {
                    document.Load(path);
                }
                catch
                {
                    // If loading from the shop folder throws, the same culture-then-zh-cn lookup
                    // is repeated under the VirtualDir folder. A second failure propagates to the
                    // caller.
                    string virtualDir = ConfigurationSettings.AppSettings["VirtualDir"];
                    path = System.AppDomain.CurrentDomain.BaseDirectory + virtualDir + "Languages/" + currentCulture.Name + "/Resources.xml";
                    if (!File.Exists(path))
                    {
                        path = System.AppDomain.CurrentDomain.BaseDirectory + virtualDir + "Languages/zh-cn/Resources.xml";
                    }
                    document.Load(path);
                }
                hashtable.Add(currentCulture.Name, document);
                // The entry depends on the file that was actually loaded, with forward slashes
                // turned into backslashes, so editing that file evicts it. 0x1e gives a sliding
                // expiry of 30 minutes with no absolute limit.
                HttpContext.Current.Cache.Add("Resource" + currentCulture.Name, hashtable, new CacheDependency(path.Replace("/", @"\")), DateTime.MaxValue, new TimeSpan(0, 0x1e, 0), CacheItemPriority.High, null);
            }
            XmlDocument resourceDocument = hashtable[currentCulture.Name] as XmlDocument;
            // Entries are searched among the children of the document's second child node, index
            // 1.
            XmlNode node = resourceDocument.ChildNodes[1];
            foreach (XmlNode item in node.ChildNodes)
            {
                // Comment nodes are skipped. Keys match case-insensitively on the name attribute,
                // and the first match wins.
                if ((item.NodeType != XmlNodeType.Comment) && (item.Attributes["name"].Value.ToLower() == name.ToLower()))
                {
                    string input = item.InnerText;
                    // Each run of line breaks and each run of tabs becomes one space, e.g.
                    // "a\r\n\tb" becomes "a  b" with two spaces.
                    input = Regex.Replace(input, @"[\r\n]+", " ", RegexOptions.IgnoreCase);
                    input = Regex.Replace(input, @"[\t]+", " ", RegexOptions.IgnoreCase);
                    resourceText = input;
                    break;
                }
            }
            // With no match, or a match whose text is empty, the name of the container node is
            // returned instead of any text for the key.
            if (resourceText == "")
            {
                resourceText = resourceDocument.ChildNodes[1].Name;
            }
            return resourceText;
        }

        public MeltaRo.Entity.ShopAdminDetail CurrentSupplier
        {
            get
            {
                // Returns null when no supplier is logged in, so callers check before using the
                // result.
                if (HttpContext.Current.Session["CurrentSupplier"] != null)
                {
                    return (MeltaRo.Entity.ShopAdminDetail) HttpContext.Current.Session["CurrentSupplier"];
                }
                return null;
            }
        }
    }
}
