/*
 * Admin page that manages a product's custom fields and the items under each field. The product
 * key comes from the ProductID query value, and "0" means the id returned by ShoppingCartDB is
 * used instead. The first load binds the field grid, the field-name dropdown (which starts with a
 * "new field" entry of value "0") and a checkbox list of existing items stored as "name,price".
 * Submit either creates a field or adds items to the selected one, taking a single typed item in
 * type 1 or the ticked list items otherwise. After submit or a grid update or delete, the inputs
 * are cleared and both field bindings are refreshed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// ProductCustomField 的摘要说明。
	/// </summary>
	public class ProductCustomField : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgCustomField;
		protected System.Web.UI.WebControls.DropDownList ddlCustomFieldNames;
		protected System.Web.UI.WebControls.TextBox txtNewFieldName;
		protected System.Web.UI.WebControls.CheckBox cbxMultiple;
		protected System.Web.UI.WebControls.CheckBox cbxCountable;
		protected System.Web.UI.WebControls.DropDownList ddlTypes;
		protected System.Web.UI.WebControls.Panel pnlType1;
		protected System.Web.UI.WebControls.TextBox txtNewFieldValue;
		protected System.Web.UI.WebControls.TextBox txtPrice;
		protected System.Web.UI.WebControls.CheckBox cbxSelected;
		protected System.Web.UI.WebControls.TextBox txtShopProductID;
		protected System.Web.UI.WebControls.Panel pnlType2;
		protected System.Web.UI.WebControls.CheckBoxList cblItems;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.Repeater rptCustomField;
	
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The dropdown's client-side change event calls a page script function named
			// newCustomField.
			ddlCustomFieldNames.Attributes.Add("onchange","newCustomField()");
			if(!IsPostBack)
			{		
				//绑定扩展属性
				BindCustomField();
				//绑定扩展属性名称（dropdownlist）
				BindCustomFieldNames();
				// The existing-item list is bound only on first load and is not rebuilt after a
				// submit.
				BindExistFieldItems();
			}
		}
		/// <summary>
		/// 绑定扩展属性属性值
		/// </summary>
		private void BindExistFieldItems()
		{
			//从后台查询出属性值
			
			cblItems.Items.Clear();

			ProductDB product = new ProductDB();
			DataTable dt = product.GetExistFieldItems();
			
			for(int i=0;i<dt.Rows.Count;i++)
			{

				// The text shows "name,price元" while the value keeps "name,price"; for example
				// "Red" and "5.00" give the value "Red,5.00", which the submit handler splits on
				// the comma.
				ListItem li=new ListItem(dt.Rows[i]["ItemName"].ToString()+","+dt.Rows[i]["Price"].ToString()+"元",dt.Rows[i]["ItemName"].ToString()+","+dt.Rows[i]["Price"].ToString());
				cblItems.Items.Add(li);
			}

			
		}
		
		/// <summary>
		///绑定扩展属性 
		/// </summary>
		public void BindCustomField()
		{
			//获取商品编号
			string productId="";
			// ProductID must be present, because Trim on a missing value throws; "0" switches to
			// the shopping-cart id, and the same choice is repeated in BindCustomFieldNames and
			// btnSubmit_Click.
			if(Request.QueryString["ProductID"].Trim()=="0")
			{
				ShoppingCartDB sh=new ShoppingCartDB();
				productId=sh.GetShoppingCartId();
			}
			else
			{
				productId=Request.QueryString["ProductID"];
			}
			
			ProductDB product=new ProductDB();
			SqlDataReader reader=product.GetProductCustomFields(productId.Trim());
			dgCustomField.DataSource=reader;
			dgCustomField.DataBind();
			reader.Close();
		}
		/// <summary>
		/// 绑定扩展属性名称（dropdownlist）
		/// </summary>
		private void BindCustomFieldNames()
		{
			//获取商品编号
			string productId="";
			if(Request.QueryString["ProductID"].Trim()=="0")
			{
				ShoppingCartDB sh=new ShoppingCartDB();
				productId=sh.GetShoppingCartId();
			}
			else
			{
				productId=Request.QueryString["ProductID"];
			}

			ProductDB product=new ProductDB();
			//1.将扩展属性名称绑定到dropdownlist
			//1.1先清空
			ddlCustomFieldNames.Items.Clear();
			// Value "0" marks the "new field" entry that btnSubmit_Click checks for.
			ListItem liNew=new ListItem("新建扩展属性名==>","0");
			ddlCustomFieldNames.Items.Add(liNew);
			//1.2绑定
			SqlDataReader readerName=product.GetProductCustomFields(productId.Trim());
			while(readerName.Read())
			{
				// Column 0 gives the field id used as the value, and column 2 gives the name
				// shown.
				ListItem li=new ListItem(readerName.GetString(2),readerName.GetInt32(0).ToString());
				this.ddlCustomFieldNames.Items.Add(li);
			}
			readerName.Close();
		}
		
		public DataTable GetFieldItems(string fieldID)
		{
			ProductDB product=new ProductDB();
			// fieldID must be an integer string, or int.Parse throws.
			return product.GetFieldItems(int.Parse(fieldID));

		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgCustomField.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_ItemCommand);

		}
		#endregion

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			string productId="";
			//提交扩展属性
			//获取商品编号
			if(Request.QueryString["ProductID"].Trim()=="0")
			{
				ShoppingCartDB sh=new ShoppingCartDB();
				productId=sh.GetShoppingCartId();
			}
			else
			{
				productId=Request.QueryString["ProductID"];
			}
			ProductDB product=new ProductDB();
			//如果是新建扩展属性
			if(this.ddlCustomFieldNames.SelectedValue.Trim()=="0")
			{
				//添加新扩展属性
				if(ddlTypes.SelectedValue=="1")
				{
                    
					// Type "1" creates the field together with one item taken from the value and
					// price boxes, so the price and shop product id must both parse.
					product.AddProductCustomField(productId,txtNewFieldName.Text.Trim(),this.cbxMultiple.Checked,this.cbxCountable.Checked,1,int.Parse(txtShopProductID.Text.Trim()),this.txtNewFieldValue.Text.Trim(),decimal.Parse(this.txtPrice.Text.Trim()),cbxSelected.Checked);
				}
				else
				{
					// This overload creates only the field and returns its new id, which the
					// ticked items below are attached to.
					int newFieldId=product.AddProductCustomField(productId,txtNewFieldName.Text.Trim(),this.cbxMultiple.Checked,this.cbxCountable.Checked,1,int.Parse(txtShopProductID.Text.Trim()));
					
					foreach(ListItem li in this.cblItems.Items)
					{
						if(li.Selected)
						{
							//已有的属性
							string lii=li.Value;

							// A value such as "Red,5.00" splits into the name "Red" and the price
							// "5.00".
							string[] fieldItem=lii.Split(",".ToCharArray());

							// The items are added under the id of the field just created.
							product.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),productId,newFieldId,fieldItem[0],decimal.Parse(fieldItem[1].Trim()),cbxSelected.Checked);

						}
					}

				}
			}
			else  //指定扩展属性添加
			{
				if(this.ddlTypes.SelectedValue=="1")
				{
                    
					// The selected dropdown value supplies the id of the existing field that
					// receives the typed item.
					product.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),productId,int.Parse(this.ddlCustomFieldNames.SelectedValue.Trim()),this.txtNewFieldValue.Text.Trim(),decimal.Parse(this.txtPrice.Text.Trim()),cbxSelected.Checked);

				}
				else
				{
					foreach(ListItem li in this.cblItems.Items)
					{
						if(li.Selected)
						{
							//已有的属性
							string lii=li.Value;

							string[] fieldItem=lii.Split(",".ToCharArray());

							product.AddCustomFieldItem(int.Parse(txtShopProductID.Text.Trim()),productId
								,int.Parse(this.ddlCustomFieldNames.SelectedValue.Trim())
								,fieldItem[0],decimal.Parse(fieldItem[1].Trim()),cbxSelected.Checked);
						}
					}
				}
			}
			// Price and shop product id are reset to "0" so the next submit parses them without
			// extra input.
			this.txtNewFieldName.Text="";
			this.txtNewFieldValue.Text="";
			this.txtPrice.Text="0";
			this.txtShopProductID.Text="0";


			//重绑扩展属性
			BindCustomField();
			//重绑扩展属性名称（dropdownlist）
			BindCustomFieldNames();

		}

		private void dgCustomField_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			ProductDB product =new ProductDB();
			// The command name is lowercased, so "Update" and "update" match the same case.
			string ctr=e.CommandName.ToLower();
			switch(ctr)
			{
				case "update":
					// The row controls are found by the template IDs CustomField, isMultiple and
					// isCountable.
					TextBox txt=(TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("CustomField");
					CheckBox cbIsMultiple=(CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isMultiple");
					CheckBox cbIsCountablel=(CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("isCountable");
					//修改扩展属性
					product.UpdateProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()),txt.Text.Trim(),cbIsMultiple.Checked,cbIsCountablel.Checked);
					break;
				case "delete":
					//删除扩展属性
					product.DeleteProductCustomField(int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString()));
					break;
			}
			//重绑扩展属性
			BindCustomField();
			//重绑扩展属性名称（dropdownlist）
			BindCustomFieldNames();
			// The rebinding and the success message run for any command name, including ones
			// neither case handles.
			Utils.ShowMsg2(this,"您的操作已成功");
		}

		protected void ddlTypes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Type "1" shows the panel for typing a single item; any other type shows the checkbox
			// list of existing items.
			if(ddlTypes.SelectedValue=="1")
			{
				pnlType1.Visible=true;
				pnlType2.Visible=false;
			}
			else
			{
				pnlType1.Visible=false;
				pnlType2.Visible=true;
			}
		}

		
	}
}
