using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;
using System.Web;
using System.Web.Caching;

namespace URLRewriter.Config
{
	/// <summary>
	/// Section handler for the RewriterConfiguration
	/// </summary>
	public class RewriterConfigSerializerSectionHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// Deserializes the configuration section into a RewriterConfiguration.
		/// </summary>
		public object Create( object parent, object configContext, XmlNode section )
		{
			// The XmlRoot name "RewriterConfig" must match the section element for deserialization
			// to succeed.
			XmlSerializer ser = new XmlSerializer( typeof( RewriterConfiguration ) );
			return ser.Deserialize( new XmlNodeReader( section ) );
		}
	}

	/// <summary>
	/// Rewriter configuration class.
	/// </summary>
	[Serializable]
	[XmlRoot("RewriterConfig")]
	public class RewriterConfiguration
	{
		private RewriterRuleCollection rules;


		/// <summary>
		/// Get values from configuration file, these values are cache dependent for the length of the app (file).
		/// </summary>
		/// <returns></returns>
		public static RewriterConfiguration GetConfig() 
		{
			// Loaded once and cached without a dependency or expiry. Configuration edits take
			// effect only after the entry is evicted or the application restarts.
			if ( HttpContext.Current.Cache["RewriterConfig"] == null )
				HttpContext.Current.Cache.Insert("RewriterConfig", ConfigurationSettings.GetConfig("RewriterConfig"));

			return (RewriterConfiguration)HttpContext.Current.Cache["RewriterConfig"];
		}

		/// <summary>
		/// Collection of rules to apply against the Request.Path.
		/// </summary>
		public RewriterRuleCollection Rules 
		{ 
			get{ return this.rules; }
			set{ this.rules = value; }
		}

	}
	/// <summary>
	/// Individual Rule Class
	/// </summary>
	[Serializable]
	public class RewriterRule
	{
		private string lookFor;
		/// <summary>
        /// Url的原地址
		/// </summary>
		public string LookFor
		{
			get { return lookFor; }
			set	{ lookFor = value; }
		}

		private string sendTo;
		/// <summary>
		///  Url的映射地址
		/// </summary>
		public string SendTo
		{
			get { return sendTo; }
			set	{ sendTo = value; }
		}
	}

	/// <summary>
	/// Rule collection.
	/// </summary>
	[Serializable]
	public class RewriterRuleCollection : CollectionBase
	{
		/// <summary>
		/// 添加规则.
		/// </summary>
		/// <param name="r"></param>
		public virtual void Add( RewriterRule r )
		{
			// Rules keep the order they are added in, which is document order when deserialized.
			InnerList.Add( r );
		}

		/// <summary>
		/// 获取或设置集合中的规则.
		/// </summary>
		public RewriterRule this[int index]
		{
			get
			{
				return (RewriterRule)InnerList[index];
			}
			
			set
			{
				InnerList[index] = value;
			}
		}
	}
}
