/*
 * Holds three helpers. MeltaRoParam turns a name and a value into name=value text, either raw or
 * URL-encoded, joining an array value's elements with commas, and it sorts by name. Resource loads
 * the name-attributed children of one XML node from a per-culture language file into a Hashtable
 * keyed by lowercased names, and shares that table through the ASP.NET cache under the tag name
 * plus "Resource". MeltaRoXmlHelper wraps XmlSerializer for files and strings. A Resource needs
 * its file name, and for caching its tag name, set before LoadNode runs; the two-argument
 * constructor sets them in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Web;
using System.Xml;

namespace MeltaRo.Common
{
    /// <summary>
    /// 参数类
    /// </summary>
    public class MeltaRoParam : IComparable
    {
        /// <summary>
        /// The constructor is protected, so instances come only from the static Add factory or from
        /// subclasses. value must be non-null, because Value and EncodedValue call its ToString.
        /// </summary>
        protected MeltaRoParam(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        private string name;
        public string Name
        {
            get { return name; }
        }

        private object value;
        public string Value
        {
            // An array is flattened by ConvertArrayToString, so new int[]{1,2,3} reads as "1,2,3";
            // any other value uses its own ToString.
            get { return (value is Array) ? ConvertArrayToString(value as Array) : value.ToString(); }
        }

        public string EncodedValue
        {
            // Encoding happens after the elements are joined, so the separating commas are
            // URL-encoded along with the element text.
            get { return (value is Array) ? HttpUtility.UrlEncode(ConvertArrayToString(value as Array)) : HttpUtility.UrlEncode(value.ToString()); }
        }

        public override string ToString()
        {
            return string.Format("{0}={1}", Name, Value);
        }

        public string ToEncodedString()
        {
            // Only the value part is encoded and Name is written as is, so a name q with value "a
            // b" gives q=a+b.
            return string.Format("{0}={1}", Name, EncodedValue);
        }

        public static MeltaRoParam Add(string name, object value)
        {
            return new MeltaRoParam(name, value);
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Anything that is not a MeltaRoParam, null included, sorts before this one; otherwise
            // the order is the culture-sensitive comparison of the two names.
            if (!(obj is MeltaRoParam))
                return -1;
            return name.CompareTo((obj as MeltaRoParam).name);
        }

        #endregion

        private static string ConvertArrayToString(Array a)
        {
            StringBuilder sb = new StringBuilder();

            // An empty array gives an empty string, and every element must be non-null because its
            // ToString is called.
            for (int i = 0; i < a.Length; i++)
            {
                if (i > 0) sb.Append(",");
                sb.Append(a.GetValue(i).ToString());
            }

            return sb.ToString();
        }
    }

    public class Resource
    {
        private Hashtable configTable;  //读取的数据存储的临时表

        private string configFileName;  //如果想要读取的xml文档的名称相同，则使用此属性进行重新设置
        public string ConfigFileName
        {
            get { return configFileName; }
            // Stores a full path, not the given name. With culture en-US and value "site.xml" it
            // becomes the application base directory + Utils.ShopFolder +
            // "Languages/en-US/site.xml". The getter returns that full path, so assigning the
            // getter's result back prefixes it a second time.
            set { configFileName = AppDomain.CurrentDomain.BaseDirectory + Utils.ShopFolder + "Languages/" + System.Globalization.CultureInfo.CurrentCulture.Name + "/" + value; }
        }

        private string configTagName;   //如果想要读取的xml文档中的根节点的名称相同，则使用此属性进行重新设置
        public string ConfigTagName { get { return configTagName; } set { configTagName = value; } }

        public Hashtable ConfigTable
        {
            get { return configTable; }
            set { configTable = value; }
        }

        #region// constructor
        /// <summary>
        /// 语言资源类
        /// </summary>
        /// <param name="tagname">缓存名称</param>
        /// <param name="filename">资源文件名称</param>
        public Resource(string tagname, string filename)
        {
            // The file name and tag must be set before the cache lookup, because the tag forms the
            // cache key and LoadSubNode uses both values when it caches.
            ConfigFileName = filename;
            ConfigTagName = tagname;
            // A cache hit reuses the cached Hashtable object itself, so every Resource built with
            // the same tag shares one table. tagname only names the cache entry; on a miss the
            // children of the file's root element are loaded.
            if (HttpContext.Current.Cache[ConfigTagName + "Resource"] != null)
            {
                ConfigTable = (Hashtable)HttpContext.Current.Cache[ConfigTagName + "Resource"];
            }
            else
            {
                this.LoadAll(null);
            }
        }


        ///<summary>
        ///构造函数
        ///</summary>
        public Resource()
        {
        }
        #endregion

        public string this[object key]
        {
            get
            {
                // Keys were lowercased when loaded and this lookup does not lowercase, so callers
                // must pass lowercase keys. The raw entry, null when absent, goes to Utils.Parse
                // with an empty-string default.
                return Utils.Parse<string>(ConfigTable[key], "");
            }
        }

        /// <summary> 
        /// 删除指定类型实例
        /// </summary>
        public void Clear()
        {
            // Empties the table in place, which also empties the cached table seen by other
            // instances with the same tag. ConfigTable must already be set.
            this.configTable.Clear();
        }

        /// <summary>
        /// 将节点的子节点读入配置表并缓存
        /// </summary>
        /// <param name="node">由XmlDocument转入的节点</param>
        private void LoadSubNode(XmlNode node)
        {
            string key = string.Empty;
            string val = string.Empty;
            try
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // Comment children are skipped, and every other child must carry a name
                    // attribute.
                    if (childNode.NodeType == XmlNodeType.Comment) continue;
                    if (childNode.Attributes["name"] != null)
                    {
                        key = childNode.Attributes["name"].Value.ToLower();
                        val = childNode.InnerText;
                        // Runs of line breaks, and then runs of tabs, each collapse to one space,
                        // so "a\r\n  b" becomes "a   b".
                        val = System.Text.RegularExpressions.Regex.Replace(val, @"[\r\n]+", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        val = System.Text.RegularExpressions.Regex.Replace(val, @"[\t]+", " ", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        // A repeated name replaces the earlier entry, so the last occurrence in
                        // the node wins.
                        if (configTable[key] != null)
                        {
                            configTable.Remove(key);
                        }
                        configTable.Add(key, val);
                    }
                    else
                    {
                        throw new Exception(childNode.InnerText + "未设置name属性");
                    }
                }
            }
            catch
            {
                // Every failure inside the loop, including the missing-name one above, surfaces as
                // this message. It names the last key read, or an empty key if the first child
                // failed.
                throw new Exception(key + "的下一节点格式错误");
            }
            // The table is cached with a dependency on the language file (slashes turned to
            // backslashes) and a 30-minute sliding expiry. DateTime.MaxValue equals
            // Cache.NoAbsoluteExpiration, so there is no absolute expiry. Cache.Add keeps an
            // existing entry under the same key rather than replacing it.
            HttpContext.Current.Cache.Add(ConfigTagName + "Resource", configTable, new System.Web.Caching.CacheDependency(ConfigFileName.Replace("/", "\\")), DateTime.MaxValue, new TimeSpan(0, 0, 30, 0), System.Web.Caching.CacheItemPriority.High, null);
        }

        public void LoadNode(string nodeName, string attribName, string attribValue)
        {
            XmlDocument doc;
            if (null != configFileName)
            {
                doc = new XmlDocument();
                // With a null resolver, external resources that the document references are not
                // fetched.
                doc.XmlResolver = null;
                try
                {
                    doc.Load(configFileName);
                }
                catch (Exception e)
                {
                    throw new Exception("Error when load config: " + configFileName + e.Message, e);
                }
            }
            else
            {
                throw new Exception("Error: cannot load config");
            }
            // The table is created only once, so repeated LoadNode calls merge their entries into
            // the same table.
            if (null == configTable) { configTable = new Hashtable(); }
            string xPath = null;
            // With no node name the root element is selected. A node name without an attribute
            // value selects //root/name. With all three, ("section", "id", "home") builds
            // //root/section[@id='home'].
            if (null == nodeName) { xPath = "//root"; }
            else
            {
                if (null == attribValue)
                {
                    xPath = "//root/" + nodeName;
                }
                else
                {
                    StringBuilder strPath = new StringBuilder();
                    strPath.Append("//root/");
                    strPath.Append(nodeName);
                    strPath.Append("[@");
                    strPath.Append(attribName);
                    strPath.Append("='");
                    strPath.Append(attribValue);
                    strPath.Append("']");
                    xPath = strPath.ToString();
                }
            }
            // Only the first matching node is loaded.
            XmlNode rootNode = doc.SelectSingleNode(xPath);
            if (null != rootNode)
            {
                LoadSubNode(rootNode);
            }
            else
            {
                throw new Exception("Cannot find node " + xPath);
            }
        }

        public void LoadAll(string tagName)
        {
            // A null tagName loads the root element's children; a non-null one is treated as a
            // child node name under root.
            LoadNode(tagName, null, null);
        }
    }

    public class MeltaRoXmlHelper
    {
        /// <summary>
        /// 还原XML，读取文件
        /// </summary>
        /// <typeparam name="T">根节点类</typeparam>
        /// <param name="XmlFilePath">该类的Xml档案<注意：要完整的路径，如：d:/a.xml></param>
        /// <returns>还原出来的类对象</returns>
        public static T DeserializeFile<T>(string XmlFilePath)
        {
            try
            {
                // T needs a public parameterless constructor for this call, and the instance made
                // here is replaced by the deserialized result.
                T t = Activator.CreateInstance<T>();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(XmlFilePath);
                // As in Resource.LoadNode, external entities and DTDs referenced by the file are
                // not fetched.
                xmlReader.XmlResolver = null;
                t = (T)serializer.Deserialize(xmlReader);
                xmlReader.Close();
                return t;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 还原XML，读取xml字符串
        /// </summary>
        /// <typeparam name="T">根节点类</typeparam>
        /// <param name="xmlString">该类的Xml档案</param>
        /// <returns>还原出来的类对象</returns>
        public static T DeserializeString<T>(string xmlString)
        {
            try
            {
                T t = Activator.CreateInstance<T>();
                // The serializer is built from the runtime type of the created instance, which for
                // a class is T itself.
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(t.GetType());
                // The string is read as text, so no byte encoding or declared encoding applies.
                System.IO.StringReader stream = new System.IO.StringReader(xmlString);
                t = (T)serializer.Deserialize(stream);
                return t;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 序列化为XML
        /// </summary>
        /// <typeparam name="T">当前数据类</typeparam>
        /// <param name="obj">当前数据类对象</param>
        /// <returns></returns>
        public static string SerializeString<T>(T obj)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(T));
                System.Xml.Serialization.XmlSerializerNamespaces xss = new System.Xml.Serialization.XmlSerializerNamespaces();
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                xs.Serialize(ms, obj, xss);
                // Bytes are decoded as UTF-8, matching what the serializer writes, without a
                // leading byte-order mark.
                string s = System.Text.Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF');
                return s;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
