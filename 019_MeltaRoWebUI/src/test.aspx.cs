/*
 * Test page that prints the configured template folder name on every request and, through two
 * buttons, writes thumbnails of upload/003.jpg beside the source file.
 */
namespace MeltaRo.WebUI {
    using System;
    using System.Net.Sockets;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.DBUtility;
    using MeltaRo.Utility;
    
    public class test : MeltaRo.WebUI.WebUIBase {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;

        public ConfigDetails config = new ConfigDetails();

        protected void Page_Load(object sender, System.EventArgs e) {
            ConfigDB cdb = new ConfigDB();
            config = cdb.GetSystemConfig(); 
            
            // Writes TemplateFolder directly into the response, ahead of the page's own markup.
            Response.Write(config.TemplateFolder);
        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            string oldImagePath = Server.MapPath("upload/003.jpg");
            string newImagePath = Server.MapPath("upload/003_w.jpg");
            // Makes a 150 by 150 thumbnail at upload/003_w.jpg; Server.MapPath resolves both paths
            // relative to this page's folder.
            Thumbnail.CreateThumbnailImage(oldImagePath, newImagePath, 150, 150);
        }

        protected void Button2_Click(object sender, EventArgs e)
        {
            string oldImagePath = Server.MapPath("upload/003.jpg");
            string newImagePath = Server.MapPath("upload/003_0.jpg");
            // Same source image, made at 300 by 300 and saved as upload/003_0.jpg.
            Thumbnail.CreateThumbnailImage(oldImagePath, newImagePath, 300, 300);
        }

    }
}
