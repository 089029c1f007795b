/*
 * Manages product fields. It checks that the current admin's Power string contains "ProductField",
 * lists all fields in a grid, and fills the edit form when ProductFieldID is in the query. A field
 * stores either plain comma-separated values or, when chkIsUseImg is checked, two comma lists kept
 * parallel by position: values, and image file names saved under Upload/productFiled. Submit, grid
 * delete and image delete all rebuild these lists as pairs and delete image files on disk that
 * drop out. Handlers re-read the field from ProductFieldDB because productFieldDs is only filled
 * during the request that uses it.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class ProductField : AdminBase
    {
        protected DataGrid dgCustomField;
        protected TextBox txtFieldValues;
        protected RadioButton rbtNotMultiple;
        protected RadioButton rbtIsMultiple;
        protected Button btnCancel;
        protected TextBox txtFieldName;
        protected CheckBox cbAddToAdvSearch;
        protected RadioButton rbNotMultiple;
        protected RadioButton rbIsMultiple;
        protected Button btnSubmit;
        protected CheckBox chkChoice;
        protected CheckBox chkIsUseImg;
        protected DropDownList ddlCategories;
        protected DataGrid dlAlreadyImgs;
        public ProductFieldDetails productFieldDs = new ProductFieldDetails();

        private void Page_Load(object sender, EventArgs e)
        {
            AdminDB nb = new AdminDB();
            // The check is a substring test on Power, so any Power text containing "ProductField"
            // passes. Response.End stops the request, so nothing below runs for a refused admin.
            if (nb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductField") < 0)
            {
                base.Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                base.Response.Write(WebUtils.Redirect("Main.aspx"));
                base.Response.End();
            }
            this.cbAddToAdvSearch.Attributes.Add("onClick", "advsearch()");
            if (!base.IsPostBack)
            {
                // Categories must be bound before ddlCategories.SelectedValue is set below.
                // Setting a value that is not among the items throws.
                this.BindParentCategory();
                this.BindProductFields();
                ProductFieldDB nb2 = new ProductFieldDB();
                if (base.Request.QueryString["ProductFieldID"] != null)
                {
                    this.productFieldDs = nb2.GetProductFieldDetails(int.Parse(base.Request.QueryString["ProductFieldID"]), -1);
                    this.txtFieldName.Text = this.productFieldDs.FieldName;
                    this.ddlCategories.SelectedValue = this.productFieldDs.CategoryFieldID.ToString();
                    this.cbAddToAdvSearch.Checked = this.productFieldDs.AddToAdvSearch;
                    this.rbIsMultiple.Checked = this.productFieldDs.IsMultiple;
                    this.chkChoice.Checked = this.productFieldDs.IsChoice;
                    this.chkIsUseImg.Checked = this.productFieldDs.IsUseImg;
                    this.txtFieldValues.Text = this.productFieldDs.FieldValues;
                    // The image grid is only bound when the field already has stored image names.
                    if (this.productFieldDs.ProductFieldImgs != "")
                    {
                        this.BindAlreadyImgs(this.productFieldDs.FieldValues, this.productFieldDs.ProductFieldImgs);
                    }
                }
            }
        }

        /// <summary>
        /// Row i pairs value i with image i, and the row count follows the image list. For example,
        /// values "x,y" with images "a.gif,b.jpg" give rows (x,a.gif) and (y,b.jpg). The row index
        /// is the position that dlAlreadyImgs_DeleteCommand removes.
        /// </summary>
        private void BindAlreadyImgs(string fieldValues, string productFieldImgs)
        {
            if (productFieldImgs != "")
            {
                char[] chArray1 = new char[] { ',' };
                string[] strArray = fieldValues.Split(chArray1);
                char[] chArray2 = new char[] { ',' };
                string[] strArray2 = productFieldImgs.Split(chArray2);
                DataTable table = new DataTable();
                table.Columns.Add(new DataColumn("FieldValues", typeof(string)));
                table.Columns.Add(new DataColumn("FieldImgs", typeof(string)));
                for (int i = 0; i < strArray2.Length; i++)
                {
                    DataRow row = table.NewRow();
                    row[0] = strArray[i];
                    row[1] = strArray2[i];
                    table.Rows.Add(row);
                }
                this.dlAlreadyImgs.DataSource = table;
                this.dlAlreadyImgs.DataBind();
            }
        }

        private void BindParentCategory()
        {
            this.ddlCategories.Items.Clear();
            CategoryFieldDB nb = new CategoryFieldDB();
            ListItem item = null;
            SqlDataReader categoryFields = nb.GetCategoryFields();
            for (; categoryFields.Read(); this.ddlCategories.Items.Add(item))
            {
                // Column 1 is shown as the text, and column 0, the category ID, becomes the item
                // value that is parsed on submit.
                item = new ListItem(categoryFields.GetString(1), categoryFields.GetInt32(0).ToString());
            }
            categoryFields.Close();
        }

        private void BindParentCategory(int CategoryFieldID)
        {
            this.ddlCategories.Items.Clear();
            CategoryFieldDB nb = new CategoryFieldDB();
            ListItem item = null;
            SqlDataReader categoryFields = nb.GetCategoryFields();
            for (; categoryFields.Read(); this.ddlCategories.Items.Add(item))
            {
                item = new ListItem(categoryFields.GetString(1), categoryFields.GetInt32(0).ToString());
            }
            categoryFields.Close();
        }

        private void BindProductFields()
        {
            ProductFieldDB nb = new ProductFieldDB();
            SqlDataReader productFields = nb.GetProductFields();
            this.dgCustomField.DataSource = productFields;
            this.dgCustomField.DataBind();
            productFields.Close();
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.dgCustomField.CancelCommand += new DataGridCommandEventHandler(this.dgCustomField_CancelCommand);
            this.dgCustomField.EditCommand += new DataGridCommandEventHandler(this.dgCustomField_EditCommand);
            this.dgCustomField.UpdateCommand += new DataGridCommandEventHandler(this.dgCustomField_UpdateCommand);
            this.dgCustomField.DeleteCommand += new DataGridCommandEventHandler(this.dgCustomField_DeleteCommand);
            this.dlAlreadyImgs.DeleteCommand += new DataGridCommandEventHandler(this.dlAlreadyImgs_DeleteCommand);
            this.btnSubmit.Click += new EventHandler(this.btnSubmit_Click);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.Load += new EventHandler(this.Page_Load);
        }

        /// <summary>
        /// Every call makes a fresh CategoryFieldDB lookup of one category by ID and returns only
        /// its name.
        /// </summary>
        public string GetCategoryFieldName(int categoryFieldID)
        {
            CategoryFieldDB nb = new CategoryFieldDB();
            CategoryFieldDetails details = new CategoryFieldDetails();
            details = nb.GetCategoryFieldDetails(categoryFieldID);
            return details.CategoryFieldName;
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            bool flag = this.chkIsUseImg.Checked;
            char[] chArray1 = new char[] { ',' };
            // Inputs named txtFieldValue that are posted together arrive as one comma-joined
            // string. Entry k is read for upload k, so the form must post one value per file input
            // in the same order. If no such input is posted, Split is called on null and throws.
            string[] strArray = base.Request.Form["txtFieldValue"].Split(chArray1);
            string str = "";
            string str2 = "";
            int num = 0;
            if (!flag)
            {
                // Without images, the textbox text is stored as the value list unchanged.
                str = this.txtFieldValues.Text;
            }
            else
            {
                HttpFileCollection files = HttpContext.Current.Request.Files;
                // This first pass validates every non-empty upload before any file is saved, so a
                // bad extension or a blank value aborts with nothing written to disk. File inputs
                // with no content are skipped, and so are their values.
                for (int k = 0; k < files.Count; k++)
                {
                    HttpPostedFile file = files[k];
                    if (files[k].ContentLength > 0)
                    {
                        // Only .gif and .jpg are accepted, compared in lower case, so ".JPG" also
                        // passes.
                        if ((Path.GetExtension(file.FileName).ToLower() != ".gif") && (Path.GetExtension(file.FileName).ToLower() != ".jpg"))
                        {
                            base.Response.Write(WebUtils.ShowMsg("只支持gif和jpg格式图片!"));
                            if (base.Request.QueryString["ProductFieldID"] != null)
                            {
                                // The redirect keeps ProductFieldID so the user returns to the
                                // same edit form rather than a blank add form.
                                base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Add&ProductFieldID=" + base.Request.QueryString["ProductFieldID"].ToString()));
                                return;
                            }
                            base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Add"));
                            return;
                        }
                        if (strArray[k] == "")
                        {
                            base.Response.Write(WebUtils.ShowMsg("预设值不能为空!"));
                            if (base.Request.QueryString["ProductFieldID"] != null)
                            {
                                base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Add&ProductFieldID=" + base.Request.QueryString["ProductFieldID"].ToString()));
                                return;
                            }
                            base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Add"));
                            return;
                        }
                    }
                }
                for (int i = 0; i < files.Count; i++)
                {
                    HttpPostedFile file2 = files[i];
                    if (files[i].ContentLength > 0)
                    {
                        // The name is "PF", a timestamp to the second, "_", the file index and the
                        // extension, for example PF<timestamp>_2.jpg for the third input. The
                        // index keeps names distinct within one submit.
                        string str3 = "PF" + DateTime.Now.ToString("yyyyMMddhhmmss") + "_" + i.ToString() + Path.GetExtension(file2.FileName).ToLower();
                        // Each saved file appends to both lists together, which keeps the value
                        // and image positions aligned.
                        str2 = str2 + str3 + ",";
                        str = str + strArray[i] + ",";
                        file2.SaveAs(base.Server.MapPath("../" + config.Path + "Upload/productFiled/") + str3);
                    }
                }
                // This strips the trailing comma from both lists, for example "a.gif,b.jpg,"
                // becomes "a.gif,b.jpg". Both can be trimmed because they grew in step.
                if (str2.Length != 0)
                {
                    str2 = str2.Remove(str2.Length - 1, 1);
                    str = str.Remove(str.Length - 1, 1);
                }
            }
            ProductFieldDB nb = new ProductFieldDB();
            if ((base.Request.QueryString["ProductFieldID"] != null) && (base.Request.QueryString["ProductFieldID"] != ""))
            {
                this.productFieldDs = nb.GetProductFieldDetails(int.Parse(base.Request.QueryString["ProductFieldID"]), -1);
                // The field was an image field and still is. New pairs are appended after the
                // stored ones, and if nothing new was uploaded the stored lists are kept as they
                // are.
                if (this.productFieldDs.IsUseImg && (flag != false))
                {
                    if (str != "")
                    {
                        if (this.productFieldDs.ProductFieldImgs != "")
                        {
                            str = this.productFieldDs.FieldValues + "," + str;
                            str2 = this.productFieldDs.ProductFieldImgs + "," + str2;
                        }
                    }
                    else
                    {
                        str = this.productFieldDs.FieldValues;
                        str2 = this.productFieldDs.ProductFieldImgs;
                    }
                }
                else if ((this.productFieldDs.IsUseImg && (flag == false)) && (this.productFieldDs.ProductFieldImgs != ""))
                {
                    char[] chArray3 = new char[] { ',' };
                    string[] strArray3 = this.productFieldDs.ProductFieldImgs.Split(chArray3);
                    try
                    {
                        for (int j = 0; j < strArray3.Length; j++)
                        {
                            File.Delete(base.Server.MapPath("../" + config.Path + "Upload/productFiled/" + strArray3[j].ToString()));
                        }
                    }
                    catch
                    {
                    }
                }
                // The image flag is passed as 1 or 0. A success message is written only when a
                // positive count comes back, but the redirect below is written either way.
                num = nb.UpdateProductField(int.Parse(base.Request.QueryString["ProductFieldID"].ToString()), this.txtFieldName.Text, str, this.cbAddToAdvSearch.Checked, this.rbIsMultiple.Checked, this.chkChoice.Checked, int.Parse(this.ddlCategories.SelectedValue), flag ? 1 : 0, str2);
                if (num > 0)
                {
                    base.Response.Write(WebUtils.ShowMsg("修改成功！"));
                }
            }
            else
            {
                // With no ProductFieldID, a new field is added using the same value and image
                // lists built above.
                num = nb.AddProductField(this.txtFieldName.Text, str, this.cbAddToAdvSearch.Checked, this.rbIsMultiple.Checked, this.chkChoice.Checked, int.Parse(this.ddlCategories.SelectedValue), flag ? 1 : 0, str2);
                if (num > 0)
                {
                    base.Response.Write(WebUtils.ShowMsg("添加成功！"));
                }
            }
            base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Manage"));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Manage"));
        }

        /// <summary>
        /// Setting EditItemIndex and then rebinding makes that row render with its edit template.
        /// </summary>
        private void dgCustomField_EditCommand(object source, DataGridCommandEventArgs e)
        {
            this.dgCustomField.EditItemIndex = e.Item.ItemIndex;
            this.BindProductFields();
        }

        private void dgCustomField_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            int productFieldID = int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
            TextBox fieldName = (TextBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldName");
            TextBox fieldValues = (TextBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldValues");
            CheckBox cbxAddToAdvSearch = (CheckBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("cbxAddToAdvSearch");
            RadioButton rbtIsMultiple = (RadioButton)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("rbtIsMultiple");
            CheckBox choice = (CheckBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("choice");
            // A checked choice box forces the advanced-search box off.
            if (choice.Checked)
            {
                cbxAddToAdvSearch.Checked = false;
            }
            ProductFieldDB dbDB = new ProductFieldDB();
            // Setting EditItemIndex to -1 before rebinding returns every row to its normal
            // template.
            this.dgCustomField.EditItemIndex = -1;
            this.BindProductFields();
        }

        private void dgCustomField_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            this.dgCustomField.EditItemIndex = -1;
            this.BindProductFields();
        }

        /// <summary>
        /// The image names are read and their files deleted before DeleteProductField, because
        /// after that the list can no longer be fetched. Each file has its own try, so one failure
        /// still lets the rest be attempted.
        /// </summary>
        private void dgCustomField_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            int productFieldID = int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
            ProductFieldDB nb = new ProductFieldDB();
            ProductFieldDetails productFieldDetails = new ProductFieldDetails();
            productFieldDetails = nb.GetProductFieldDetails(productFieldID, -1);
            if (productFieldDetails.IsUseImg)
            {
                string str = productFieldDetails.ProductFieldImgs;
                if (str != "")
                {
                    char[] chArray1 = new char[] { ',' };
                    string[] strArray = str.Split(chArray1);
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        try
                        {
                            File.Delete(base.Server.MapPath("../" + config.Path + "Upload/productFiled/" + strArray[i].ToString()));
                        }
                        catch
                        {
                        }
                    }
                }
            }
            nb.DeleteProductField(productFieldID);
            this.BindProductFields();
        }

        /// <summary>
        /// The stored lists are re-read, then rebuilt without the clicked row, and that row's file
        /// is deleted. For example, images "a.gif,b.jpg,c.gif" with values "x,y,z" and row 1
        /// clicked delete b.jpg and leave "a.gif,c.gif" and "x,z". Blank image names are also
        /// dropped while rebuilding.
        /// </summary>
        private void dlAlreadyImgs_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            ProductFieldDB nb = new ProductFieldDB();
            this.productFieldDs = nb.GetProductFieldDetails(int.Parse(base.Request.QueryString["ProductFieldID"].ToString()), -1);
            string productFieldImgs = this.productFieldDs.ProductFieldImgs;
            string fieldValues = this.productFieldDs.FieldValues;
            char[] chArray1 = new char[] { ',' };
            string[] strArray = productFieldImgs.Split(chArray1);
            char[] chArray2 = new char[] { ',' };
            string[] strArray2 = fieldValues.Split(chArray2);
            int length = strArray.Length;
            string str3 = "";
            string str4 = "";
            for (int i = 0; i < length; i++)
            {
                if (e.Item.ItemIndex == i)
                {
                    try
                    {
                        File.Delete(base.Server.MapPath("../" + config.Path + "Upload/productFiled/" + strArray[i].ToString()));
                    }
                    catch
                    {
                    }
                }
                else if (strArray[i].ToString().Trim() != "")
                {
                    str3 = str3 + strArray[i].ToString() + ",";
                    str4 = str4 + strArray2[i].ToString() + ",";
                }
            }
            // The trailing comma is removed only when something was kept. If every image was
            // removed, both lists are stored as empty strings.
            if ((strArray.Length != 0) && (str3 != ""))
            {
                str3 = str3.Remove(str3.Length - 1, 1);
                str4 = str4.Remove(str4.Length - 1, 1);
            }
            nb.UpdateFieldImgs(int.Parse(base.Request.QueryString["ProductFieldID"]), str3, str4);
            // Redirecting back reloads the edit form, whose first load re-binds the remaining
            // images.
            base.Response.Write(WebUtils.Redirect("ProductField.aspx?Action=Add&ProductFieldID=" + base.Request.QueryString["ProductFieldID"].ToString()));
        }
    }
}
