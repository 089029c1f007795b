/*
 * Deserialized root of the RewriterConfig section, exposing its rewrite rules. GetConfig puts the
 * section into the ASP.NET cache under RewriterConfig when it is absent and reads it from there,
 * so it needs a current HttpContext.
 */
using System.Xml.Serialization;
using System.Configuration;

namespace URLRewriter.Config
{
	[System.Serializable]
	[XmlRoot("RewriterConfig")]
	public class RewriterConfiguration
	{
		private RewriterRuleCollection rules;

		public static RewriterConfiguration GetConfig() 
		{
			if ( System.Web.HttpContext.Current.Cache["RewriterConfig"] == null )
					System.Web.HttpContext.Current.Cache.Insert("RewriterConfig", System.Configuration.ConfigurationSettings.GetConfig("RewriterConfig"));

			return ((RewriterConfiguration)(System.Web.HttpContext.Current.Cache["RewriterConfig"]));
		}

		public RewriterRuleCollection Rules
		{
			get{return rules;}
			set{rules=value;}
		}

	}

	
}
