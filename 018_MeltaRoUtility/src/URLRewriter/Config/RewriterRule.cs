/*
 * Pairs a LookFor string with a SendTo string as serializable get/set properties, with no checks
 * on either value.
 */
using System;

namespace URLRewriter.Config
{
	/// <summary>
	/// Summary description for RewriterRule.
	/// </summary>
	[Serializable]
	public class RewriterRule
	{
		private String lookFor;
		private String sendTo;

		public String LookFor
		{
			get{return lookFor;}
			set{lookFor = value;}
		}

		public String SendTo
		{
			get{return sendTo;}
			set{sendTo = value;}
		}
	}
}
