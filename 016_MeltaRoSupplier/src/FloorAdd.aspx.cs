/*
 * Adds a new display floor for the logged-in supplier, or edits an existing one when the query
 * string carries an "fid". On the first GET for an edit, the floor row, its related goods and the
 * selected product IDs are loaded and copied into the form. On save, the form values, an optional
 * uploaded background image and the product, brand and sort request parameters are collected into
 * a FloorDetail. That object is then passed to FloorDB to insert or update, and the page redirects
 * to the floor list. floorID is reread on every request, and it decides whether saving adds or
 * updates.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Utility;
namespace MeltaRo.Supplier
{
    public class FloorAdd : SupplierBase
    {
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtFloorName;
        protected FreeTextBoxControls.FreeTextBox ftbTopAD;
        protected FreeTextBoxControls.FreeTextBox ftbContentAD;
        protected HtmlInputFile fileBackgroundimage;
        protected HiddenField hiddenBackgroundimage;
        protected TextBox txtSort;
        protected RadioButton rbtnStatusOn;
        protected RadioButton rbtnStatusOff;
        protected Button btnSave;

        /// <summary>
        /// 楼层信息实体
        /// </summary>
        public FloorDetail floorDetail = new FloorDetail();
        /// <summary>
        /// 已经关联的商品类目ids
        /// </summary>
        public string selectedPids = "";

        /// <summary>
        /// 已经关联的商品data
        /// </summary>
        public DataTable dtFloorGoods;

        /// <summary>
        /// 楼层id
        /// </summary>
        private int floorID = -1;

        /// <summary>
        /// Page_Load runs before btnSave_Click, so floorID is already set from "fid" when the save
        /// handler checks it.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region

            // 获得楼层id
            floorID = Utils.ReqIntParams("fid", -1);

            // 初始化变量
            int loginSID = this.CurrentSupplier == null ? -1 : this.CurrentSupplier.SupplierID; //  楼层用户ID
            // Without a logged-in supplier, a message and a redirect script are written and
            // Response.End stops the request.
            if (loginSID == -1)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            #endregion;
            if (!IsPostBack)
            {
                // Nothing is loaded when adding (fid -1), so the form starts empty and
                // selectedPids and dtFloorGoods keep their defaults.
                if (floorID != -1)
                {
                    InitFloorInfo(loginSID, floorID);
                }
            }
        }

        #region 初始化
        /// <summary>
        /// 初始化关联品牌，和关联商品数据
        /// </summary>
        /// <param name="sid">用户id</param>
        /// <param name="floorID">楼层id</param>
        private void InitFloorInfo(int sid, int floorID)
        {

            int ret = 1;
            string msg = "";
            // Returns two tables, the floor row and its goods, and also fills selectedPids, ret
            // and msg by reference.
            DataSet dtFloorRelated = FloorDB.GetFloorRelatedInfo(sid, floorID, ref selectedPids, ref  ret, ref msg);

            // A ret of 1 means the floor could not be loaded for this supplier, so the page shows
            // msg and returns to the floor list.
            if (ret == 1)
            {
                Response.Write(Utils.ShowMsg(msg));
                Response.Write(Utils.Redirect("FloorList.aspx"));
                Response.End();
            }

            // Table 0 is turned into the FloorDetail entity, and table 1 is kept as the list of
            // related goods.
            floorDetail = FloorDB.GetFloorDetail(dtFloorRelated.Tables[0]);
            dtFloorGoods = dtFloorRelated.Tables[1];

            // 进行初始化
            txtFloorName.Text = floorDetail.FloorName;
            ftbTopAD.Text = floorDetail.TopAD;
            ftbContentAD.Text = floorDetail.ContentAD;
            txtSort.Text = floorDetail.Sort.ToString();
            // Only status 1 or 0 checks a radio button; any other value leaves both unchecked.
            rbtnStatusOn.Checked = floorDetail.Status == 1;
            rbtnStatusOff.Checked = floorDetail.Status == 0;
            // The hidden field carries the current image name into the save postback, where it
            // becomes the file to replace.
            hiddenBackgroundimage.Value = floorDetail.Backgroundimage;
        }


        #endregion


        /// <summary>
        /// 绑定所有类别
        /// 添加下拉的所有类别
        /// </summary>
        /// <returns></returns>
        public string BindSubCat()
        {
            // Builds the HTML options for the category drop-down. The first option, value 0,
            // stands for all categories.
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='0'>所有类别</option>");

            DataTable dt = SubCategoryDB.GetAllSubCategorysBySid2(CurrentSupplier.SupplierID);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string indent = "";
                // Each level of Depth adds one full-width space, so a category at depth 2 is shown
                // with two spaces before "├".
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    indent += "　";
                }

                sb.Append("<option value='" + dt.Rows[i]["CID"] + "'>" + indent + "├" + dt.Rows[i]["CName"] + "</option>");
            }
            // Only the rows of the local table are emptied after building; the returned string is
            // not affected.
            dt.Clear();

            return sb.ToString();
        }

        #region 保存
        /// <summary>
        /// 验证&保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            floorDetail.FloorName = txtFloorName.Text.Trim();
            floorDetail.TopAD = ftbTopAD.Text.Trim();
            floorDetail.ContentAD = ftbContentAD.Text.Trim();
            int sortValue;
            // A sort value that is not an integer stops the save with a message before anything is
            // written.
            if (!int.TryParse(txtSort.Text.Trim(), out sortValue))
            {
                Utils.ShowMsg2(this, "排序格式错误");
                return;
            }
            floorDetail.Sort = sortValue;
            floorDetail.Status = rbtnStatusOn.Checked ? 1 : 0;
            floorDetail.SupplierID = this.CurrentSupplier.SupplierID;
            // The stored image name comes from the hidden field, because on a postback floorDetail
            // is a new object and not the one loaded in InitFloorInfo.
            floorDetail.Backgroundimage = hiddenBackgroundimage.Value;

            // The product IDs, the "gids" IDs and the category sort come from request parameters,
            // not from server controls.
            string productIDs = Utils.ReqStrParams("pids", ""); // 所有商品ids
            string brandIDs = Utils.ReqStrParams("gids", "");// 所有商品ids
            string sort = Utils.ReqStrParams("sort", ""); // 类目
            bool isAddFloor = true;

            // A known floor ID turns the save into an update of that floor.
            if (floorID != -1)
            {
                floorDetail.FloorID = floorID;
                isAddFloor = false;
            }

            #region 保存图片
            int ret = 0;
            string msg = string.Empty;
            // supplier/upload/1/fileName.jpg;
            string strFilePath = "../Upload/Supplier/" + this.CurrentSupplier.SupplierID + "/";
            // Images are stored per supplier under ../Upload/Supplier/<SupplierID>/, and the
            // folder is created on first use.
            string filePath = Server.MapPath(strFilePath);
            if (!System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }
            System.Web.HttpPostedFile uploadFile = fileBackgroundimage.PostedFile;
            string uploadFileName = "";

            // An empty file input keeps the existing image name from the hidden field.
            if (uploadFile.ContentLength > 0)
            {
                string ext = System.IO.Path.GetExtension(uploadFile.FileName).ToLower();
                // The file is checked with Utils.IsImage before anything is deleted or saved.
                if (!Utils.IsImage(uploadFile))
                {
                    Utils.ShowMsg2(this, "图片格式错误");
                    return;
                }

                // 当file input有变化时，在传老值的时候需要先删掉原先的
                if (System.IO.File.Exists(Server.MapPath(strFilePath + "/") + System.IO.Path.GetFileName(floorDetail.Backgroundimage)))
                {
                    // The image named in the hidden field is deleted before the new one is saved,
                    // so that the supplier's folder keeps one image per floor.
                    System.IO.File.Delete(Server.MapPath(strFilePath + "/") + System.IO.Path.GetFileName(floorDetail.Backgroundimage));
                }
                // The new name is "supplier_" plus the current time, formatted
                // yyyy-MM-dd-hh-mm-ss, plus the lowercased extension of the uploaded file.
                uploadFileName = "supplier_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + ext;
                fileBackgroundimage.PostedFile.SaveAs(Server.MapPath(strFilePath + "/") + uploadFileName);
                floorDetail.Backgroundimage = uploadFileName;
            }
            #endregion;
            if (isAddFloor)
            {
                FloorDB.AddFloor(floorDetail, productIDs, brandIDs, sort, ref ret, ref msg);
                // FloorDB reports success through a ret of 0, and msg holds the reason for a
                // failure.
                if (ret.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("添加成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("添加失败：" + msg));
                }
            }
            else
            {
                FloorDB.UpdateFloor(floorDetail, productIDs, brandIDs, sort, ref ret, ref msg);
                if (ret.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("修改失败：" + msg));
                }
            }
            // Both the success and the failure message are followed by a return to the floor list,
            // and Response.End stops the request.
            Response.Write(Utils.Redirect("FloorList.aspx"));
            Response.End();
        }
        #endregion;
    }
}
