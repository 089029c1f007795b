/*
 * Shows the logged-in supplier's profile and saves edits to it, including an uploaded logo and
 * banner image. Page_Load rejects requests without a supplier session and fills the form from
 * SupplierDB on the first request. btnSave_Click reloads the stored record, copies the editable
 * fields onto it, replaces any uploaded images in the supplier's own upload folder, and writes the
 * record back. The supplierDetail field is created new on every request, so the save handler
 * cannot use what Page_Load loaded earlier and fetches the record again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
// using MeltaRo.Common.Encrypt; -- no part holds this namespace and the file uses nothing from it
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
using System.IO;

namespace MeltaRo.Supplier
{
    public class SupplierInfo : SupplierBase
    {
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtName;
        protected TextBox txtPassword;
        protected TextBox txtPassword2;
        protected TextBox txtExpireTime;
        protected HtmlInputFile fileBanner;
        protected HtmlInputFile fileLogo;
        protected FreeTextBoxControls.FreeTextBox ftbTopAD;
        protected FreeTextBoxControls.FreeTextBox ftbContent;
        protected FreeTextBoxControls.FreeTextBox ftbContact;
        protected TextBox txtAddress;
        protected TextBox txtPhone;
        protected TextBox txtContacter;
        protected TextBox txtRemark;
        protected Button btnSave;
        protected Button btnCancel;
        protected UserControl Helper1;
        protected UserControl Footer1;

        /// <summary>
        /// Holds stored data only after Page_Load (first request) or btnSave_Click has loaded it.
        /// </summary>
        protected SupplierDetail supplierDetail = new SupplierDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing session maps to -1, which is the only value treated as not logged in.
            int supplierId = CurrentSupplier == null ? -1 : CurrentSupplier.SupplierID;
            // Response.End ends processing before CurrentSupplier is used further down.
            if (supplierId == -1)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            if (!IsPostBack)
            {
                supplierDetail = SupplierDB.GetSupplierDetail(CurrentSupplier.SupplierID);
                BindSupplierInfo();
            }
        }

        /// <summary>
        /// supplierDetail must already be loaded. The name and expiry date are shown read-only, the
        /// expiry in yyyy-MM-dd form.
        /// </summary>
        protected void BindSupplierInfo()
        {
            txtName.Text = supplierDetail.SupplierName;
            txtName.Enabled = false;
            txtExpireTime.Text = supplierDetail.ExpireTime.ToString("yyyy-MM-dd");
            txtExpireTime.Enabled = false;
            ftbContent.Text = supplierDetail.Description;
            ftbContact.Text = supplierDetail.ContactInfo;
            txtAddress.Text = supplierDetail.Address;
            txtPhone.Text = supplierDetail.Phone;
            txtContacter.Text = supplierDetail.Contacter;
            txtRemark.Text = supplierDetail.Remark;
            ftbTopAD.Text = supplierDetail.TopAD;
        }
        
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
            // InitializeComponent is empty, so OnInit adds nothing beyond the base initialization.
            InitializeComponent();
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
        }
        #endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Reloading first keeps every field the form does not edit, such as Logo and Banner,
            // at its stored value when the record is written back.
            supplierDetail = SupplierDB.GetSupplierDetail(CurrentSupplier.SupplierID);
            supplierDetail.SupplierName = txtName.Text.Trim();
            supplierDetail.Description = ftbContent.Text.Trim();
            supplierDetail.ContactInfo = ftbContact.Text.Trim();
            supplierDetail.Address = txtAddress.Text.Trim();
            supplierDetail.Phone = txtPhone.Text.Trim();
            supplierDetail.Contacter = txtContacter.Text.Trim();
            supplierDetail.Remark = txtRemark.Text.Trim();
            supplierDetail.TopAD = ftbTopAD.Text.Trim();
            HttpPostedFile postedFileLogo = fileLogo.PostedFile;
            HttpPostedFile postedFileBanner = fileBanner.PostedFile;
            string fileName = "";
            // Each supplier's images live in a folder named after its SupplierID, which is created
            // on the first save if it is absent.
            string originalFolder = "../Upload/Supplier/" + CurrentSupplier.SupplierID + "/";
            string smallFolder = Server.MapPath(originalFolder);
            if (!Directory.Exists(smallFolder))
            {
                Directory.CreateDirectory(smallFolder);
            }

            // A ContentLength of 0 means no file was chosen, so the stored logo name is kept.
            if (postedFileLogo.ContentLength > 0)
            {
                // A file that fails Utils.IsImage ends the handler before
                // SupplierDB.UpdateSupplier is called, so none of the text edits are stored
                // either.
                if (!Utils.IsImage(postedFileLogo))
                {
                    Utils.ShowMsg2(this, "图片格式错误");
                    return;
                }
                // The previous image file is deleted unless it is the shared placeholder
                // "nopic.gif", compared case-insensitively.
                if (File.Exists(Server.MapPath(originalFolder + "/") + supplierDetail.Logo) && supplierDetail.Logo.ToLower() != "nopic.gif")
                {
                    File.Delete(Server.MapPath(originalFolder + "/") + supplierDetail.Logo);
                }
                // The logo name uses a timestamp one second earlier than the banner name, so a
                // logo and banner uploaded together get different names; if the banner's stamp
                // ends in -06, the logo's ends in -05. Only the extension is taken from the
                // uploaded file name.
                fileName = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedFileLogo.FileName);
                fileLogo.PostedFile.SaveAs(Server.MapPath(originalFolder + "/") + fileName);
                supplierDetail.Logo = fileName;

            }
            if (postedFileBanner.ContentLength > 0)
            {
                if (!Utils.IsImage(postedFileBanner))
                {
                    Utils.ShowMsg2(this, "图片格式错误");
                    return;
                }
                if (File.Exists(Server.MapPath(originalFolder + "/") + supplierDetail.Banner) && supplierDetail.Banner.ToLower() != "nopic.gif")
                {
                    File.Delete(Server.MapPath(originalFolder + "/") + supplierDetail.Banner);
                }
                fileName = "supplier_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + Path.GetExtension(postedFileBanner.FileName);
                fileBanner.PostedFile.SaveAs(Server.MapPath(originalFolder + "/") + fileName);
                supplierDetail.Banner = fileName;
            }

            // A return value of 0 is treated as success, and only then is the supplier cache
            // cleared so that later pages see the new values.
            int i = SupplierDB.UpdateSupplier(supplierDetail.SupplierID, supplierDetail);
            if (i == 0)
            {
                ClearSupplierCache();
                Response.Write(Utils.ShowMsg("修改成功！"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("修改失败！"));
            }
            // The redirect script is written in both cases and reloads the page from the stored
            // record.
            Response.Write(Utils.Redirect("SupplierInfo.aspx"));
        }

    }
}
