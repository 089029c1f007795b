/*
 * Adds or edits a floor record: a name, a top-level category, two rich-text ad blocks, a sort
 * value, an on/off status, a background image and the chosen products. The "fid" query value picks
 * the mode, with -1 (absent) meaning add. The first load fills the category dropdown and, when
 * editing, loads the stored values through FloorDB.GetFloorRelatedInfo. BindCategories and
 * BindBrand return ready-made option HTML. btnSave_Click rebuilds the record from the controls and
 * the posted pids/gids/sort fields, saves any uploaded image under ../Upload/Supplier/0/, then
 * calls AddFloor or UpdateFloor.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using MeltaRo.Interface;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.BLL;
using System.Text;
using MeltaRo.Entity;
using System.IO;

namespace MeltaRo.Manage
{
    public partial class FloorAdd : AdminBase
    {
        /// <summary>
        /// This field is filled only on a first edit-mode load. On a postback it starts as a new
        /// instance, which is why btnSave_Click refills every field from the controls.
        /// </summary>
        public FloorDetail floorDetail = new FloorDetail();
        /// <summary>
        /// Set through the ref argument of GetFloorRelatedInfo.
        /// </summary>
        public string selectedPids = "";
        public DataTable dtFloorGoods;
        /// <summary>
        /// Page_Load reads this on every request, and that happens before postback click handlers
        /// run, so btnSave_Click sees the right mode.
        /// </summary>
        private int floorID = -1;
        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckPower(CurrentAdmin.Powers.NavManage);
            floorID = Utils.ReqIntParams("fid", -1);

            if (!Page.IsPostBack)
            {
                BindTopCat();
                if (floorID != -1)
                {
                    // The first argument is passed as 0 to GetFloorRelatedInfo, matching the
                    // SupplierID of 0 that btnSave_Click stores.
                    InitFloorInfo(0, floorID);
                }
            }
        }

        private void BindTopCat()
        {
            CategoryDB cd = new CategoryDB();
            DataTable dt = cd.GetSortCategories(0, true, false, false, false, false, true);

            ListItem li = null;
            // A "0" entry goes first, so CatID 0 is a valid selection alongside the real top-level
            // categories.
            li = new ListItem("首页", "0");
            this.ddlTopCat.Items.Add(li);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                li = new ListItem(dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                this.ddlTopCat.Items.Add(li);
            }
        }

        private void InitFloorInfo(int sid, int floorID)
        {
            int res = 1;
            string errMsg = "";
            DataSet ds = FloorDB.GetFloorRelatedInfo(sid, floorID, ref selectedPids, ref res, ref errMsg);
            // res 1 means the floor could not be loaded. Response.End below stops the request, so
            // the table reads after it never run on failure.
            if (res == 1)
            {
                Response.Write(Utils.ShowMsg(errMsg));
                Response.Write(Utils.Redirect("FloorList.aspx"));
                Response.End();
            }
            // Table 0 holds the floor row and table 1 holds its goods.
            floorDetail = FloorDB.GetFloorDetail(ds.Tables[0]);
            dtFloorGoods = ds.Tables[1];
            txtFloorName.Text = floorDetail.FloorName;
            // SelectedValue must match an existing item, so BindTopCat has to run before this, as
            // Page_Load ensures.
            ddlTopCat.SelectedValue = floorDetail.CatID.ToString();
            ftbTopAD.Text = floorDetail.TopAD;
            ftbContentAD.Text = floorDetail.ContentAD;
            txtSort.Text = floorDetail.Sort.ToString();
            // Status 1 checks "on" and 0 checks "off". Any other value leaves both unchecked.
            rbtnStatusOn.Checked = (floorDetail.Status == 1 ? true : false);
            rbtnStatusOff.Checked = (floorDetail.Status == 0 ? true : false);
            // The hidden field carries the stored image name across the postback, because
            // floorDetail is rebuilt on save.
            hiddenBackgroundimage.Value = floorDetail.Backgroundimage;
        }

        /// <summary>
        /// 绑定商品类别
        /// </summary>
        /// <returns></returns>
        public string BindCategories()
        {
            // Each category is indented by one full-width space per Depth level. For example,
            // Depth 2 gives two spaces before "├Name". The leading -1 option stands for all
            // categories.
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='-1'>所有类别</option>");
            CategoryDB cd = new CategoryDB();
            DataTable dt = cd.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string temp = "";
                for (int k = 0; k < (int)dt.Rows[i]["Depth"]; k++)
                {
                    temp = temp + "　";
                }
                sb.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + temp + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            dt.Clear();
            return sb.ToString();
        }

        /// <summary>
        /// 绑定品牌
        /// </summary>
        /// <param name="categoryIDs"></param>
        /// <returns></returns>
        public string BindBrand(string categoryIDs) 
        {
            // The result is the brand options for the categories in a comma-separated ID list,
            // with -1 first for all brands.
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='-1'>所有品牌</option>");

            string parentPath = "";
            if (categoryIDs != "0")
            {
                // Each ID adds its stored ParentPath, then itself, to a comma list. For example,
                // "5" with ParentPath "0,2" builds "0,2,5,", and the trailing comma is then
                // removed to give "0,2,5". int.Parse throws on any non-numeric piece.
                string sIds = categoryIDs;
                string[] iSplit = sIds.Split(",".ToCharArray());
                CategoryDB ccd = new CategoryDB();
                for (int i = 0; i < iSplit.Length; i++)
                {
                    parentPath = parentPath + ccd.GetCategoryDetails(int.Parse(iSplit[i])).ParentPath + "," + iSplit[i] + ",";
                }

                if (parentPath != "")
                {
                    parentPath = parentPath.Remove(parentPath.Length - 1, 1);
                }
            }
            else 
            {
                // "0" is passed straight to GetCatBrand as the path.
                parentPath = "0";
            }

            BrandDB bd = new BrandDB();
            System.Data.SqlClient.SqlDataReader reader = bd.GetCatBrand(parentPath);
            while (reader.Read())
            {
                sb.Append("<option value='" + reader["BrandID"] + "' >" + reader["BrandName"] + "</option>");
            }
            // The reader has to be closed once all rows are read, since it holds its connection
            // until then.
            reader.Close();
            return sb.ToString();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            floorDetail.FloorName = this.txtFloorName.Text.Trim();
            // Parsing cannot fail for items added by BindTopCat, because each value is a number.
            floorDetail.CatID = int.Parse(this.ddlTopCat.SelectedValue);
            floorDetail.TopAD = this.ftbTopAD.Text.Trim();
            floorDetail.ContentAD = this.ftbContentAD.Text.Trim();
            int sortValue;
            // A non-integer sort shows a message and returns before any file or database work is
            // done.
            if (!int.TryParse(this.txtSort.Text.Trim(), out sortValue))
            {
                Utils.ShowMsg2(this, "排序格式错误");
                return;
            }
            floorDetail.Sort = sortValue;
            floorDetail.Status = rbtnStatusOn.Checked ? 1 : 0;
            // SupplierID 0 matches the "0" folder used for uploads below.
            floorDetail.SupplierID = 0;
            floorDetail.Backgroundimage = hiddenBackgroundimage.Value;
            // These posted strings go to FloorDB unchanged.
            string pids = Utils.ReqStrParams("pids","");
            string gids = Utils.ReqStrParams("gids","");
            string sort = Utils.ReqStrParams("sort", ""); 

            // A known floorID switches to update and copies the ID into the record so UpdateFloor
            // can find the row.
            bool bAdd = true;
            if (floorID != -1)
            {
                floorDetail.FloorID = floorID;
                bAdd = false;
            }
            int res = 0;
            string errMsg = string.Empty;
            //首先获取图片保存目录路径
            string saveFolder = "../Upload/Supplier/0/";
            // MapPath resolves the relative folder against this page's location.
            string folder = Server.MapPath(saveFolder);
            //目录不存在，则创建目录
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            //判断是否有图片被上传
            HttpPostedFile UploadFileRuest = this.fileBackgroundimage.PostedFile;
            //文件图片在服务器中对应的路径
            string strFileName = "";
            //文件流大小 文件大小 每个字节
            if (UploadFileRuest.ContentLength > 0)
            {
                //验证是否是图片文件类型
                string ext = Path.GetExtension(UploadFileRuest.FileName).ToLower();
                // ext is taken from the client file name and kept for the new file name, while
                // IsImage checks the posted file itself.
                if (!Utils.IsImage(UploadFileRuest))
                {
                    //不是图片文件 显示错误主题内容
                    Utils.ShowMsg2(this, "图片格式错误");
                    return;
                }
                //如果已存在供应商图片，则删除旧图
                if (File.Exists(Server.MapPath(saveFolder + "/") + Path.GetFileName(floorDetail.Backgroundimage)))
                {
                    // Only the file-name part of the stored value is used. In add mode with no
                    // stored image, GetFileName returns an empty string, so the tested path is the
                    // folder itself; File.Exists returns false for a directory, so nothing is
                    // deleted.
                    File.Delete(Server.MapPath(saveFolder + "/") + Path.GetFileName(floorDetail.Backgroundimage));
                }
                //获取文件的名称
                strFileName = "supplier_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ext;
                //保存图片文件到指定位置
                fileBackgroundimage.PostedFile.SaveAs(Server.MapPath(saveFolder + "/") + strFileName);
                // Only the file name is stored, not the folder, which is how the delete above
                // rebuilds the full path.
                floorDetail.Backgroundimage = strFileName;
            }

            if (bAdd)
            {
                // res 0 means success; otherwise errMsg is appended to the shown message.
                FloorDB.AddFloor(floorDetail, pids, gids, sort, ref res, ref errMsg);
                if (res.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("添加成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("添加失败：" + errMsg));
                }
            }
            else
            {
                FloorDB.UpdateFloor(floorDetail, pids, gids, sort, ref res, ref errMsg);
                if (res.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("修改失败：" + errMsg));
                }
            }

            // Both the message and the redirect script are written before Response.End stops the
            // page.
            Response.Write(Utils.Redirect("Floor.aspx"));
            Response.End();
        }

    }
}
