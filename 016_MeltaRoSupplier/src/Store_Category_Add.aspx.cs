/*
 * Adds, edits and deletes a supplier's store categories on two levels: top-level categories that
 * carry a display option, and child categories under a parent. The query string chooses the mode.
 * action=del with cid deletes at load time, pid adds a child under a parent picked from
 * ddlCategory, cid alone edits, and none of them adds a top-level category. Page_Load only fills
 * the form. btnSubmint_Click repeats the same query-string tests, reloads the category from the
 * database for edits, stores any uploaded logo under Upload/Supplier and saves. Every successful
 * write removes the supplier's "SubCategorys_" cache entry.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Supplier
{
    public class Store_Category_Add : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.DropDownList ddlCategory;
        protected System.Web.UI.WebControls.TextBox txtSort;
        protected System.Web.UI.HtmlControls.HtmlInputFile fileCategory;
        protected System.Web.UI.WebControls.RadioButtonList radDisplay;
        protected System.Web.UI.WebControls.Button btnSubmit;

        /// <summary>
        /// Filled from the database only when the edit form loads. Each postback gets a fresh
        /// instance, which is why the submit handler fetches the category again before editing.
        /// </summary>
        protected SubCategoryDetail subCategoryDetail = new SubCategoryDetail();
        /// <summary>
        /// Set only when the edit form shows a child category, whose display option is not loaded
        /// into radDisplay.
        /// </summary>
        protected bool isHideRadDisplay;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The delete branch needs both action and cid. A request with both but an action
                // other than "del" does nothing, and pid is not examined.
                if (!string.IsNullOrEmpty(Request.QueryString["action"]) && !string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    if (Request.QueryString["action"] == "del")
                    {
                        DeleteCategory(Request.QueryString["cid"]);
                    }
                }
                else
                    if (!string.IsNullOrEmpty(Request.QueryString["pid"]))
                    {
                        lblTitleInfo.Text = "添加子分类";
                        InitddlCategory();
                    }
                    else
                        if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                        {
                            // The lookup is given the current supplier's ID together with cid. A
                            // null result sends the user back to the category list before any
                            // field is filled.
                            subCategoryDetail = SubCategoryDB.GetSubCategoryDetail(Request.QueryString["cid"], CurrentSupplier.SupplierID);
                            if (subCategoryDetail == null)
                            {
                                Response.Write(Utils.ShowMsg("分类不存在！"));
                                Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                                return;
                            }
                            // Depth 1 marks a top-level category, and only these carry the display
                            // flag. Stype true is shown as index 1 of radDisplay and false as
                            // index 0.
                            if (subCategoryDetail.Depth == 1)
                            {
                                lblTitleInfo.Text = "编辑一级分类";
                                this.txtName.Text = subCategoryDetail.CName;
                                this.txtSort.Text = subCategoryDetail.Sort.ToString();
                                this.radDisplay.SelectedIndex = subCategoryDetail.Stype ? 1 : 0;
                            }
                            else
                            {
                                lblTitleInfo.Text = "编辑子分类";
                                this.txtName.Text = subCategoryDetail.CName;
                                this.txtSort.Text = subCategoryDetail.Sort.ToString();
                                isHideRadDisplay = true;
                            }
                        }
            }
        }

        protected void btnSubmint_Click(object sender, EventArgs e)
        {
            #region 新添加的
            // The branch order mirrors Page_Load: pid means adding a child, a cid accepted by
            // Utils.request means editing, and anything else adds a top-level category. int.Parse
            // on the sort box throws if its text is not a whole number.
            if (!string.IsNullOrEmpty(Request.QueryString["pid"]))
            {
                subCategoryDetail.CName = txtName.Text.Trim();
                subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());
                subCategoryDetail.Sid = CurrentSupplier.SupplierID;
                // The parent comes from the dropdown, which InitddlCategory preselected from pid.
                // Its placeholder item has the value "0".
                subCategoryDetail.ParentID = ddlCategory.SelectedValue;
                string schemaPath = "";
                HttpPostedFile file = fileCategory.PostedFile;
                // An empty upload falls back to the shared "nopic.gif" image. A non-image upload
                // stops the handler before anything is saved.
                if (file.ContentLength > 0)
                {
                    if (!Utils.IsImage(file))
                    {
                        Utils.ShowMsg2(this.Page, "图片格式错误");
                        return;
                    }

                    // The stored name is a prefix, the current time to the second and the uploaded
                    // file's extension. The file goes under Upload/Supplier, and only the name is
                    // kept in Logo.
                    schemaPath = "subcat" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                    fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + schemaPath);

                }
                else
                {
                    schemaPath = "nopic.gif";
                }
                subCategoryDetail.Logo = schemaPath;
                int result = MeltaRo.Utility.SubCategoryDB.AddSubCategory(subCategoryDetail);
                if (result > 0)
                {
                    // Removes this supplier's cached category list so it does not keep showing the
                    // state from before this change.
                    this.Cache.Remove("SubCategorys_" + CurrentSupplier.SupplierID.ToString());
                    Response.Write(Utils.ShowMsg("添加子分类成功！"));
                    Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("添加子分类失败！"));
                    Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                }
            }
            #endregion
            #region 编辑
            else
                if (MeltaRo.Common.Utils.request(Request.QueryString["cid"]))
                {
                    // The category is read again here because subCategoryDetail is a fresh object
                    // on postback. Depth then decides which fields the form may change.
                    subCategoryDetail = MeltaRo.Utility.SubCategoryDB.GetSubCategoryDetail(Request.QueryString["cid"], CurrentSupplier.SupplierID);
                    if (null == subCategoryDetail)
                    {
                        Response.Write(Utils.ShowMsg("分类不存在！"));
                        Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                        return;
                    }
                    if (subCategoryDetail.Depth == 1)
                    {
                        subCategoryDetail.CName = txtName.Text.Trim();
                        subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());
                        // Index 0 of radDisplay maps to Stype false, and any other index maps to
                        // true.
                        subCategoryDetail.Stype = (this.radDisplay.SelectedIndex == 0 ? false : true);
                        string schemaPath = "";
                        HttpPostedFile file = fileCategory.PostedFile;
                        if (file.ContentLength > 0)
                        {
                            if (!Utils.IsImage(file))
                            {
                                Utils.ShowMsg2(this.Page, "图片格式错误");
                                return;
                            }

                            // The previous logo file is deleted before the new one is saved. The
                            // exception is "nopic.gif", which every category added without an
                            // image on this page points to.
                            if (File.Exists(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo) && subCategoryDetail.Logo.ToLower() != "nopic.gif")
                            {
                                File.Delete(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo);
                            }
                            // The edit path uses a "supplier_" prefix and a time one second
                            // earlier than now. Without an upload, Logo keeps its old name.
                            schemaPath = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                            fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + schemaPath);
                            subCategoryDetail.Logo = schemaPath;
                        }
                        int result = MeltaRo.Utility.SubCategoryDB.UpdateSubCategory(subCategoryDetail);
                        if (result > 0)
                        {
                            this.Cache.Remove("SubCategorys_" + CurrentSupplier.SupplierID.ToString());
                            Response.Write(Utils.ShowMsg("修改分类成功！"));
                            Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                        }
                        else
                        {
                            Response.Write(Utils.ShowMsg("修改分类失败！"));
                            Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                        }
                    }
                    else
                    {
                        // Child categories update only name, sort and logo. Stype and the parent
                        // are left as loaded.
                        subCategoryDetail.CName = txtName.Text.Trim();
                        subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());
                        string schemaPath = "";
                        HttpPostedFile file = fileCategory.PostedFile;
                        if (file.ContentLength > 0)
                        {
                            if (!Utils.IsImage(file))
                            {
                                Utils.ShowMsg2(this.Page, "图片格式错误");
                                return;
                            }
                            if (File.Exists(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo) && subCategoryDetail.Logo.ToLower() != "nopic.gif")
                            {
                                File.Delete(Server.MapPath("../Upload/Supplier/") + subCategoryDetail.Logo);
                            }
                            schemaPath = "supplier_" + DateTime.Now.AddSeconds(-1).ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                            fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + schemaPath);
                            subCategoryDetail.Logo = schemaPath;
                        }
                        int result = MeltaRo.Utility.SubCategoryDB.UpdateSubCategory(subCategoryDetail);
                        if (result > 0)
                        {
                            this.Cache.Remove("SubCategorys_" + CurrentSupplier.SupplierID.ToString());
                            Response.Write(Utils.ShowMsg("修改子分类成功！"));
                            Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                        }
                        else
                        {
                            Response.Write(Utils.ShowMsg("修改子分类失败！"));
                            Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                        }
                    }
                }
            #endregion
            #region 新添加一级分类
                else
                {
                    subCategoryDetail.CName = txtName.Text.Trim();
                    subCategoryDetail.Sort = int.Parse(txtSort.Text.Trim());
                    subCategoryDetail.Sid = CurrentSupplier.SupplierID;
                    // ParentID "0" marks the new category as top-level, matching the placeholder
                    // value used in ddlCategory.
                    subCategoryDetail.ParentID = "0";
                    subCategoryDetail.Stype = (this.radDisplay.SelectedIndex == 0 ? false : true);
                    string schemaPath = "";
                    HttpPostedFile file = fileCategory.PostedFile;
                    if (file.ContentLength > 0)
                    {
                        if (!Utils.IsImage(file))
                        {
                            Utils.ShowMsg2(this.Page, "图片格式错误");
                            return;
                        }
                        schemaPath = "subcat" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + System.IO.Path.GetExtension(file.FileName);
                        fileCategory.PostedFile.SaveAs(Server.MapPath("../Upload/Supplier/") + schemaPath);
                    }
                    else
                    {
                        schemaPath = "nopic.gif";
                    }
                    subCategoryDetail.Logo = schemaPath;
                    int result = MeltaRo.Utility.SubCategoryDB.AddSubCategory(subCategoryDetail);
                    if (result > 0)
                    {
                        this.Cache.Remove("SubCategorys_" + CurrentSupplier.SupplierID.ToString());
                        Response.Write(Utils.ShowMsg("添加分类成功！"));
                        Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg("添加分类失败！"));
                        Response.Write(Utils.Redirect("Store_Category_List.aspx"));
                    }
                }
            #endregion
        }

        /// <summary>
        /// 绑定一级分类菜单
        /// </summary>
        private void InitddlCategory()
        {
            // Cleared first so repeated calls do not duplicate items. The placeholder "0" comes
            // before the supplier's top-level categories, and the one whose Cid equals pid is
            // preselected.
            this.ddlCategory.Items.Clear();
            SubCategoryDetail[] subInfos = SubCategoryDB.GetTopSubCategorysBySid(CurrentSupplier.SupplierID);
            ListItem li = new ListItem("选择一级分类", "0");
            ddlCategory.Items.Add(li);
            int len = subInfos.Length;
            for (int i = 0; i < len; i++)
            {
                ListItem liinner = new ListItem(subInfos[i].CName, subInfos[i].Cid);
                ddlCategory.Items.Add(liinner);
                if (Request.QueryString["pid"] != null)
                {
                    if (subInfos[i].Cid == Request.QueryString["pid"])
                    {
                        liinner.Selected = true;
                    }
                }
            }
        }

        private void DeleteCategory(string cid)
        {
            // Deletion is keyed by both cid and the supplier ID. A result above 0 counts as
            // success and clears the cached category list.
            int result = MeltaRo.Utility.SubCategoryDB.DeleteSubCategory(cid, CurrentSupplier.SupplierID);
            if (result > 0)
            {
                this.Cache.Remove("SubCategorys_" + CurrentSupplier.SupplierID.ToString());
                Response.Write(Utils.ShowMsg("删除分类成功！"));
                Response.Write(Utils.Redirect("Store_Category_List.aspx"));
            }
            else
            {
                Response.Write(Utils.ShowMsg("删除分类失败！"));
                Response.Write(Utils.Redirect("Store_Category_List.aspx"));
            }
        }
    }
}
