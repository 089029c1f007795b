/*
 * Serves the admin page that creates or edits a promotional activity: its category, title, publish
 * flag, two rich-text bodies, a custom style sheet and a set of named product groups. Every
 * request first passes the Activity power check. When both type and Action are in the query,
 * Page_Load answers a small script request and ends the response. Otherwise it fills the form,
 * loading the stored activity when ID is given. btnSave_Click writes the activity row first, and
 * only after that touches the activity's upload folder, its style.css and its product groups.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data.SqlClient;
using System.IO;
using Scripting;

using MeltaRo.Common;
using MeltaRo.Encrypt;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Utility;
using SyvaRo;

namespace MeltaRo.Manage
{
    /// <summary>
    /// ActivityAdd 的摘要说明。
    /// </summary>
    public class ActivityAdd : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lblTitleInfo;
        protected Label lbTitle;
        protected TextBox txtTitle;
        protected CheckBox cbxPublish;
        protected DropDownList ddlCategory;
        protected FreeTextBoxControls.FreeTextBox ftbDescription;
        protected FreeTextBoxControls.FreeTextBox ftbAD;
        protected Repeater rptCategory;
        protected TextBox txtStyle;
        protected Button btnSave;
        protected Button btnCancel;

        /// <summary>
        /// One data-access object per page instance, used for the activity row in both load and
        /// save; actCatDB below handles the activity's product groups.
        /// </summary>
        private ActivityDB activityDB = new ActivityDB();
        private ActCatDB actCatDB = new ActCatDB();
        /// <summary>
        /// Name of the activity's upload subfolder for this render: the activity ID when editing,
        /// or a tmp_ name stamped to the second for a new activity. It is set only on the first GET
        /// and is public.
        /// </summary>
        public string folder = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Runs before anything else, including the script-request branch, so those requests
            // need the Activity power too.
            this.CheckPower(CurrentAdmin.Powers.Activity);//检查是否有管理用户的权限
            // The gallery paths are set outside the IsPostBack check, so they also hold on
            // postbacks. Both editors share the same Ad folder.
            ftbAD.ImageGalleryPath = "/" + this.ShopFolder + "upload/Activity/Ad";
            ftbDescription.ImageGalleryPath = "/" + this.ShopFolder + "upload/Activity/Ad";
            ftbAD.HelperFilesPath = "..";
            ftbDescription.HelperFilesPath = "..";
            if (!IsPostBack)
            {
                string filePath;
                // Script-request mode needs both keys; any value of type is accepted, and only
                // Action selects the work.
                if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetBrandByCatID":
                            // Writes option tags for the brands of the given category IDs, as
                            // built by BindBrand.
                            Response.Write(this.BindBrand(Request.QueryString["product_category_id"]));
                            break;
                        case "DeleteTempFolder":
                            if (Request.QueryString["folder"] != null && Request.QueryString["folder"].Trim() != "")
                            {
                                // The posted name goes through GetActivityFolderPath, which
                                // returns null unless the path lies strictly inside
                                // upload/activity. Only such a subfolder is removed, together with
                                // all its contents.
                                filePath = GetActivityFolderPath(Request.QueryString["folder"]);
                                if (filePath != null && Directory.Exists(filePath))
                                {
                                    Directory.Delete(filePath, true);
                                }
                            }
                            break;
                    }
                    // Ends the response so no page markup follows the script reply; this also
                    // happens for an unknown Action.
                    Response.End();
                }
                else
                {
                    // The category list must be bound before a stored CategoryID is selected,
                    // because SelectedValue needs a matching item.
                    this.BindTopCategory();//绑定顶级商品类别
                    if (Request.QueryString["ID"] != null)//活动详情
                    {
                        ActivityDetails model;
                        // int.Parse throws on a non-numeric ID.
                        model = activityDB.GetActivityDetails(int.Parse(Request.QueryString["ID"]));
                        folder = model.ActivityID.ToString();
                        // Status 1 means published; any other value leaves the box unchecked.
                        cbxPublish.Checked = (model.Status == 1) ? true : false;
                        ddlCategory.SelectedValue = model.CategoryID.ToString();
                        txtTitle.Text = model.Title;
                        ftbDescription.Text = model.Description;
                        ftbAD.Text = model.AD;

                        StreamReader sr = null;
                        // The activity's own style.css wins and the shared template is the
                        // fallback. With neither file present, the style box stays empty.
                        string stylePath = "../upload/activity/" + model.ActivityID + "/style.css";
                        if (System.IO.File.Exists(Server.MapPath(stylePath)))
                        {
                            sr = new StreamReader(Server.MapPath(stylePath), System.Text.Encoding.GetEncoding("utf-8"));
                        }
                        else if(System.IO.File.Exists(Server.MapPath("../upload/activity/template/template.css")))
                        {
                            sr = new StreamReader(Server.MapPath("../upload/activity/template/template.css"), System.Text.Encoding.GetEncoding("utf-8"));
                        }
                        if (sr != null)
                        {
                            txtStyle.Text = sr.ReadToEnd();
                            sr.Close();
                        }
                        // Lists the product groups already stored for this activity; the ID is
                        // parsed again here.
                        rptCategory.DataSource = actCatDB.GetActCats(int.Parse(Request.QueryString["ID"]));
                        rptCategory.DataBind();
                    }
                    else
                    {
                        // A new activity has no ID yet, so its folder name is built from the
                        // current time down to the second.
                        folder = "tmp_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                        if (System.IO.File.Exists(Server.MapPath("../upload/activity/template/template.css")))
                        {
                            StreamReader sr = new StreamReader(Server.MapPath("../upload/activity/template/template.css"), System.Text.Encoding.GetEncoding("utf-8"));
                            txtStyle.Text = sr.ReadToEnd();
                            sr.Close();
                            sr.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 返回活动上传目录下的子目录物理路径，不在该目录下时返回null
        /// </summary>
        private string GetActivityFolderPath(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Both paths go through GetFullPath, so segments such as .. are resolved before
            // comparing. The base gets exactly one trailing separator, so a sibling folder such as
            // upload/activity2 does not match the prefix.
            string basePath = Path.GetFullPath(Server.MapPath("../upload/activity/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Server.MapPath("../upload/activity/" + name)).TrimEnd(Path.DirectorySeparatorChar);
            // Requiring a strictly longer path excludes the base folder itself. An empty name
            // resolves to the base and yields null, and "../x" resolves outside the base and fails
            // the prefix test. The comparison ignores case.
            if (fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return fullPath;
            }
            return null;
        }

        /// <summary>
        /// 返回配置了某活动分类的商品ID数组
        /// </summary>
        /// <param name="actCatID"></param>
        /// <returns></returns>
        public string GetCatPdtIDs(int actCatID)
        {
            // Pass-through to the activity-category store; returns the stored product ID string
            // for one group.
            return actCatDB.GetActCatPdtIDs(actCatID);
        }

        /// <summary>
        /// 返回配置了某活动分类的商品集
        /// </summary>
        /// <param name="actCatID"></param>
        /// <returns></returns>
        public DataTable BindProducts(int actCatID)
        {
            // Pass-through returning the product rows of one group as a DataTable.
            return actCatDB.GetActCatPdts(actCatID);
        }

        /// <summary>
        /// 绑定所属商店下的商品类别
        /// </summary>
        private void BindTopCategory()
        {
            CategoryDB categoryDB = new CategoryDB();
            // The rows carry Name and CategoryID columns. This call differs from the one in
            // BindCategories only in its last argument.
            DataTable dt = categoryDB.GetSortCategories(0, true, false, false, false, false, true);

            // Cleared first so repeated binding does not duplicate items.
            ddlCategory.Items.Clear();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ddlCategory.Items.Add(new ListItem(dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString()));
            }
        }

        /// <summary>
        /// 绑定属于指定类别下的品牌
        /// </summary>
        /// <param name="categoryIDs">类别id集合</param>
        /// <returns>option下拉框代码</returns>
        public string BindBrand(string categoryIDs)
        {
            StringBuilder strOption = new StringBuilder();
            // Value 0 is the leading "all brands" option; brand rows follow in reader order.
            strOption.Append("<option value='0'>所有品牌</option>");
            SqlDataReader dr = (new BrandDB()).GetCatBrand(categoryIDs);
            while (dr.Read())
            {
                strOption.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            // The reader is closed only after every row has been read.
            dr.Close();
            return strOption.ToString();
        }

        /// <summary>
        /// 绑定商品类别下拉框
        /// </summary>
        /// <returns>option下拉框代码</returns>
        public string BindCategories()
        {
            StringBuilder strOption = new StringBuilder();
            // Builds one flat option list of all categories, indenting each name by its Depth. For
            // example, Depth 2 gives two full-width spaces, then ├, then the name; Depth 0 gives
            // no indent.
            strOption.Append("<option value='0'>所有类别</option>");
            CategoryDB c = new CategoryDB();
            DataTable dt = c.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string pre = "";
                // Depth is parsed from the row on every loop test; a non-numeric Depth makes
                // int.Parse throw.
                for (int j = 0; j < int.Parse(dt.Rows[i]["Depth"].ToString()); j++)
                {
                    pre += "　";
                }
                strOption.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + pre + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            // Rows are cleared only after the HTML has been fully built.
            dt.Clear();
            return strOption.ToString();
        }

        /// <summary>
        /// 保存活动
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            // No ID in the query means a new activity; the else branch updates an existing one.
            if (Request.QueryString["ID"] == null)
            {
                // The second argument is always 0 and the seventh always 1, both here and in the
                // update call. The title is trimmed, and the publish box maps to 1 or 0.
                int actID = activityDB.AddActivity(int.Parse(ddlCategory.SelectedValue), 0, txtTitle.Text.Trim(), ftbDescription.Text, ftbAD.Text, cbxPublish.Checked ? 1 : 0, 1, DateTime.Now);
                // The folder, style and groups are written only when the insert returned a
                // positive ID. Otherwise nothing else happens and no message is sent.
                if (actID > 0)
                {
                    //删除活动目录，复制文件方式建目录
                    string folderPath = Server.MapPath("../upload/activity/" + actID);
                    FileSystemObject o = new FileSystemObject();
                    // Any folder already at the new ID's path is removed first, leaving a free
                    // target for the move below.
                    if (o.FolderExists(folderPath))
                    {
                        o.DeleteFolder(folderPath, true);
                    }
                    // The posted tempFolder name goes through the same containment check as
                    // DeleteTempFolder. If it names an existing folder, that folder and its
                    // contents are moved to become the activity folder; otherwise an empty folder
                    // is created.
                    string tempFolderPath = GetActivityFolderPath(Request.Form["tempFolder"]);
                    if (tempFolderPath != null && o.FolderExists(tempFolderPath))
                    {
                        o.MoveFolder(tempFolderPath, folderPath);
                    }
                    else
                    {
                        o.CreateFolder(folderPath);
                    }

                    //保存活动画册自定义样式
                    StreamWriter sw = new StreamWriter(folderPath + "/style.css", false, System.Text.Encoding.GetEncoding("utf-8"));
                    // Overwrites any existing style.css with the style box text in UTF-8.
                    sw.Write(txtStyle.Text);
                    sw.Close();
                    sw.Dispose();

                    //保存活动画册商品分页 并建立关联
                    int actCatNum = int.Parse(Request.Form["hidden_CatNum"]);
                    // hidden_CatNum gives the group count, and fields are read with suffixes 0 to
                    // count minus 1. int.Parse throws if the count is missing or non-numeric.
                    for (int i = 0; i < actCatNum; i++)
                    {
                        string catName = Request.Form["txtCatName_" + i];
                        string catProductIDs = Request.Form["CatProductIDs_" + i];
                        string catSort = Request.Form["sort_" + i];
                        // Each group is inserted with its posted name, product ID list and sort
                        // value as raw strings.
                        actCatDB.AddActCat(catName, actID, catProductIDs, catSort);
                    }

                    Response.Write(MeltaRo.Common.Utils.ShowMsg("添加成功"));
                    Response.Write(MeltaRo.Common.Utils.Redirect("Activities.aspx"));
                    // Ends the response after the message and redirect script, so no page markup
                    // follows.
                    Response.End();
                }
            }
            else//修改
            {
                int actID = int.Parse(Request.QueryString["ID"]);
                // Same arguments as AddActivity, with the activity ID first.
                int updateResult = activityDB.UpdateActivity(actID, int.Parse(ddlCategory.SelectedValue), 0, txtTitle.Text.Trim(), ftbDescription.Text, ftbAD.Text, cbxPublish.Checked ? 1 : 0, 1, DateTime.Now);
                // The style file is written only when the update reports success. The group sync
                // below runs either way.
                if (updateResult > 0)
                {
                    //保存自定义style.css
                    string folderPath = Server.MapPath("../upload/activity/" + actID);
                    FileSystemObject o = new FileSystemObject();
                    // Unlike the add path, the folder is created if missing but never deleted, so
                    // files already in it stay.
                    if (!o.FolderExists(folderPath))
                    {
                        o.CreateFolder(folderPath);
                    }
                    StreamWriter sw = new StreamWriter(folderPath + "/style.css", false, System.Text.Encoding.GetEncoding("utf-8"));
                    sw.Write(txtStyle.Text);
                    sw.Close();
                }
                int actCatNum = int.Parse(Request.Form["hidden_CatNum"]);
                string CatIDs = "";
                for (int i = 0; i < actCatNum; i++)
                {
                    string catName = Request.Form["txtCatName_" + i];
                    // Each row posts catID_i: 0 marks a group added in the browser, and any other
                    // value names an existing group to update.
                    int catID = int.Parse(Request.Form["catID_" + i]);
                    string catProductIDs = Request.Form["CatProductIDs_" + i];
                    string catSort = Request.Form["sort_" + i];
                    if (catID == 0)
                    {
                        int newCatID = actCatDB.AddActCat(catName, actID, catProductIDs, catSort);
                        // Every kept ID, new or existing, is collected into a comma list. For
                        // example, a new row that gets ID 17 plus existing row 5 gives "17,5,",
                        // which is trimmed to "17,5".
                        CatIDs += newCatID + ",";
                    }
                    else
                    {
                        actCatDB.UpdateActCat(catID, catName, actID, catProductIDs, catSort);
                        CatIDs += catID + ",";
                    }
                }

                // With zero rows the list stays empty and DeleteActCat is not called.
                if (CatIDs != "")
                {
                    CatIDs = CatIDs.Remove(CatIDs.Length - 1, 1);
                    // Passes the kept IDs together with the activity ID to DeleteActCat.
                    actCatDB.DeleteActCat(CatIDs, actID);
                }

                // There is no Response.End here, so the page still renders after the message and
                // redirect script.
                Response.Write(MeltaRo.Common.Utils.ShowMsg("修改成功"));
                Response.Write(MeltaRo.Common.Utils.Redirect("Activities.aspx"));
            }
        }
    }
}
