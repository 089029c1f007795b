using System;
using System.Web;

namespace URLRewriter
{
	public abstract class BaseModuleRewriter: IHttpModule
	{

		#region IHttpModule Members

		/// <summary>
		/// This method is derrived from IModule.
		/// </summary>
		/// <param name="app"></param>
		public virtual void Init(HttpApplication app)
		{
			// The hook is on AuthorizeRequest, so authorization is checked against the path as
			// requested, before Rewrite changes it. A subclass that overrides Init must call this
			// base method to keep the hook.
			app.AuthorizeRequest += new EventHandler(this.BaseModuleRewriter_AuthorizeRequest);
		}
		/// <summary>
		/// This method is derrived from IModule
		/// </summary>
		public virtual void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// This is the EventHandler that is run after authorization
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void BaseModuleRewriter_AuthorizeRequest( object sender, 
																	EventArgs e )
		{
			HttpApplication app = ((HttpApplication)sender);

			Rewrite(app.Request.Path, app);
		}

		/// <summary>
		/// Rewrites the requested path for the given application.
		/// </summary>
		/// <param name="requestedPath"></param>
		/// <param name="app"></param>
		protected abstract void Rewrite(string requestedPath, HttpApplication app);
    }
}
