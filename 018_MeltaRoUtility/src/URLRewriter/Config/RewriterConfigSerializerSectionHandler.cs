/*
 * Turns the rewriter's configuration section XML into a RewriterConfiguration object for the .NET
 * configuration system.
 */
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace URLRewriter.Config
{
	/// <summary>
	/// A serialization section handler for the config file.
	/// </summary>
	public class RewriterConfigSerializerSectionHandler : IConfigurationSectionHandler
	{
		#region IConfigurationSectionHandler Members

		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(RewriterConfiguration));
			// The parent and context arguments are ignored; only the section node is read.
			return serializer.Deserialize(new XmlNodeReader(section));
		}

		#endregion
	}
}
