/*
 * Lets an admin attach custom fields, and items under them, to the product named by the ProductID
 * query value, or to the current shopping cart when that value is "0". On the first load it fills
 * the grid and the field-name dropdown from ProductDB.GetProductCustomFields, and fills the
 * checkbox list from the shared existing items. The submit button either creates a field, when the
 * dropdown is on its "0" entry, or adds items to the chosen field. ddlTypes picks between one
 * typed item and the checked existing items, and it also switches which of the two panels is
 * shown. Every change ends by re-binding the grid and the dropdown so they match the database.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class ProductCustomField : AdminBase
    {
        protected DataGrid dgCustomField;
        protected TextBox txtNewFieldName;
        protected TextBox txtNewFieldValue;
        protected CheckBox cbxMultiple;
        protected CheckBox cbxCountable;
        protected Button btnSubmit;
        protected CheckBox cbxSelected;
        protected DropDownList ddlCustomFieldNames;
        protected TextBox txtPrice;
        protected TextBox txtShopProductID;
        protected DropDownList ddlTypes;
        protected Panel pnlType1;
        protected Panel pnlType2;
        protected CheckBoxList cblItems;
        protected Repeater rptCustomField;

        private void Page_Load(object sender, EventArgs e)
        {
            // This is added on every request, postbacks included, so the dropdown's client-side
            // change handler is always present.
            ddlCustomFieldNames.Attributes.Add("onchange", "newCustomField()");
            // Binding happens only on the first load because re-binding on a postback would reset
            // the dropdown selection and the checked items before the click handlers read them.
            if (!base.IsPostBack)
            {
                this.BindCustomField();
                this.BindCustomFieldNames();
                this.BindExistFieldItems();
            }
        }

        /// <summary>
        /// Each item's value is "ItemName,Price", for example "Red,5.00". btnSubmit_Click splits
        /// this on commas and takes segment 0 as the name and segment 1 as the price. The display
        /// text is the same pair with a suffix character added.
        /// </summary>
        private void BindExistFieldItems()
        {
            this.cblItems.Items.Clear();
            ProductDB db = new ProductDB();
            DataTable existFieldItems = db.GetExistFieldItems();
            for (int i = 0; i < existFieldItems.Rows.Count; i++)
            {
                ListItem item2 = new ListItem(existFieldItems.Rows[i]["ItemName"].ToString() + "," + existFieldItems.Rows[i]["Price"].ToString() + "元", existFieldItems.Rows[i]["ItemName"].ToString() + "," + existFieldItems.Rows[i]["Price"].ToString());
                this.cblItems.Items.Add(item2);
            }
        }

        /// <summary>
        /// ProductID "0" means the custom fields belong to the current shopping cart ID, not to a
        /// product. If the ProductID query value is absent, Trim is called on null and throws.
        /// </summary>
        public void BindCustomField()
        {
            string shoppingCartId = "";
            if (base.Request.QueryString["ProductID"].Trim() == "0")
            {
                ShoppingCartDB end = new ShoppingCartDB();
                shoppingCartId = end.GetShoppingCartId();
            }
            else
            {
                shoppingCartId = base.Request.QueryString["ProductID"];
            }
            ProductDB nb2 = new ProductDB();
            // The reader is closed only after DataBind has read it to the end.
            SqlDataReader productCustomFields = nb2.GetProductCustomFields(shoppingCartId.Trim());
            this.dgCustomField.DataSource = productCustomFields;
            this.dgCustomField.DataBind();
            productCustomFields.Close();
        }

        /// <summary>
        /// The list is rebuilt from scratch with a leading item of value "0", which btnSubmit_Click
        /// treats as "create a new field". After that comes one item per existing field, with
        /// column 2 as its text and column 0, the field ID, as its value.
        /// </summary>
        private void BindCustomFieldNames()
        {
            string shoppingCartId = "";
            if (base.Request.QueryString["ProductID"].Trim() == "0")
            {
                ShoppingCartDB end = new ShoppingCartDB();
                shoppingCartId = end.GetShoppingCartId();
            }
            else
            {
                shoppingCartId = base.Request.QueryString["ProductID"];
            }
            ProductDB nb2 = new ProductDB();
            this.ddlCustomFieldNames.Items.Clear();
            ListItem item2 = new ListItem("新建扩展属性名==>", "0");
            this.ddlCustomFieldNames.Items.Add(item2);
            ListItem item = null;
            SqlDataReader productCustomFields = nb2.GetProductCustomFields(shoppingCartId.Trim());
            // The loop calls Read, builds the item in the body, then adds it in the iterator step,
            // so each row is added exactly once and an empty reader adds nothing.
            for (; productCustomFields.Read(); this.ddlCustomFieldNames.Items.Add(item))
            {
                item = new ListItem(productCustomFields.GetString(2), productCustomFields.GetInt32(0).ToString());
            }
            productCustomFields.Close();
        }

        /// <summary>
        /// A fieldID that is not an integer makes int.Parse throw a FormatException.
        /// </summary>
        public DataTable GetFieldItems(string fieldID)
        {
            ProductDB nb = new ProductDB();
            return nb.GetFieldItems(int.Parse(fieldID));
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit so that Page_Load is attached before the
            // Load event fires.
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.dgCustomField.ItemCommand += new DataGridCommandEventHandler(this.dgCustomField_ItemCommand);
            this.ddlTypes.SelectedIndexChanged += new EventHandler(this.ddlTypes_SelectedIndexChanged);
            this.btnSubmit.Click += new EventHandler(this.btnSubmit_Click);
            base.Load += new EventHandler(this.Page_Load);
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            string productID = "";
            // This uses the same rule as BindCustomField: "0" means the shopping cart ID stands in
            // as the product key.
            if (base.Request.QueryString["ProductID"].Trim() == "0")
            {
                ShoppingCartDB end = new ShoppingCartDB();
                productID = end.GetShoppingCartId();
            }
            else
            {
                productID = base.Request.QueryString["ProductID"];
            }
            ProductDB nb2 = new ProductDB();
            // The dropdown's "0" entry means a new field named by txtNewFieldName must be created
            // first.
            if (this.ddlCustomFieldNames.SelectedValue.Trim() == "0")
            {
                if (this.ddlTypes.SelectedValue == "1")
                {
                    // For type "1", one call creates the field together with a single typed item
                    // and its price. An empty or non-numeric txtShopProductID or txtPrice throws a
                    // FormatException before anything is saved.
                    nb2.AddProductCustomField(productID, this.txtNewFieldName.Text.Trim(), this.cbxMultiple.Checked, this.cbxCountable.Checked, 1, int.Parse(this.txtShopProductID.Text.Trim()), this.txtNewFieldValue.Text.Trim(), decimal.Parse(this.txtPrice.Text.Trim()), this.cbxSelected.Checked);
                }
                else
                {
                    // Otherwise the new field is created alone, and the ID it returns is used as
                    // the parent for each checked existing item.
                    int newFieldID = nb2.AddProductCustomField(productID, this.txtNewFieldName.Text.Trim(), this.cbxMultiple.Checked, this.cbxCountable.Checked, 1, int.Parse(this.txtShopProductID.Text.Trim()));
                    foreach (ListItem item in this.cblItems.Items)
                    {
                        if (item.Selected)
                        {
                            char[] chArray1 = new char[] { ',' };
                            string[] strArray = item.Value.Split(chArray1);
                            nb2.AddCustomFieldItem(int.Parse(this.txtShopProductID.Text.Trim()), productID, newFieldID, strArray[0], decimal.Parse(strArray[1].Trim()), this.cbxSelected.Checked);
                        }
                    }
                }
            }
            else if (this.ddlTypes.SelectedValue == "1")
            {
                nb2.AddCustomFieldItem(int.Parse(this.txtShopProductID.Text.Trim()), productID, int.Parse(this.ddlCustomFieldNames.SelectedValue.Trim()), this.txtNewFieldValue.Text.Trim(), decimal.Parse(this.txtPrice.Text.Trim()), this.cbxSelected.Checked);
            }
            else
            {
                foreach (ListItem item2 in this.cblItems.Items)
                {
                    if (item2.Selected)
                    {
                        char[] chArray2 = new char[] { ',' };
                        string[] strArray2 = item2.Value.Split(chArray2);
                        nb2.AddCustomFieldItem(int.Parse(this.txtShopProductID.Text.Trim()), productID, int.Parse(this.ddlCustomFieldNames.SelectedValue.Trim()), strArray2[0], decimal.Parse(strArray2[1].Trim()), this.cbxSelected.Checked);
                    }
                }
            }
            // The numeric boxes are reset to "0" rather than left empty, so the next submit can
            // parse them. cblItems is not rebound, so its checks carry over.
            this.txtNewFieldName.Text = "";
            this.txtNewFieldValue.Text = "";
            this.txtPrice.Text = "0";
            this.txtShopProductID.Text = "0";
            this.BindCustomField();
            this.BindCustomFieldNames();
        }

        /// <summary>
        /// The command name is lowercased, so "Update" and "update" match the same case. Any other
        /// command skips both cases but still re-binds and shows the success message.
        /// </summary>
        private void dgCustomField_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            ProductDB nb = new ProductDB();
            switch (e.CommandName.ToLower())
            {
                case "update":
                {
                    // The control IDs must match the IDs in the grid's item template, or
                    // FindControl returns null and reading Text throws.
                    TextBox customField = (TextBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("CustomField");
                    CheckBox isMultiple = (CheckBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("isMultiple");
                    CheckBox isCountable = (CheckBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("isCountable");
                    nb.UpdateProductCustomField(int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString()), customField.Text.Trim(), isMultiple.Checked, isCountable.Checked);
                    break;
                }
                case "delete":
                    nb.DeleteProductCustomField(int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString()));
                    break;
            }
            this.BindCustomField();
            this.BindCustomFieldNames();
            WebUtils.ShowMsg2(this, "您的操作已成功");
        }

        /// <summary>
        /// Value "1" shows pnlType1, matching btnSubmit_Click's single-typed-item branch. Any other
        /// value shows pnlType2, matching its checked-items branch.
        /// </summary>
        private void ddlTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.ddlTypes.SelectedValue == "1")
            {
                this.pnlType1.Visible = true;
                this.pnlType2.Visible = false;
            }
            else
            {
                this.pnlType1.Visible = false;
                this.pnlType2.Visible = true;
            }
        }
    }
}
