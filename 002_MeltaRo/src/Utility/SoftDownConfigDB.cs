/*
 * Loads and saves six download-site settings kept in softdown.config under the application's base
 * directory. The file is XML whose second top-level node must be named config in any case, and its
 * first child holds setting elements, each with a Name and a Value attribute. GetSoftDownConfig
 * copies matching values into a SoftDownConfigDetails, and UpdateSoftDownConfig overwrites the
 * same Value attributes and saves the file back, so both depend on this layout.
 */
using System;
using System.Xml;

namespace MeltaRo.Utility
{
    /// <summary>
    /// 软件下载配置类
    /// </summary>
    public class SoftDownConfigDetails
    {
        /// <summary>
        /// Plain holder for the six settings; a field stays null when the file has no matching
        /// entry.
        /// </summary>
        public string SiteName;
        public string LicenceType;
        public string SoftwareLanguage;
        public string SoftwareType;
        public string System;
        public string DefaultSystem;

        public SoftDownConfigDetails()
        { }
    }

    /// <summary>
    /// 更改下载配置信息
    /// </summary>
    public class SoftDownConfigDB
    {
        #region 从文件中得到下载配置信息
        /// <summary>
        /// 得到下载配置信息
        /// </summary>
        public SoftDownConfigDetails GetSoftDownConfig()
        {
            SoftDownConfigDetails softDownConfig = new SoftDownConfigDetails();

            // The path is built from the application's base directory, not from the current
            // working directory.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "files/localfiles/softdown.config";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            // Index 1 expects one node, such as an XML declaration, to come before the config
            // element.
            XmlNode rootNode = xmlDoc.ChildNodes[1];

            // If the element is not named config, no field is set and every value stays null.
            if (rootNode.Name.ToLower() == "config")
            {
                XmlNode settingsNode = rootNode.ChildNodes[0];
                foreach (XmlNode node in settingsNode)
                {
                    // Names match case-insensitively, so "SiteName" and "sitename" are the same.
                    // Each child must carry a Name attribute, and unknown names are ignored. When
                    // a name repeats, its last value wins.
                    switch (((XmlNode)node.Attributes["Name"]).Value.ToLower())
                    {
                        case "sitename":
                            softDownConfig.SiteName = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        case "licencetype":
                            softDownConfig.LicenceType = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        case "softwarelanguage":
                            softDownConfig.SoftwareLanguage = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        case "softwaretype":
                            softDownConfig.SoftwareType = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        case "system":
                            softDownConfig.System = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        case "defaultsystem":
                            softDownConfig.DefaultSystem = ((XmlNode)node.Attributes["Value"]).Value;
                            break;
                        default:
                            break;
                    }
                }
            }
            return softDownConfig;
        }
        #endregion

        #region 更新下载配置信息
        /// <summary>
        /// 更新下载配置信息
        /// </summary>
        /// <param name="siteName">下载站名称</param>
        /// <param name="licenceType">软件授权</param>
        /// <param name="softwareLanguage">软件语言</param>
        /// <param name="softwareType">软件类型</param>
        /// <param name="system">操作系统</param>
        /// <param name="defautlSystem">默认操作系统</param>
        public void UpdateSoftDownConfig(string siteName, string licenceType, string softwareLanguage, string softwareType,
            string system, string defautlSystem)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "files/localfiles/softdown.config";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            // Uses the same layout as GetSoftDownConfig: the second top-level node, then its first
            // child.
            XmlNode rootNode = xmlDoc.ChildNodes[1];
            if (rootNode.Name.ToLower() == "config")
            {
                XmlNode settingsNode = rootNode.ChildNodes[0];
                foreach (XmlNode node in settingsNode)
                {
                    // Only Value attributes of entries already in the file are replaced; a setting
                    // missing from the file is not added.
                    switch (((XmlNode)node.Attributes["Name"]).Value.ToLower())
                    {
                        case "sitename":
                            ((XmlNode)node.Attributes["Value"]).Value = siteName;
                            break;
                        case "licencetype":
                            ((XmlNode)node.Attributes["Value"]).Value = licenceType;
                            break;
                        case "softwarelanguage":
                            ((XmlNode)node.Attributes["Value"]).Value = softwareLanguage;
                            break;
                        case "softwaretype":
                            ((XmlNode)node.Attributes["Value"]).Value = softwareType;
                            break;
                        case "system":
                            ((XmlNode)node.Attributes["Value"]).Value = system;
                            break;
                        case "defaultsystem":
                            ((XmlNode)node.Attributes["Value"]).Value = defautlSystem;
                            break;
                        default:
                            break;
                    }
                }
            }
            // The document is saved even when the config check fails, in which case it is written
            // back unchanged.
            xmlDoc.Save(filePath);
        }
        #endregion
    }
}
