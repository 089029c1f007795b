/*
 * Receives one uploaded file posted as "Filedata" and saves it into the folder named by the
 * "folder" request value, mapped to a server path. Unauthenticated requests get status 401 and no
 * body. A missing file, or a name refused by IsServerExecutable, gets an empty body. A saved
 * file's response is the folder value followed by the file name.
 */
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Security;

namespace MeltaRo.Manage
{
	/// <summary>
	/// MeltaRoUploadHandler 的摘要说明
	/// </summary>
	[WebService(Namespace = "http://tempuri.org/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class MeltaRoUploadHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.Charset = "utf-8";

            if (!context.Request.IsAuthenticated)
            {
                context.Response.StatusCode = 401;
                return;
            }

            HttpPostedFile postedFile = context.Request.Files["Filedata"];
            // The save path is later built by plain concatenation with the file name, so the
            // folder value is expected to end with a path separator.
            string savePath = System.Web.HttpContext.Current.Server.MapPath(context.Request["folder"]);

            if(postedFile!=null)
            {
                // The target folder is created on first use, so saving never fails for a missing
                // directory.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // GetFileName keeps only the last segment, dropping any directory part sent with
                // the file name.
                string fileName = Path.GetFileName(postedFile.FileName);
                if (IsServerExecutable(fileName))
                {
                    context.Response.Write("");
                    return;
                }
                postedFile.SaveAs(savePath + fileName);
                context.Response.Write(context.Request["folder"] + fileName);
            }
            else
            {
                context.Response.Write("");
            }
        }

        private static readonly string[] ServerExecutableExtensions = new string[]
        {
            ".aspx", ".asp", ".ashx", ".asmx", ".asa", ".asax", ".ascx", ".axd", ".cer", ".cdx",
            ".config", ".cshtml", ".vbhtml", ".svc", ".soap", ".rem", ".master", ".cs", ".vb",
            ".php", ".jsp", ".shtml", ".shtm", ".stm", ".htr", ".idc", ".exe", ".dll", ".bat", ".cmd"
        };

        private static bool IsServerExecutable(string fileName)
        {
            // Trailing dots and spaces are removed before the check, so "a.aspx. " is judged by
            // ".aspx".
            string trimmed = fileName.TrimEnd('.', ' ');
            // Names containing ';' or ':' are refused whatever their extension.
            if (trimmed.IndexOf(';') >= 0 || trimmed.IndexOf(':') >= 0)
            {
                return true;
            }
            // Lower-casing makes the comparison case-insensitive; "Shell.AsPx" yields ".aspx",
            // which is in the list.
            string ext = Path.GetExtension(trimmed).ToLowerInvariant();
            return System.Array.IndexOf(ServerExecutableExtensions, ext) >= 0;
        }

        /// <summary>
        /// false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
