/*
 * Supplier page for adding a store category, or editing one when the cid query value is present,
 * with a parent picked from the supplier's top-level categories. On first load, it fills the name
 * and sort fields from the stored record and lists the top-level categories in ddlCategory,
 * preselecting the stored parent. On submit, it either updates the loaded record, replacing its
 * logo when a new image is sent, or builds a new record. A new record gets the chosen parent and a
 * logo file named from the current time, or nopic.gif when no file is sent.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    public class Store_SubCategory_Add : SupplierBase
    {
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtName;
        protected DropDownList ddlCategory;
        protected TextBox txtSort;
        protected HtmlInputFile fileCategory;
        protected Button btnSubmit;

        /// <summary>
        /// BindParentCategory reads ParentID from this object, so Page_Load must load the record
        /// before binding.
        /// </summary>
        protected SubCategoryDetail subCategoryDetail = new SubCategoryDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    subCategoryDetail = SubCategoryDB.GetSubCategoryDetail(Request.QueryString["cid"], CurrentSupplier.SupplierID);

                    txtName.Text = subCategoryDetail.CName;
                    txtSort.Text = subCategoryDetail.Sort.ToString();
                }

                // Called after the record is loaded, so the stored parent can be preselected.
                BindParentCategory();
            }
        }


        private void BindParentCategory()
        {
            ddlCategory.Items.Clear();
            SubCategoryDetail[] subCategoryList = SubCategoryDB.GetTopSubCategorysBySid(CurrentSupplier.SupplierID);

            // The first item has value "0"; if it stays selected on add, ParentID is saved as "0".
            ListItem li = new ListItem("选择一级分类", "0");
            ddlCategory.Items.Add(li);

            int rowsCount = subCategoryList.Length;
            for (int i = 0; i < rowsCount; i++)
            {
                ListItem c = new ListItem(subCategoryList[i].CName, subCategoryList[i].Cid);
                ddlCategory.Items.Add(c);

                // The parent is only matched when editing; on add, nothing is preselected beyond
                // the first item.
                if (Request.QueryString["cid"] != null)
                {
                    if (subCategoryList[i].Cid == subCategoryDetail.ParentID)
                    {
                        c.Selected = true;
                    }
                }
            }
        }


        protected void btnSubmint_Click(object sender, EventArgs e)
        {
            if (Utils.request(Request.QueryString["cid"]))
            {

                // The record is fetched again because a postback starts with a fresh
                // subCategoryDetail.
                subCategoryDetail = SubCategoryDB.GetSubCategoryDetail(Request.QueryString["cid"], CurrentSupplier.SupplierID);
                subCategoryDetail.CName = txtName.Text.Trim();
                // int.Parse throws on an empty or non-numeric sort value.
                subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());

                string fileName = "";

                HttpPostedFile file = fileCategory.PostedFile;
                // A ContentLength of 0 means no file was sent, and the existing logo is kept.
                if (file.ContentLength > 0)
                {
                    //判断图片格式
                    if (!Utils.IsImage(file))
                    {
                        Utils.ShowMsg2(this, "图片格式错误");
                        return;
                    }

                    //删除原图片
                    if (System.IO.File.Exists(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo) && subCategoryDetail.Logo.ToLower() != "nopic.gif")
                    {
                        // The old file is deleted only if it exists and is not nopic.gif, which
                        // every category added without an image shares.
                        System.IO.File.Delete(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo);
                    }

                    // The name is "supplier_" plus the time one second earlier in
                    // yyyy-MM-dd-hh-mm-ss form plus the uploaded file's extension, so photo.png
                    // keeps .png.
                    fileName = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                    fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + fileName);
                    subCategoryDetail.Logo = fileName;
                }

                int result = SubCategoryDB.UpdateSubCategory(subCategoryDetail);
                // Only a positive result writes a message and redirects to
                // Store_Category_List.aspx; otherwise the page returns with no message.
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功！"));
                    Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                }
            }
            else
            {
                subCategoryDetail.CName = txtName.Text.Trim();
                subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());
                subCategoryDetail.Sid = CurrentSupplier.SupplierID;
                // The parent is the selected dropdown value, which is either a top-level Cid or
                // "0".
                subCategoryDetail.ParentID = ddlCategory.SelectedValue;

                string fileName = "";

                HttpPostedFile file = fileCategory.PostedFile;
                if (file.ContentLength > 0)
                {
                    //判断图片格式
                    if (!Utils.IsImage(file))
                    {
                        Utils.ShowMsg2(this, "图片格式错误");
                        return;
                    }

                    // New logos are named "subcat" plus the current time and the original
                    // extension, saved in the same Upload/Supplier folder.
                    fileName = "subcat" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                    fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + fileName);
                }
                else
                {
                    // The shared placeholder is used when no file is sent, which is why the edit
                    // path never deletes it.
                    fileName = "nopic.gif";
                }
                subCategoryDetail.Logo = fileName;

                int result = SubCategoryDB.AddSubCategory(subCategoryDetail);
                if (result > 0)
                {
                    Response.Write(Utils.ShowMsg("添加成功！"));
                    // After a successful add, the browser goes back to Store_Category_Add.aspx.
                    Response.Write(Utils.Redirect("Store_Category_Add.aspx"));
                }
            }
        }
    }
}
