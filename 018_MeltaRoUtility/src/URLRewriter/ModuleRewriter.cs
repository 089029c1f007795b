using System;
using System.Text.RegularExpressions;
using System.Web;
using URLRewriter.Config;

namespace URLRewriter
{
	/// <summary>
	/// The rewriting module registered in web.config (httpModules). Each rule of the RewriterConfig
	/// section is tried in order: LookFor ("~/" for the application root) is a regular expression
	/// matched against the whole requested path, case-insensitively; the first rule that matches
	/// rewrites the request to SendTo, with $1, $2, ... taken from LookFor's groups.
	/// </summary>
	public class ModuleRewriter : BaseModuleRewriter
	{
		protected override void Rewrite(string requestedPath, System.Web.HttpApplication app)
		{
			RewriterRuleCollection rules = RewriterConfiguration.GetConfig().Rules;
			string appPath = app.Context.Request.ApplicationPath;

			for (int i = 0; i < rules.Count; i++)
			{
				string lookFor = "^" + RewriterUtils.ResolveUrl(appPath, rules[i].LookFor) + "$";
				Regex re = new Regex(lookFor, RegexOptions.IgnoreCase);

				if (re.IsMatch(requestedPath))
				{
					string sendToUrl = RewriterUtils.ResolveUrl(appPath, re.Replace(requestedPath, rules[i].SendTo));
					RewriterUtils.RewriteUrl(app.Context, sendToUrl);
					break;
				}
			}
		}
	}
}
