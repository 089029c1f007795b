/*
 * Serves as an IHttpModule base that calls the abstract Rewrite with the request path once ASP.NET
 * raises AuthorizeRequest. Subclasses decide how the path is rewritten, and Dispose has nothing to
 * release.
 */
using System;
using System.Web;
using System.Web.SessionState;
using URLRewriter.Config;

namespace URLRewriter
{
	public abstract class BaseModuleRewriter : IHttpModule
	{
		protected abstract void Rewrite(string requestedPath, HttpApplication app);

		#region IHttpModule Members

		public virtual void Init(HttpApplication app)
		{
			app.AuthorizeRequest += new EventHandler(this.BaseModuleRewriter_AuthorizeRequest);

		}

		public virtual void Dispose()
		{
			
		}

		#endregion

		protected virtual void BaseModuleRewriter_AuthorizeRequest(
			object sender, EventArgs e)
		{
			// get server application instance
			HttpApplication app=(HttpApplication)sender;
			// do the rewrite
			Rewrite(app.Request.Path,app);
		}


	}
}
