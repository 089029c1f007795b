/*
 * Adds or edits a video entry for admins who hold the video permission. The first load fills the
 * category list as an indented tree. When vid is given, it also fills the form from VideoDB and
 * locks the source type. Saving checks the title and category, then either stores an uploaded file
 * under upload/video/file with a time-based name or takes a network address, and calls AddVideo or
 * UpdateVideo. An update that replaces an uploaded source deletes the old file. Several values are
 * read from Request.Form by control name, so those posted names must match the rendered fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class VideoAdd : AdminBase
    {
        protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.RadioButtonList rblSrcType;
        protected System.Web.UI.HtmlControls.HtmlInputFile fileVideo;
        protected System.Web.UI.WebControls.Label lbFileName;
        protected System.Web.UI.WebControls.TextBox txtSrc;
        protected System.Web.UI.WebControls.RadioButtonList rblStatus;
        protected FreeTextBoxControls.FreeTextBox ftbRemark;
        protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;


        protected void Page_Load(object sender, EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Video);
            if (!this.IsPostBack)
            {
                this.ftbRemark.ImageGalleryPath = "/" + ShopFolder + "upload/video/images";
                this.ftbRemark.HelperFilesPath = "..";
                // Categories are bound before BindInfo so the saved category can be selected from
                // a list that is already full.
                this.BindCategory(); ;
                if (Request.QueryString["vid"] != null)
                {
                    this.BindInfo();
                }
            }
        }

        private void BindInfo()
        {
            VideoDB vdObj = new VideoDB();
            VideoDetails vdo = vdObj.GetVideoDetails(int.Parse(Request.QueryString["vid"]));
            this.txtTitle.Text = vdo.VideoName;
            // A true SrcType maps to "1", a network address, and false maps to "0", an uploaded
            // file. btnSave_Click reads the list with the same mapping.
            this.rblSrcType.SelectedValue = vdo.SrcType ? "1" : "0"; 
            this.txtSrc.Text = vdo.Url;
            this.rblStatus.SelectedValue = vdo.Status.ToString();
            this.lbFileName.Text = vdo.FileName;
            this.ftbRemark.Text = vdo.Remark;
            // Setting SelectedValue to a value that is not in the list throws. The empty catch
            // keeps the current selection when the saved category is no longer listed.
            try
            {
                this.ddlCategory.SelectedValue = vdo.CategoryID.ToString();
            }
            catch { }

            // The source type cannot be switched on an existing video, so an edit keeps its
            // original kind, file or address.
            this.rblSrcType.Enabled = false; 
        }

        private void BindCategory()
        {
            this.ddlCategory.Items.Clear();
            VideoCatDB catObj = new VideoCatDB();

            // Each returned row supplies the Depth, Name and VideoCatID columns used below.
            DataTable dt = catObj.GetSortCategories(0, -1, "", false);
            ListItem item = new ListItem("选择分类", "0");
            this.ddlCategory.Items.Add(item);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string prestr = "";
                // Each depth level adds one full-width space before the tree marker. For example,
                // Depth 2 gives two spaces followed by "├Name".
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    prestr += "　";
                }
                ListItem it = new ListItem(prestr + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["VideoCatID"].ToString());
                this.ddlCategory.Items.Add(it);
            }
            dt.Clear();
        }


        protected void btnSave_Click(object sender, EventArgs e)
        {
            int id = 0;
            string title = Request.Form["txtTitle"];
            // int.Parse throws if ddlCategory is missing from the post. The placeholder value 0 is
            // rejected just below.
            int catID = int.Parse(Request.Form["ddlCategory"]);
            bool srcType = this.rblSrcType.SelectedValue=="0" ? false : true;
            string srcUrl = "";
            int status = int.Parse(Request.Form["rblStatus"]);
            string remark = Request.Form["ftbRemark"];
            string filename = "";

            if (title.Trim() == "")
            {
                Utils.ShowMsg2(this, "请输入视频标题");
                return;
            }
            else if (catID == 0)
            {
                Utils.ShowMsg2(this, "请选择视频分类");
                return;
            }
            if (!srcType)
            {
                //文件上传
                HttpPostedFile loadfile = System.Web.HttpContext.Current.Request.Files[0];
                // A file is required when adding, or when editing with isChange set to "1". An
                // edit without isChange skips the upload and keeps the stored file.
                if (Request.QueryString["vid"] == null || Request.Form["isChange"]=="1")
                {
                    if (loadfile.ContentLength > 0)
                    {
                        string ext = System.IO.Path.GetExtension(loadfile.FileName).ToLower();
                        // The extension is lowercased before it is checked against the allowed
                        // video types, so "clip.MP4" gives ".mp4" and passes.
                        if (Array.IndexOf(new string[] { ".flv", ".f4v", ".mp4", ".m4v", ".wmv", ".avi", ".asf", ".rm", ".rmvb", ".mov", ".mpg", ".mpeg", ".3gp", ".mkv", ".webm", ".ogv" }, ext) < 0)
                        {
                            Utils.ShowMsg2(this, "不支持的视频文件格式");
                            return;
                        }
                        // The stored name is the current time down to hundredths of a second,
                        // followed by the extension in its original case.
                        filename = System.DateTime.Now.ToString("yyyyMMddHHmmssff") + System.IO.Path.GetExtension(loadfile.FileName);
                        loadfile.SaveAs(Server.MapPath("../upload/video/file/" + filename));
                    }
                    else
                    {
                        Utils.ShowMsg2(this, "请选择要上传的视频文件");
                        return;
                    }
                }
            }
            else
            {
                //网络地址
                if (this.txtSrc.Text.Trim() != "")
                {
                    srcUrl = this.txtSrc.Text.Trim();
                }
                else
                {
                    Utils.ShowMsg2(this, "请输入视频的网络地址");
                    return;
                }
            }

            //插入数据
            VideoDB vdObj = new VideoDB();
            if (Request.QueryString["vid"] == null)
            {
                // AddVideo returns the new ID. Only a positive value shows the success message,
                // and any other value shows nothing.
                id = vdObj.AddVideo(title,catID,srcType,srcUrl,filename,remark,System.DateTime.Now,status);
                if (id > 0)
                {
                    Utils.ShowMsg2(this, "添加成功");
                }
            }
            else //更新数据
            { 
                // The existing record is reloaded to get its old file name, source type and add
                // time.
                VideoDetails tm = vdObj.GetVideoDetails(int.Parse(Request.QueryString["vid"]));
                DateTime addtime = DateTime.Now;
                // With isChange set to "1", the add time resets to now, and the old file is
                // deleted only if the stored source was an upload. Otherwise the stored file name
                // and add time are carried over unchanged.
                if (Request.Form["isChange"] == "1")
                {
                    if(!tm.SrcType)
                    {
                        //文件上传
                        DeleteFile(tm.FileName);
                    }
                }
                else
                {
                    //没有更改
                    filename=tm.FileName;
                    addtime = tm.AddTime;
                }

                id = vdObj.UpdateVideo(int.Parse(Request.QueryString["vid"]), title, catID, srcType, srcUrl, filename, remark, addtime, status);
                if (id > 0)
                {
                    Utils.ShowMsg2(this, "修改成功");

                    //刷新父窗口数据
                    Utils.WriteJS(this, "window.parent.location.reload();");
                }
                else
                {
                    Utils.ShowMsg2(this, "操作失败");
                }
            }
        }


        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filename"></param>
        private void DeleteFile(string filename)
        {
            // The path resolves against the same folder that uploads are saved to. A file that
            // does not exist is skipped without error.
            string fileurl = Server.MapPath("../upload/video/file/" + filename);
            if (System.IO.File.Exists(fileurl))
            {
                System.IO.File.Delete(fileurl);
            }
        }

    }
}
