/*
 * Lets an admin attach custom fields and priced items to a product, or to the current shopping
 * cart when the ProductID query value is "0". On first load, Page_Load fills the field grid, the
 * field-name dropdown and a checkbox list of existing items. btnSubmit_Click then either creates a
 * new field with its items or adds items to the field picked in the dropdown, and rebinds the grid
 * and dropdown. Grid commands update or delete a field. BindCustomField, BindCustomFieldNames and
 * btnSubmit_Click each resolve the same key from the query string, so they must stay in step.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin 
{
	
	public class ProductCustomField : System.Web.UI.Page 
	{
		protected System.Web.UI.WebControls.DataGrid dgCustomField;
    
    protected System.Web.UI.WebControls.TextBox txtNewFieldName;
    protected System.Web.UI.WebControls.TextBox txtNewFieldValue;

    protected System.Web.UI.WebControls.CheckBox cbxMultiple;
    protected System.Web.UI.WebControls.CheckBox cbxCountable;
    protected System.Web.UI.WebControls.Button btnSubmit;
    protected System.Web.UI.WebControls.CheckBox cbxSelected;
    protected System.Web.UI.WebControls.DropDownList ddlCustomFieldNames;
    protected System.Web.UI.WebControls.TextBox txtPrice;
    protected System.Web.UI.WebControls.TextBox txtShopProductID;
    protected System.Web.UI.WebControls.DropDownList ddlTypes;
    protected System.Web.UI.WebControls.Panel pnlType1;
    protected System.Web.UI.WebControls.Panel pnlType2;
    protected System.Web.UI.WebControls.CheckBoxList cblItems;
    protected System.Web.UI.WebControls.Repeater rptCustomField;
      
		#region 事件处理方法
		private void Page_Load(object sender, System.EventArgs e)
		{
      // Runs the client-side newCustomField() script whenever a different field name is picked.
      ddlCustomFieldNames.Attributes.Add("onchange","newCustomField()");

      // Binding only on the first request keeps posted checkbox states in cblItems, which
      // btnSubmit_Click reads. Rebinding on postback would clear them first.
      if(!IsPostBack)
      {
        BindCustomField();
        BindCustomFieldNames();
        BindExistFieldItems();
      }
		}

    /// <summary>
    /// Each item shows "name,price元" and carries the value "name,price". For example, ItemName
    /// "Red" with Price 5.00 gives the value "Red,5.00". btnSubmit_Click splits that value on
    /// commas and takes part 1 as the price, so item names must not contain a comma.
    /// </summary>
    private void BindExistFieldItems()
    {
      cblItems.Items.Clear();

      ProductDB productService = new ProductDB();
      DataTable dt = productService.GetExistFieldItems();

      for(int i=0;i<dt.Rows.Count;i++)
      {
        ListItem item = new ListItem(dt.Rows[i]["ItemName"].ToString() + "," + dt.Rows[i]["Price"].ToString() + "元",dt.Rows[i]["ItemName"].ToString() + "," + dt.Rows[i]["Price"].ToString());

        cblItems.Items.Add(item);
      }

    }

    /// <summary>
    /// A ProductID of "0" keys the fields by the current cart id from ShoppingCartDB; any other
    /// value is used as the key itself. A missing ProductID makes Trim throw a
    /// NullReferenceException.
    /// </summary>
    public void BindCustomField()
		{
      string shoppingCartId = "";

      if(Request.QueryString["ProductID"].Trim() == "0")
      {
        ShoppingCartDB mShoppingCart = new ShoppingCartDB();

        shoppingCartId = mShoppingCart.GetShoppingCartId();
      }
      else
      {
        shoppingCartId = Request.QueryString["ProductID"];
      }
      
      ProductDB bus = new ProductDB();

      // The grid reads rows straight from the open reader during DataBind, so the reader may only
      // be closed afterwards.
      SqlDataReader dr = bus.GetProductCustomFields(shoppingCartId.Trim());
			dgCustomField.DataSource = dr;
			dgCustomField.DataBind();

      dr.Close();
		}

    /// <summary>
    /// Uses the same query as the grid: column 2 becomes the text and column 0 the value. The
    /// leading entry with value "0" is the marker btnSubmit_Click checks to create a new field.
    /// </summary>
    private void BindCustomFieldNames()
    {
      string shoppingCartId = "";

      if(Request.QueryString["ProductID"].Trim() == "0")
      {
        ShoppingCartDB mShoppingCart = new ShoppingCartDB();

        shoppingCartId = mShoppingCart.GetShoppingCartId();
      }
      else
      {
        shoppingCartId = Request.QueryString["ProductID"];
      }
      
      ProductDB bus = new ProductDB();

      this.ddlCustomFieldNames.Items.Clear();

      ListItem li = new ListItem("新建扩展属性名==>","0");

      this.ddlCustomFieldNames.Items.Add(li);

      SqlDataReader dr = bus.GetProductCustomFields(shoppingCartId.Trim());

      while(dr.Read())
      {
        ListItem li2 = new ListItem(dr.GetString(2),dr.GetInt32(0).ToString());
        this.ddlCustomFieldNames.Items.Add(li2);
      }

      dr.Close();
    }

    /// <summary>
    /// Parses the id with int.Parse, so a non-numeric id throws a FormatException.
    /// </summary>
    public DataTable GetFieldItems(string fieldID)
    {
      ProductDB bus = new ProductDB();

      return bus.GetFieldItems(int.Parse(fieldID));
    }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
      this.dgCustomField.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_ItemCommand);
      this.ddlTypes.SelectedIndexChanged += new System.EventHandler(this.ddlTypes_SelectedIndexChanged);
      this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
      this.Load += new System.EventHandler(this.Page_Load);

    }
		#endregion

    /// <summary>
    /// txtShopProductID and txtPrice go through int.Parse and decimal.Parse, so a blank or
    /// non-numeric entry throws before anything is saved.
    /// </summary>
    private void btnSubmit_Click(object sender, System.EventArgs e)
    {
      string shoppingCartId = "";

      if(Request.QueryString["ProductID"].Trim() == "0")
      {
        ShoppingCartDB mShoppingCart = new ShoppingCartDB();

        shoppingCartId = mShoppingCart.GetShoppingCartId();
      }
      else
      {
        shoppingCartId = Request.QueryString["ProductID"];
      }
      
      ProductDB productService = new ProductDB();

      /*判断是否是新增自定义字段名称*/
      if(ddlCustomFieldNames.SelectedValue.Trim() == "0")
      {
        // Type "1" stores one typed value with a typed price. Any other type stores every checked
        // entry of cblItems.
        if(this.ddlTypes.SelectedValue == "1")//文本输入类型
        {
          // This overload creates the field together with its single item in one call.
          productService.AddProductCustomField(shoppingCartId,this.txtNewFieldName.Text.Trim(),cbxMultiple.Checked,cbxCountable.Checked,1,int.Parse(txtShopProductID.Text.Trim()),txtNewFieldValue.Text.Trim(),decimal.Parse(txtPrice.Text.Trim()),cbxSelected.Checked);
        }
        else//类表选择类型
        {
          // The returned id of the new field is what each checked item below gets attached to.
          int newFieldID = productService.AddProductCustomField(shoppingCartId,this.txtNewFieldName.Text.Trim(),cbxMultiple.Checked,cbxCountable.Checked,1,int.Parse(txtShopProductID.Text.Trim()));

          foreach(ListItem li in cblItems.Items)
          {
            if(li.Selected)
            {
              string[] strValue = li.Value.Split(',');
              // strValue[0] is the item name and strValue[1] is its price, as built in
              // BindExistFieldItems.
              productService.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),shoppingCartId,newFieldID,strValue[0],decimal.Parse(strValue[1].Trim()),cbxSelected.Checked);
            }
          }
        }
      }
      else
      {
        if(this.ddlTypes.SelectedValue == "1")//文本输入类型
        {
          // For an existing field, the dropdown value is the field id that the item is added to.
          productService.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),shoppingCartId,int.Parse(ddlCustomFieldNames.SelectedValue.Trim()),this.txtNewFieldValue.Text.Trim(),decimal.Parse(this.txtPrice.Text.Trim()),cbxSelected.Checked);
        }
        else//列表选择类型
        {
          foreach(ListItem li in cblItems.Items)
          {
            if(li.Selected)
            {
              string[] strValue = li.Value.Split(',');
              productService.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),shoppingCartId,int.Parse(this.ddlCustomFieldNames.SelectedValue.Trim()),strValue[0],decimal.Parse(strValue[1].Trim()),cbxSelected.Checked);
            }
          }
        }
      }

      // Price and shop product id are reset to "0" rather than empty so the next submit can still
      // parse them.
      this.txtNewFieldName.Text = "";
      this.txtNewFieldValue.Text = "";
      this.txtPrice.Text = "0";
      this.txtShopProductID.Text = "0";

      // Rebinds the grid and the dropdown so a newly created field shows up in both. cblItems is
      // not rebound, so its checks stay as they were.
      BindCustomField();
      BindCustomFieldNames();
    }

    /// <summary>
    /// The command name is lowercased, so "Update" and "update" both match. Any other command only
    /// rebinds and shows the success message.
    /// </summary>
    private void dgCustomField_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      ProductDB bus = new ProductDB();

      switch(e.CommandName.ToLower())
      {
        case "update":
          TextBox fName = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("CustomField"); 
          CheckBox isMultiple = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isMultiple");
          CheckBox isCountable = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isCountable");
          // DataKeys holds each row's field id at the same index as the grid item.
          bus.UpdateProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()),fName.Text.Trim(),isMultiple.Checked,isCountable.Checked);
          break;
        case "delete":
          bus.DeleteProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()));
          break;
      }

      BindCustomField();
      BindCustomFieldNames();

      Response.Write(WebUtils.ShowMsg("您的操作已成功"));
    }

    /// <summary>
    /// Exactly one of the two panels is visible at a time: pnlType1 for type "1", pnlType2 for
    /// every other type.
    /// </summary>
    private void ddlTypes_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      if(ddlTypes.SelectedValue == "1")
      {
        pnlType1.Visible = true;
        pnlType2.Visible = false;
      }
      else
      {
        pnlType1.Visible = false;
        pnlType2.Visible = true;
      }
    }

    #endregion
	}
}
