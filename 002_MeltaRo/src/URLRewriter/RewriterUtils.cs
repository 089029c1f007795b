using System;
using System.Web;

namespace URLRewriter
{
	/// <summary>
	/// Handy methods used in rewriting.
	/// </summary>
	internal class RewriterUtils
	{
		/// <summary>
		/// Perform the rewrite
		/// </summary>
		internal static void RewriteUrl( HttpContext context, string sendToUrl )
		{
            string sendToUrlLessQString;
            string filePath;
            RewriteUrl(context, sendToUrl, out sendToUrlLessQString, out filePath);
		}

        /// <summary>
		/// Perform the rewrite and return resulting sendToUrl without query string (needed in order to match rawurl
		/// in ProcessRequest() ) and filePath.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sendToUrl"></param>
        /// <param name="sendToUrlLessQString"></param>
        /// <param name="filePath"></param>
		internal static void RewriteUrl( HttpContext context, string sendToUrl, out string sendToUrlLessQString, out string filePath )
		{
            // The incoming query string is carried over to the target. Example: SendTo
            // "/p.aspx?id=3" with request "?page=2" gives "/p.aspx?id=3&page=2".
            if (context.Request.QueryString.Count > 0)
                if (sendToUrl.IndexOf('?')!=-1)
                    sendToUrl = sendToUrl + "&" + context.Request.QueryString;
                else
                    sendToUrl = sendToUrl + "?" + context.Request.QueryString;

            string queryString = string.Empty;

            //sendToUrlLessQString is used during RewritePath() as only that overload sets Request.QueryString correctly
            sendToUrlLessQString = sendToUrl;
            // The test is "> 0", so a '?' at position 0 leaves the whole string as the path.
            if (sendToUrl.IndexOf('?')>0)
            {
                sendToUrlLessQString = sendToUrl.Substring(0, sendToUrl.IndexOf('?'));
                queryString = sendToUrl.Substring(sendToUrl.IndexOf('?') + 1);
            }

            //MapPath() will not handle querystring correctly so don't pass it along. Just use sendToUrlLessQString. HttpContext.RewritePath() will
            //handle properly.
            filePath = string.Empty;
            // MapPath is given the path without the query string.
            filePath = context.Server.MapPath(sendToUrlLessQString);
			// The query string is passed separately so Request.QueryString reflects it.
			context.RewritePath(sendToUrlLessQString, string.Empty , queryString);
		}

		/// <summary>
		/// Resolve relative Urls for when rewriting changes the current directory.
		/// </summary>
		/// <param name="appPath"></param>
		/// <param name="url"></param>
		/// <returns></returns>
		internal static string ResolveUrl( string appPath, string url )
		{
			// Only URLs starting with '~' are resolved; any other URL, including an empty one, is
			// returned unchanged.
			if ( url.Length == 0 || url[ 0 ] != '~' ) 
				return url;
			else
			{
				if ( url.Length == 1 )
					return appPath;
				// With appPath "/shop", "~/a.aspx" gives "/shop/a.aspx". With appPath "/", it
				// gives "/a.aspx".
				if ( url[ 1 ] == '/' || url[ 1 ] == '\\' )
				{
					if (appPath.Length > 1 )
						return appPath + "/" + url.Substring( 2 );
					else
						return "/" + url.Substring( 2 );
				}
				else
				{
					// Without a slash after '~': appPath "/shop" and "~a.aspx" give
					// "/shop/a.aspx"; appPath "/" gives "/a.aspx".
					if ( appPath.Length  > 1)
						return appPath + "/" + url.Substring( 1 );
					else
						return appPath + url.Substring( 1 );
				}
			}
		}
	}
}
