/*
 * Serves a JavaScript snippet that fills the element with id "xp-header-login" with a greeting:
 * the member's name and a logout link when signed in, otherwise login and registration links. The
 * script is written and the response ended, so no page markup follows.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// hello 的摘要说明。
	/// </summary>
	public class hello : WebUIBase
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append("(function(){");

			sb.Append("var id=document.getElementById(\"xp-header-login\");");
			sb.Append("if(id){");
			sb.Append("id.innerHTML='您好，");
			if(CurrentUser!=null)
			{
				// The name is HTML-encoded for innerHTML, then backslashes, single quotes, line
				// breaks and the U+2028/U+2029 separators are escaped for the single-quoted script
				// string; backslashes go first so later escapes are not doubled.
				sb.Append(HttpUtility.HtmlEncode(CurrentUser.Name).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\u2028", "\\u2028").Replace("\u2029", "\\u2029"));
				sb.Append("！欢迎您来" + config.SiteName + "！");
				sb.Append("<a href=\"" + webSite + "logout." + config.html + "\">[退出]</a>");
			}
			else
			{
				sb.Append("欢迎您来到" + config.SiteName + "！");
				sb.Append("<a href=\"" + webSite + "login." + config.html + "\">[请登录]</a>，新用户？");
				sb.Append("<a class=\"header-reg-link\" href=\"" + webSite + "login." + config.html + "\">[免费注册]</a>");
			}
			sb.Append("';");
			sb.Append("}");

			sb.Append("})();");
			
			Response.Write(sb.ToString());
			Response.End();
		}
	}
}
