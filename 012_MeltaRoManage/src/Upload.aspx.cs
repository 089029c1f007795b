/*
 * Manages image files in a folder under ../upload/activity/ named by the tempFolder query value.
 * It lists the images with their sizes in a repeater, saves an uploaded image there, and deletes a
 * named file on request. Each path built from the query string is checked by IsInActivityFolder
 * before it is listed, written to or deleted.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing;
using Scripting;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class Upload : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.HtmlControls.HtmlInputFile fileUpload;
        protected System.Web.UI.WebControls.Image img;
        protected System.Web.UI.WebControls.Button btnUpload;
        protected System.Web.UI.WebControls.Repeater rptImages;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The file is deleted, and success reported, only when it resolves inside the
                // activity root and exists. The redirect back to the folder's listing always
                // follows.
                if (Request.QueryString["Action"] == "Delete")
                {
                    string pic = Server.MapPath("../upload/activity/" + Request.QueryString["tempFolder"] + "/" + Request.QueryString["pic"]);
                    if (IsInActivityFolder(pic) && System.IO.File.Exists(pic))
                    {
                        System.IO.File.Delete(pic);
                        Response.Write(Utils.ShowMsg("删除成功"));

                    }
                    Response.Write(Utils.Redirect("upload.aspx?tempFolder=" + Request.QueryString["tempFolder"]));

                }
                else
                {
                    GetImages();
                }
            }
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        private bool IsInActivityFolder(string fullPath)
        {
            // Both paths are resolved with GetFullPath, which collapses .. segments, and end with
            // exactly one separator before the prefix test. That way the root itself passes, and a
            // sibling such as activity2 doesn't match activity\. Case is ignored.
            string root = Path.GetFullPath(Server.MapPath("../upload/activity/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(fullPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            string path = Server.MapPath("../upload/activity/" + Request.QueryString["tempFolder"]);
            if (!IsInActivityFolder(path))
            {
                return;
            }
            FileSystemObject fso = new FileSystemObject();
            if (!fso.FolderExists(path))
            {
                fso.CreateFolder(path);
            }

            System.Web.HttpPostedFile objSelectFile = fileUpload.PostedFile;
            // GetFileName keeps only the name part of the client-supplied path. An empty upload
            // saves nothing, but the list is still refreshed.
            string filename = Path.GetFileName(objSelectFile.FileName);
            if (objSelectFile.ContentLength > 0)
            {
                if (!Utils.IsImage(objSelectFile))
                {
                    Utils.ShowMsg2(this, "图片格式错误");
                    return;
                }
                objSelectFile.SaveAs(path + "/" + filename);
            }
            GetImages();
        }

        void GetImages()
        {
            string path = Server.MapPath("../upload/activity/" + Request.QueryString["tempFolder"]);
            if (IsInActivityFolder(path) && Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Width");
                dt.Columns.Add("Height");
                foreach (string file in files)
                {
                    // Only files with an image extension are listed. Each is loaded to read its
                    // width and height, and a file that fails to load is left out by the empty
                    // catch.
                    if (file.ToLower().EndsWith(".jpg") || file.ToLower().EndsWith(".gif") || file.ToLower().EndsWith(".jpeg") || file.ToLower().EndsWith(".bmp") || file.ToLower().EndsWith(".png"))
                    {
                        try
                        {
                            System.Drawing.Image img = System.Drawing.Image.FromFile(file);
                            FileInfo fileInfo = new FileInfo(file);
                            DataRow dr = dt.NewRow();
                            dr[0] = fileInfo.Name;
                            dr[1] = img.Width;
                            dr[2] = img.Height;
                            dt.Rows.Add(dr);
                            img.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                rptImages.DataSource = dt;
                rptImages.DataBind();
            }
        }
    }
}
