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

            HttpPostedFile postedFile = context.Request.Files["Filedata"];
            string savePath = System.Web.HttpContext.Current.Server.MapPath(context.Request["folder"]);

            if(postedFile!=null)
            {
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                string fileName = Path.GetFileName(postedFile.FileName);
                postedFile.SaveAs(savePath + fileName);
                context.Response.Write(context.Request["folder"] + fileName);
            }
            else
            {
                context.Response.Write("");
            }
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
