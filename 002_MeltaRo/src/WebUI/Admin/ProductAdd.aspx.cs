/*
 * Serves the admin form that creates a product, or edits one when the query string carries
 * ProductID. Page_Load first checks permission and loads the stored product into the shared
 * product field. An ajax request (type=ajax plus Action) is answered with an HTML or text fragment
 * and the response ends; otherwise the form, category list and custom field repeaters are filled.
 * btnSave_Click validates the inputs and saves the uploaded pictures, with an optional watermark.
 * It then reads back the attribute and option fields that GetProductFiledSelect, GetCustomChoice
 * and BindFieldValues(string) wrote into the page, and calls AddProduct or UpdateProduct.
 * Afterwards it rebuilds static pages when enabled and clears the cache.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

using System.Web;
using System.Web.UI.WebControls;
using Discuz.Config;
using FreeTextBoxControls;
using MarkSpace;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// ProductAdd 的摘要说明。
	/// </summary>
	public class ProductAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Repeater rptCustomField;
		protected System.Web.UI.WebControls.TextBox Textbox6;

		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.ListBox lbxCategories;
		protected System.Web.UI.WebControls.TextBox txtProductNo;
		protected System.Web.UI.WebControls.TextBox txtShortDesc;
		protected System.Web.UI.WebControls.TextBox txtUnit;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtScore;
		protected System.Web.UI.WebControls.TextBox txtMarketPrice;
		protected System.Web.UI.WebControls.TextBox txtMemberPrice;
		protected System.Web.UI.WebControls.TextBox txtMin;
		protected System.Web.UI.WebControls.Label lblCustomField;
		/// <summary>
		/// When checked, the thumbnail is rendered from the uploaded large picture at the width
		/// typed in txtPicWidth, and any separate thumbnail upload is ignored.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxFromBigPic;
		protected System.Web.UI.WebControls.TextBox txtPicWidth;
		/// <summary>
		/// Grid of the extra pictures. Its DataKeys supply the file name that
		/// dgRelatedImgs_DeleteCommand deletes, and its rows match only the non-blank entries of
		/// the stored list.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgRelatedImgs;
		protected System.Web.UI.WebControls.CheckBox cbxNeedAlert;
		protected System.Web.UI.WebControls.TextBox txtStorage;
		protected System.Web.UI.WebControls.Label lblStorage;
		protected System.Web.UI.WebControls.TextBox txtMininum;
		protected System.Web.UI.WebControls.CheckBox cbxForSale;
		protected System.Web.UI.WebControls.CheckBox cbxIsCard;
		protected System.Web.UI.WebControls.CheckBox cbxCommend;
		protected System.Web.UI.WebControls.CheckBox cbxSpecialOffer;
		protected System.Web.UI.WebControls.CheckBox cbxHot;
		protected System.Web.UI.WebControls.CheckBox cbxCanReview;
		protected System.Web.UI.WebControls.CheckBox cbxDiscount;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected System.Web.UI.WebControls.DataGrid dgAbout;
		protected System.Web.UI.WebControls.TextBox txtAboutKey;
		protected System.Web.UI.WebControls.Button btnAbout;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		/// <summary>
		/// Upload box for the large product picture (file2 in btnSave_Click).
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		/// <summary>
		/// Upload box for the thumbnail (file1 in btnSave_Click).
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		/// <summary>
		/// The three radio buttons choose the picture treatment. rbNoWatermark saves uploads
		/// directly, rbPicWatermark overlays an image, and any other state falls through to the
		/// text watermark.
		/// </summary>
		protected System.Web.UI.WebControls.RadioButton rbFontWatermark;
		protected System.Web.UI.WebControls.RadioButton rbPicWatermark;
		protected System.Web.UI.WebControls.RadioButton rbNoWatermark;
		/// <summary>
		/// Repeater bound to GetChoiceTable rows, so row i matches ChoiceIndex i and the posted
		/// checkbox_i group.
		/// </summary>
		protected System.Web.UI.WebControls.Repeater rptChoice;
		/// <summary>
		/// Repeater bound to the attribute table built in BindFieldValues().
		/// </summary>
		protected System.Web.UI.WebControls.Repeater rptProductFields;
		/// <summary>
		/// Used only when adding: the product number checks are skipped and an empty number is
		/// passed by ref to AddProduct.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxAutoCreate;
		/// <summary>
		/// Record loaded in Page_Load on every request that has ProductID, including postbacks, so
		/// btnSave_Click and the binding helpers can read the stored image names, related images
		/// and custom values. For a new product it stays a fresh, empty ProductDetails.
		/// </summary>
		private ProductDetails product = new ProductDetails();
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtMetaKeyword;
		protected System.Web.UI.WebControls.TextBox txtMetaDescription;

		#region 页面加载
		/// <summary>
		/// 页面加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
            
			// The permission test needs "ProductAdd" somewhere in the Power string, and it applies
			// only when no ProductID is given, so opening the page to edit is never refused here.
			AdminDB adminDB = new AdminDB();
			if (adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductAdd") <0 && Request.QueryString["ProductID"] == null)
			{
				// The message script is written before the redirect script, and Response.End then
				// stops the page so nothing else is rendered.
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
				return;
			}
			// Points the rich text editor's image gallery at the upload folder, built from the
			// VirtualDir app setting plus config.Path.
			ftbContent.ImageGalleryPath = System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"] + config.Path + "upload/uploadfiles";
			// Default link passes "0" as the product id so attachments can be managed before the
			// product exists; it is replaced just below when editing.
			lblCustomField.Text = "<a href='#' onclick='ManageCustomFields(\"0\");'>附件管理</a>";
			if (Request.QueryString["ProductID"] != null)
			{
				lblCustomField.Text = "<a href='#' onclick='ManageCustomFields(\"" + Request.QueryString["ProductID"] + "\");'>附件管理</a>";
				ProductDB product = new ProductDB();
				// int.Parse throws on a ProductID that is not a whole number, so a bad id fails
				// the whole request.
				this.product = product.GetProductDetails(int.Parse(Request.QueryString["ProductID"].Trim()));
			}

			// Runs on postbacks too, so the label always shows the stock held in the loaded
			// record.
			if (Request.QueryString["ProductID"] != null) lblStorage.Text = this.product.Storage.ToString();
			if (!IsPostBack)
			{
				// Ajax calls are answered before any form binding. An unknown Action writes
				// nothing, and every branch ends the response.
				if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax")
				{
					switch (Request.QueryString["Action"])
					{
						case "GetFieldValues":
							// Uses the string overload, which takes a comma separated list of
							// category ids and returns table rows for both attributes and options.
							Response.Write(BindFieldValues(Request.QueryString["product_category_id"]));
							break;
						case "SearchProductAjax":
							SearchProductAjax();
							break;
						case "DeleteRelatedImgByAjax":
							DeleteRelatedImgByAjax();
							break;
						case "IsExistProductNo":
							IsExistProductNo();
							break;
						case "GetBrandByCatID":
							Response.Write(GetBrandByCatID());
							break;
					}
					Response.End();
					return;
				}

				// Both branches fall through to category binding. BindParentCategory must run
				// before BindFieldValues, because BindFieldValues and GetChoiceTable read the
				// selected items of lbxCategories.
				if (Request.QueryString["ProductID"] != null)
				{
					lblTitleInfo.Text = "商品修改";
					// Stock and automatic numbering can only be set when adding. In edit mode the
					// stock text is still parsed and passed to UpdateProduct on save.
					txtStorage.Enabled = false;
					cbxAutoCreate.Enabled = false;
					txtName.Text = this.product.Name;
					txtProductNo.Text = this.product.ProductNo;
					txtShortDesc.Text = this.product.ShortDesc;
					txtUnit.Text = this.product.Unit;
					txtWeight.Text = this.product.Weight.ToString();
					txtMarketPrice.Text = this.product.MarketPrice.ToString();
					txtMemberPrice.Text = this.product.MemberPrice.ToString();
					txtScore.Text = this.product.Score.ToString();
					// A stored MiniNum of -1 means no stock alert. btnSave_Click writes -1 back
					// when the box is unchecked, and the box text shows 0 in that case.
					cbxNeedAlert.Checked = this.product.MiniNum == -1 ? false : true;
					txtMininum.Text = this.product.MiniNum == -1 ? "0" : this.product.MiniNum.ToString();
					// The card checkbox is the inverse of IsVirtual; on save its Checked value is
					// passed straight to AddProduct/UpdateProduct.
					cbxIsCard.Checked = !this.product.IsVirtual;
					cbxForSale.Checked = this.product.IsForSale;
					cbxCommend.Checked = this.product.IsCommend;
					cbxSpecialOffer.Checked = this.product.IsSpecialOffer;
					cbxHot.Checked = this.product.IsHot;
					cbxCanReview.Checked = this.product.CanReview;
					ftbContent.Text = this.product.Description;
					cbxDiscount.Checked = this.product.IsDiscount;
					txtMin.Text = this.product.Min.ToString();
					txtTitle.Text = this.product.Title;
					txtMetaKeyword.Text = this.product.MetaKeywords;
					txtMetaDescription.Text = this.product.MetaDescription;
					BindRelatedImgs(this.product.RelatedImgs);
					ProductDB product = new ProductDB();
					// Any failure while loading related products is swallowed, and the grid is
					// left unbound.
					try
					{
						dgAbout.DataSource = product.GetRelatedProducts(this.product.RelatedProductIDs);
						dgAbout.DataBind();
						// Every related product already stored is shown pre-checked so that a
						// plain save keeps it.
						for (int i = 0; i < dgAbout.Items.Count; i++)
						{
							CheckBox cbxCategory = (CheckBox)dgAbout.Items[i].FindControl("chkItem1");
							cbxCategory.Checked = true;
						}
					}
					catch
					{
					}
				}
				else
				{
					ProductDB product = new ProductDB();
					ShoppingCartDB cart = new ShoppingCartDB();
					// For a new product, temporary custom field data keyed by the current shopping
					// cart id is cleared, so a fresh form starts without entries left by an
					// earlier unsaved attempt.
					product.ClearTempCustomField(cart.GetShoppingCartId());
				}
				//绑定父分类
				BindParentCategory();
				//绑定属性值
				BindFieldValues();
				//清除临时图片(gif)
				string[] delBList = Directory.GetFiles(MapPath("../" + config.Path + "Upload/"), "*_tb.gif");
				// Removes leftover *_tb.gif files, the unwatermarked copies btnSave_Click writes
				// before watermarking a large picture. The first file that cannot be deleted stops
				// the loop and leaves the rest.
				for (int i = 0; i < delBList.Length; i++)
				{
					try
					{
						File.Delete(delBList[i].ToString());
					}
					catch
					{
						break;
					}
				}

				//清除临时图片(jpg)
				string[] delStList = Directory.GetFiles(MapPath("../" + config.Path + "Upload/"), "*_tb.jpg");
				// Same cleanup for *_tb.jpg copies, again stopping at the first delete that fails.
				for (int i = 0; i < delStList.Length; i++)
				{
					try
					{
						File.Delete(delStList[i].ToString());
					}
					catch
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds the option list for the brand dropdown (posted back as ddlBrand). The list always
		/// starts with a "0" entry; in edit mode the product's current brand is marked selected.
		/// </summary>
		public string GetBrandByCatID()
		{
			string categoryIDS = "", brandID = "";
			StringBuilder strBrand = new StringBuilder();
			strBrand.Append("<option value='0'>选择品牌</option>");
			// In edit mode the categories come from lbxCategories and brandID from the stored
			// record. Otherwise they come from the product_category_id query value, and brandID
			// stays empty so nothing is preselected.
			if (Request.QueryString["ProductID"] != null)
			{
				foreach (ListItem li in lbxCategories.Items)
				{
					if (li.Selected) categoryIDS += li.Value + ",";
				}
				// Drops the trailing comma left by the loop above.
				if (categoryIDS != "") categoryIDS = categoryIDS.Remove(categoryIDS.Length - 1, 1);
				brandID = this.product.Brand.ToString();
			}
			else if (Request.QueryString["type"] != null && Request.QueryString["product_category_id"] != null)
			{
				categoryIDS = Request.QueryString["product_category_id"];
			}
			if (categoryIDS != "")
			{
				string path = "";
				string[] strArr = categoryIDS.Split(',');
				CategoryDB categoryDB = new CategoryDB();
				for (int i = 0; i < strArr.Length; i++)
				{
					// Each category contributes its ParentPath, then its own id, then a comma. For
					// ids "3,7" with parent paths "0,1" and "0,2" this gives "0,1,3,0,2,7," before
					// the trailing comma is removed. The id list may repeat ancestors; it is
					// passed to GetCatBrand as is.
					path += categoryDB.GetCategoryDetails(int.Parse(strArr[i])).ParentPath + "," + strArr[i] + ",";
				}
				if (path != "")
				{
					path = path.Remove(path.Length - 1, 1);
					BrandDB brand = new BrandDB();
					// The reader is closed once all rows are read. An exception inside the loop
					// would skip that Close.
					SqlDataReader dr = brand.GetCatBrand(path);
					while (dr.Read())
					{
						// A brand is marked selected only when its BrandID text equals brandID
						// exactly.
						strBrand.Append("<option value='" + dr["BrandID"] + "' " + ((brandID == dr["BrandID"].ToString()) ? "selected='selected'" : "") + ">" + dr["BrandName"] + "</option>");
					}
					dr.Close();
				}
			}
			return strBrand.ToString();
		}

		/// <summary>
		/// 得到可选选项数据源
		/// </summary>
		/// <returns>返回获得的数据表</returns>
		private DataTable GetChoiceTable()
		{
			// Collects option fields, those IsProductFieldExist and GetProductFieldDetails find
			// with kind 1, from the '|' separated CustomField of every selected category. A field
			// shared by several categories appears once. ChoiceIndex numbers the rows 0, 1, 2… in
			// insertion order, and that order decides the checkbox_ group names.
			CategoryDB category = new CategoryDB();
			DataTable dtReturn = new DataTable();
			ProductFieldDB productField = new ProductFieldDB();
			dtReturn.Columns.Add(new DataColumn("FieldID", typeof(Int32)));
			dtReturn.Columns.Add(new DataColumn("FieldName", typeof(String)));
			dtReturn.Columns.Add(new DataColumn("FieldValues", typeof(String)));
			dtReturn.Columns.Add(new DataColumn("ChoiceIndex", typeof(Int32)));
			int choiceIndex = 0;
			foreach (ListItem li in lbxCategories.Items)
			{
				if (li.Selected)
				{
					// Any failure inside a category abandons the rest of that category. An empty
					// CustomField splits into a single "" which int.Parse rejects, so such a
					// category adds nothing.
					try
					{
						string[] strArr = category.GetCategoryDetails(int.Parse(li.Value)).CustomField.Split('|');
						foreach (string strFieldID in strArr)
						{
							bool isExist = false;
							// Linear scan for duplicates by FieldID text; the first category that
							// lists a field decides its row position.
							foreach (DataRow dr in dtReturn.Rows)
							{
								if (dr["FieldID"].ToString() == strFieldID) isExist = true;
							}
							// Kind 1 here picks option fields, while BindFieldValues passes 0 for
							// attribute fields; the same id is checked against each kind
							// separately.
							if (!isExist && productField.IsProductFieldExist(int.Parse(strFieldID), 1))
							{
								ProductFieldDetails pfDetail = productField.GetProductFieldDetails(int.Parse(strFieldID), 1);
								DataRow dr = dtReturn.NewRow();
								dr[0] = pfDetail.ProductFieldID;
								dr[1] = pfDetail.FieldName;
								dr[2] = pfDetail.FieldValues;
								dr[3] = choiceIndex;
								choiceIndex++;
								dtReturn.Rows.Add(dr);
							}
						}
					}
					catch
					{
					}
				}
			}
			return dtReturn;
		}

		/// <summary>
		/// 得到选项是否选中
		/// </summary>
		/// <param name="pro">商品可选选项集合</param>
		/// <param name="subPro">筛选是否在可选选项集合中的选项</param>
		/// <returns>返回是否选中</returns>
		private string GetChecked(string pro, string subPro)
		{
			// Returns the checked attribute when WebUtils.CheckIndexOf accepts the position of
			// subPro inside pro, both first passed through WebUtils.LeeAddSign. Otherwise it
			// returns an empty string.
			string strReturn = "";
			if (WebUtils.CheckIndexOf(WebUtils.LeeAddSign(pro).IndexOf(WebUtils.LeeAddSign(subPro)))) strReturn = "checked='checked'";
			return strReturn;
		}

		/// <summary>
		/// 获取可选值
		/// </summary>
		/// <param name="i">索引值</param>
		/// <returns>可选值</returns>
		public string GetCustomChoice(int i)
		{
			// Returns checkboxes for option row i. The choice table is rebuilt on every call, so i
			// must be below its row count or Rows[i] throws.
			string returnStr = "";
			DataTable dtTemp = GetChoiceTable();
			string fieldValues = dtTemp.Rows[i][2].ToString();
			string[] strArr = fieldValues.Split(',');
			for (int j = 0; j < strArr.Length; j++)
			{
				if (dtTemp.Rows[i][0] != null && strArr[j] != null)
				{
					// Each checkbox is named checkbox_i with value "FieldID_value". For field 5
					// with values "Red,Blue" in row 0 this writes checkbox_0_1 = "5_Red" and
					// checkbox_0_2 = "5_Blue"; btnSave_Click parses exactly this form.
					returnStr = returnStr + "<input id='checkbox_" + i + "_" + (j + 1) + "' type='checkbox' name='checkbox_" + i + "' value='" + dtTemp.Rows[i][0].ToString() + "_" + strArr[j].ToString() + "' " + GetChecked(GetAlreadyCustomChoice(int.Parse(dtTemp.Rows[i][3].ToString())), strArr[j].ToString()) + " />" + strArr[j].ToString() + " ";
				}
			}
			returnStr = returnStr + "<br />";
			return returnStr;
		}

		/// <summary>
		/// 获取已选择的可选项
		/// </summary>
		/// <param name="index">索引值</param>
		/// <returns>已选择的可选项</returns>
		private string GetAlreadyCustomChoice(int index)
		{
			// Flattens the product's stored options into one comma list of values. Without a
			// ProductID it returns an empty string.
			string returnStr = "";
			string strData = "";
			if ((Request.QueryString["ProductID"] != null) && (Request.QueryString["ProductID"] != ""))
			{
				ProductDB productDB = new ProductDB();
				string strTemp = productDB.GetAlreadyCustomChoice(int.Parse(Request.QueryString["ProductID"].Trim()));
				if (strTemp != null && strTemp != "")
				{
					string[] strArr = strTemp.Split('|');
					// The stored text has the form "|5^Red,Blue|6^L". Splitting on '|' yields a
					// leading empty piece, so the loop starts at 1. The parts after '^' are joined
					// to "Red,Blue,L,".
					for (int i = 1; i < strArr.Length; i++)
					{
						strData += strArr[i].ToString().Split('^')[1].ToString() + ",";
					}
				}
				returnStr = strData;
			}
			return returnStr;
		}

		/// <summary>
		/// 绑定商品所属分类的属性、属性值以及可选值
		/// </summary>
		private void BindFieldValues()
		{
			// Binds attribute fields (kind 0) for the selected categories with the same dedupe
			// rule as GetChoiceTable. The third lookup argument is ProductID, or 0 for a new
			// product, so values stored for this product are loaded.
			CategoryDB category = new CategoryDB();
			DataTable dtReturn = new DataTable();
			ProductFieldDB productField = new ProductFieldDB();
			dtReturn.Columns.Add(new DataColumn("FieldID", typeof(Int32)));
			dtReturn.Columns.Add(new DataColumn("FieldName", typeof(String)));
			dtReturn.Columns.Add(new DataColumn("FieldValues", typeof(String)));

			foreach (ListItem li in lbxCategories.Items)
			{
				if (li.Selected)
				{
					try
					{
						string[] strArr = category.GetCategoryDetails(int.Parse(li.Value)).CustomField.Split('|');
						foreach (string strFieldID in strArr)
						{
							bool isExist = false;
							foreach (DataRow dr in dtReturn.Rows)
							{
								if (dr["FieldID"].ToString() == strFieldID) isExist = true;
							}
							if (!isExist && productField.IsProductFieldExist(int.Parse(strFieldID), 0))
							{
								ProductFieldDetails pfDetail = productField.GetProductFieldDetails(int.Parse(strFieldID), 0, (Request.QueryString["ProductID"] != null && Request.QueryString["ProductID"].ToString() != "") ? int.Parse(Request.QueryString["ProductID"]) : 0);
								DataRow dr = dtReturn.NewRow();
								dr[0] = pfDetail.ProductFieldID;
								dr[1] = pfDetail.FieldName;
								dr[2] = pfDetail.FieldValues;
								dtReturn.Rows.Add(dr);
							}
						}
					}
					catch
					{
					}
				}
			}
			// Attributes are bound first, then the option repeater. Both read the same
			// lbxCategories selection, so categories must already be bound and selected.
			rptProductFields.DataSource = dtReturn.DefaultView;
			rptProductFields.DataBind();
			rptChoice.DataSource = GetChoiceTable().DefaultView;
			rptChoice.DataBind();
		}

		/// <summary>
		/// 获取相应属性的属性值
		/// </summary>
		/// <param name="dtFieldValues">类别信息表</param>
		/// <param name="fieldID">属性ID</param>
		/// <returns>相应属性的属性值</returns>
		private string GetFieldValue(DataTable dtFieldValues, int fieldID)
		{
			// Returns the FieldValue of the row whose FieldID matches. It returns "" when no row
			// matches or on any exception, for example a null table or a missing column.
			try
			{
				foreach (DataRow row in dtFieldValues.Rows)
				{
					if (row["FieldID"].ToString() == fieldID.ToString())
						return row["FieldValue"].ToString();
				}
				return "";
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 得到属性下拉选框
		/// </summary>
		/// <param name="index">索引值</param>
		/// <param name="fieldID">属性</param>
		/// <param name="strFieldValue">属性值</param>
		/// <returns>属性下拉选框</returns>
		public string GetProductFiledSelect(int index, int fieldID, string strFieldValue)
		{
			// When editing, the stored value from product.CustomFieldValues replaces the default
			// passed in, so the dropdown preselects what was saved.
			if (Request.QueryString["ProductID"] != null)
				strFieldValue = GetFieldValue(this.product.CustomFieldValues, fieldID);
			string returnStr = "";
			returnStr = returnStr + "<select id='ddlFildValues_" + index.ToString() + "' name='ddlFildValues_" + index.ToString() + "'>";
			// Value "0" means the typed text in txtFieldValue_index is used instead; btnSave_Click
			// tests for exactly this value.
			returnStr = returnStr + "<option value='0'>使用其它值==></option>";
			// Known values are one comma separated string for the field, scoped by ProductID or 0.
			// An option is marked selected only on an exact match.
			string[] strArrFieldValues = new ProductFieldDB().GetProductFieldValues(fieldID, (Request.QueryString["ProductID"] != null && Request.QueryString["ProductID"].ToString() != "") ? int.Parse(Request.QueryString["ProductID"]) : 0).Split(',');
			foreach (string strFieldValues in strArrFieldValues)
			{
				returnStr = returnStr + "<option value='" + strFieldValues + "' " + ((strFieldValue == strFieldValues) ? "selected='selected'" : "") + ">" + strFieldValues + "</option>";
			}
			returnStr = returnStr + "</select>";
			// Hidden filedID_index carries the field id, and btnSave_Click reads it with
			// int.Parse, so index must run 0..customselectCount-1 without gaps.
			returnStr = returnStr + "<input type='hidden' id='filedID_" + index.ToString() + "' name='filedID_" + index.ToString() + "' value='" + fieldID + "' />";
			return returnStr;
		}

		/// <summary>
		/// 在分类改变时ajax绑定属性
		/// </summary>
		/// <param name="categoryIDs">所属分类</param>
		/// <returns>属性字符串</returns>
		private string BindFieldValues(string categoryIDs)
		{
			// Ajax version of the attribute and option binding for the comma separated category
			// ids sent by the page. It returns table rows: attribute rows first, then option rows.
			CategoryDB category = new CategoryDB();
			DataTable dtReturn = new DataTable();
			ProductFieldDB productField = new ProductFieldDB();
			dtReturn.Columns.Add(new DataColumn("FieldID", typeof(Int32)));
			dtReturn.Columns.Add(new DataColumn("FieldName", typeof(String)));
			dtReturn.Columns.Add(new DataColumn("FieldValues", typeof(String)));
			// A non-numeric or unknown id fails inside the try and is skipped, so one bad id does
			// not stop the others.
			foreach (string strCategoryID in categoryIDs.Split(','))
			{
				try
				{
					string[] strArr = category.GetCategoryDetails(int.Parse(strCategoryID)).CustomField.Split('|');
					foreach (string strFieldID in strArr)
					{
						bool isExist = false;
						foreach (DataRow dr in dtReturn.Rows)
						{
							if (dr["FieldID"].ToString() == strFieldID) isExist = true;
						}
						if (!isExist && productField.IsProductFieldExist(int.Parse(strFieldID), 0))
						{
							ProductFieldDetails pfDetail = productField.GetProductFieldDetails(int.Parse(strFieldID), 0, (Request.QueryString["ProductID"] != null && Request.QueryString["ProductID"].ToString() != "") ? int.Parse(Request.QueryString["ProductID"]) : 0);
							DataRow dr = dtReturn.NewRow();
							dr[0] = pfDetail.ProductFieldID;
							dr[1] = pfDetail.FieldName;
							dr[2] = pfDetail.FieldValues;
							dtReturn.Rows.Add(dr);
						}
					}
				}
				catch
				{
				}
			}

			string returnStr = "";
			int FieldID = 0;
			for (int i = 0; i < dtReturn.Rows.Count; i++)
			{
				FieldID = (int)dtReturn.Rows[i]["FieldID"];
				returnStr = returnStr + "<tr><td align='left'>" + dtReturn.Rows[i]["FieldName"] + "：</td><td>";
				returnStr = returnStr + GetProductFiledSelect(i, FieldID, dtReturn.Rows[i]["FieldValues"].ToString());
				// Hidden span with a free text box named txtFieldValue_i, prefilled with the
				// field's values. It is the alternative used when the dropdown is left on "0".
				returnStr = returnStr + "<span id='span_fieldvalue_" + i + "' style='display:none'>" +
				                "<input type='text' id='txtFieldValue_" + i + "' name='txtFieldValue_" + i + "' value='" +
				                dtReturn.Rows[i]["FieldValues"] + "' />（<font color='red'>请勿使用符号“|”</font>）</span>";
				returnStr = returnStr + "</td></tr>";
			}
			// The table is emptied and reused for option fields, so the row index i starts again
			// at 0 and the checkbox_i groups line up with the indices GetChoiceTable gives the
			// same categories.
			dtReturn.Rows.Clear();

			foreach (string strCategoryID in categoryIDs.Split(','))
			{
				try
				{
					string[] strArr = category.GetCategoryDetails(int.Parse(strCategoryID)).CustomField.Split('|');
					foreach (string strFieldID in strArr)
					{
						bool isExist = false;
						foreach (DataRow dr in dtReturn.Rows)
						{
							if (dr["FieldID"].ToString() == strFieldID) isExist = true;
						}
						if (!isExist && productField.IsProductFieldExist(int.Parse(strFieldID), 1))
						{
							ProductFieldDetails pfDetail = productField.GetProductFieldDetails(int.Parse(strFieldID), 1);
							DataRow dr = dtReturn.NewRow();
							dr[0] = pfDetail.ProductFieldID;
							dr[1] = pfDetail.FieldName;
							dr[2] = pfDetail.FieldValues;
							dtReturn.Rows.Add(dr);
						}
					}
				}
				catch
				{
				}
			}
			for (int i = 0; i < dtReturn.Rows.Count; i++)
			{
				returnStr = returnStr + "<tr align='left'><td>" + dtReturn.Rows[i]["FieldName"] + "：</td><td>";
				string[] strArr = dtReturn.Rows[i][2].ToString().Split(',');
				for (int j = 0; j < strArr.Length; j++)
				{
					if (dtReturn.Rows[i][0] != null && strArr[j] != null)
					{
						// Same "FieldID_value" checkbox form as GetCustomChoice, so btnSave_Click
						// parses either source the same way.
						returnStr = returnStr + "<input id='checkbox_" + i + "_" + (j + 1) + "' type='checkbox' name='checkbox_" + i + "' value='" + dtReturn.Rows[i][0].ToString() + "_" + strArr[j].ToString() + "' " + GetChecked(GetAlreadyCustomChoice(i), strArr[j].ToString()) + " />" + strArr[j].ToString() + " ";
					}
				}
				returnStr = returnStr + "</td></tr>";
			}
			return returnStr;
		}

		/// <summary>
		/// 按关键词搜索商品，ajax方式
		/// </summary>
		private void SearchProductAjax()
		{
			// Lists products matching the keyword query value as table rows. Each row has a
			// chkItem_search checkbox valued with ProductID, and btnSave_Click adds those ids to
			// the related products.
			StringBuilder sb = new StringBuilder();
			DataTable dt = new ProductDB().SearchProducts(Request.QueryString["keyword"], 0).Tables[0];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				sb.Append("<tr>");
				sb.Append("<td><input type='checkbox' name='chkItem_search' value='" + dt.Rows[i]["ProductID"] + "' /></td>");
				sb.Append("<td>" + dt.Rows[i]["Name"] + "</td>");
				sb.Append("<td>" + dt.Rows[i]["ProductNo"] + "</td>");
				sb.Append("</tr>");
			}
			Response.Write(sb.ToString());
		}

		/// <summary>
		/// ajax删除相关图片
		/// </summary>
		private void DeleteRelatedImgByAjax()
		{
			// Removes one picture from the stored comma list by position, deletes its file, and
			// writes the count returned by UpdateRelatedImgs.
			ProductDB category = new ProductDB();
			string strTemp = category.GetProductDetails(int.Parse(Request.QueryString["ProductID"])).RelatedImgs;
			int itemIndex = int.Parse(Request.QueryString["ItemIndex"].ToString());
			string[] str = (strTemp).Split(',');
			string[] strImgTemp = strTemp.Split(',');
			string strImgTemp2 = "";
			// ItemIndex counts positions in the raw split, blanks included, and blank entries are
			// dropped as well. "a.jpg,b.jpg,c.jpg" with ItemIndex 1 becomes "a.jpg,c.jpg".
			for (int i = 0; i < str.Length; i++)
			{
				if (itemIndex != i && strImgTemp[i].ToString().Trim() != "")
				{
					strImgTemp2 = strImgTemp2 + strImgTemp[i].ToString() + ",";
				}
			}
			if (strImgTemp2.Length > 0) strImgTemp2 = strImgTemp2.Remove(strImgTemp2.Length - 1, 1);
			// The folder path is normalised and given a trailing separator, so the prefix test
			// below cannot match a sibling folder whose name merely starts the same way.
			string relatedImgDir = Path.GetFullPath(Server.MapPath("../" + config.Path + "Upload/relatedImgs/"));
			if (!relatedImgDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				relatedImgDir += Path.DirectorySeparatorChar;
			// The img query value is combined with the folder and normalised. The file is deleted
			// only if the result is still inside that folder and names more than the folder
			// itself; a value that climbs out with ".." deletes nothing. The list is updated
			// either way.
			string imgPath = Path.GetFullPath(Path.Combine(relatedImgDir, Request.QueryString["img"] ?? ""));
			if (imgPath.StartsWith(relatedImgDir, StringComparison.OrdinalIgnoreCase) && imgPath.Length > relatedImgDir.Length)
				File.Delete(imgPath);
			int k = category.UpdateRelatedImgs(int.Parse(Request.QueryString["ProductID"]), strImgTemp2);
			Response.Write(k.ToString());
		}

		/// <summary>
		/// ajax判断商品编号是否重复
		/// </summary>
		private void IsExistProductNo()
		{
			// Writes "1" when the number is taken and "0" otherwise. In edit mode the product's
			// own id is passed to the lookup as well.
			ProductDB productDB = new ProductDB();
			bool isExistProductNo = false;
			if (Request.QueryString["ProductID"] == null)
				isExistProductNo = productDB.IsExistProductNo(Request.QueryString["ProductNo"]);
			else
				isExistProductNo = productDB.IsExistProductNo(Request.QueryString["ProductNo"],
				                                              int.Parse(Request.QueryString["ProductID"]));
			Response.Write(isExistProductNo ? "1" : "0");
		}

		/// <summary>
		/// 绑定可选分类并选中已选择的分类
		/// </summary>
		private void BindParentCategory()
		{
			// Fills the category list in the order GetSortCategories returns. Depth 2 gives two
			// full-width spaces before "├Name", so the tree shows by indentation.
			lbxCategories.Items.Clear();
			CategoryDB cateogryDB = new CategoryDB();
			DataTable dt = cateogryDB.GetSortCategories(true, false, false, false, false);
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				string strTemp = "";
				for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
				{
					strTemp += "　";
				}

				ListItem category = new ListItem(strTemp + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
				lbxCategories.Items.Add(category);
				// In edit mode, categories already linked to the product are preselected, with one
				// IsCatProductExist query per listed category.
				if (Request.QueryString["ProductID"] != null)
				{
					CatProductDB catProductDB = new CatProductDB();
					if (catProductDB.IsCatProductExist(int.Parse(dt.Rows[i]["CategoryID"].ToString()), product.ProductID))
						category.Selected = true;
				}
			}
			dt.Clear();
		}

		public void BindRelatedImgs(string relatedImgs)
		{
			// Turns the comma list into a one-column "img" table, skipping blank entries. Split
			// always yields at least one element, so the grid is bound even when every entry is
			// blank. A null list throws, and the error is swallowed.
			try
			{
				string[] strArr = relatedImgs.Split(',');
				DataTable dt = new DataTable();
				dt.Columns.Add(new DataColumn("img", typeof(String)));
				for (int i = 0; i < strArr.Length; i++)
				{
					if (strArr[i].Trim() != "")
					{
						DataRow dr = dt.NewRow();
						dr[0] = strArr[i].Trim();
						dt.Rows.Add(dr);
					}
				}
				if (strArr.Length > 0)
				{
					dgRelatedImgs.DataSource = dt;
					dgRelatedImgs.DataBind();
				}
			}
			catch
			{
			}
		}
		#endregion

		#region WebForm Designer generated code
		/// <summary>
		/// 引发 Init 事件。
		/// </summary>
		/// <param name="e">包含事件数据的 EventArgs。</param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so that the Load, Click and
			// DeleteCommand handlers are attached before those events fire.
			base.OnInit(e);
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.dgRelatedImgs.DeleteCommand += new DataGridCommandEventHandler(this.dgRelatedImgs_DeleteCommand);
			this.btnSave.Click += new EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		#region 按钮事件
		/// <summary>
		/// 保存按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Each validation failure writes an alert and returns before any file is written or
			// any data saved. Checks run in the order the fields are read below, so the first bad
			// field is the one reported.
			int productID = 0;
			ProductDB product = new ProductDB();
			if (txtName.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("商品名称必须填写"));
				return;
			}
			// Editing always needs a product number that no other product uses; the current id
			// goes to the duplicate check.
			if (Request.QueryString["ProductID"] != null)
			{
				if (txtProductNo.Text == "")
				{
					Response.Write(WebUtils.ShowMsg("商品编号必须填写"));
					return;
				}
				if (product.IsExistProductNo(txtProductNo.Text.Trim(), int.Parse(Request.QueryString["ProductID"])))
				{
					Response.Write(WebUtils.ShowMsg("商品编号填写错误！此商品已存在！"));
					return;
				}
			}
			else
			{
				// When adding with automatic numbering, the number field is neither required nor
				// checked for duplicates.
				if (!cbxAutoCreate.Checked)
				{
					if (txtProductNo.Text == "")
					{
						Response.Write(WebUtils.ShowMsg("商品编号必须填写"));
						return;
					}
					if (product.IsExistProductNo(txtProductNo.Text.Trim()))
					{
						Response.Write(WebUtils.ShowMsg("商品编号填写错误！此商品已存在！"));
						return;
					}
				}
			}
			if (txtUnit.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("商品单位必须填写"));
				return;
			}
			if (txtMarketPrice.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("市场价格必须填写"));
				return;
			}
			if (txtMemberPrice.Text == "")
			{
				Response.Write(WebUtils.ShowMsg("会员价格必须填写"));
				return;
			}
			// The parses here only validate. The saved prices are parsed again below with
			// decimal.Parse.
			float marketPrice, memberPrice;
			try
			{
				marketPrice = float.Parse(txtMarketPrice.Text.Trim());
				marketPrice = float.Parse(txtMemberPrice.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("价格填写不正确"));
				return;
			}
			decimal weight;
			try
			{
				weight = decimal.Parse(txtWeight.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("单位重量填写不正确"));
				return;
			}
			int score;
			try
			{
				score = int.Parse(txtScore.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("积分填写不正确"));
				return;
			}
			// Stock must parse as an integer in both modes, and the parsed text is passed to
			// UpdateProduct when editing.
			int storage;
			try
			{
				storage = int.Parse(txtStorage.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("最新入库数量填写不正确"));
				return;
			}
			int miniNum;
			try
			{
				miniNum = int.Parse(txtMininum.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("库存警告数量填写不正确"));
				return;
			}
			// Minimum purchase quantity; it is parsed again when passed to
			// AddProduct/UpdateProduct.
			int miniBuy;
			try
			{
				miniBuy = int.Parse(txtMin.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("最低购买量填写不正确"));
				return;
			}

			//自定义属性
			string productProperty = "";
			// customselectCount is a posted form value giving the number of attribute rows; if it
			// is missing, int.Parse throws.
			for (int i = 0; i < int.Parse(Request.Form["customselectCount"]); i++)
			{
				int fieldIDProperty = int.Parse(Request.Form["filedID_" + i]);
				// A dropdown value of "0" selects the typed text box; any other value is taken as
				// the chosen option.
				string fieldValue = (Request.Form["ddlFildValues_" + i] == "0") ? Request.Form["txtFieldValue_" + i] : Request.Form["ddlFildValues_" + i];
				// Builds "|fieldID|value" pairs, changing '|' in values to '.' so the separator
				// stays unambiguous. Field 3 "Steel" and field 8 "A|B" give "|3|Steel|8|A.B".
				productProperty = productProperty + "|" + fieldIDProperty + "|" + (fieldValue).Replace("|", ".");
			}
			//所属分类
			string categorys = "";
			bool isSelected = false;
			foreach (ListItem li in lbxCategories.Items)
			{
				if (li.Selected)
				{
					categorys += li.Value + ",";
					isSelected = true;
				}
			}
			if (!isSelected)
			{
				Response.Write(WebUtils.ShowMsg("请至少选择一个分类"));
				return;
			}
			// At least one category was selected, so there is always a trailing comma to drop.
			categorys = categorys.Remove(categorys.Length - 1, 1);
			//文件名
			string fileName = "product_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
			//产品图片文件名
			string productImg = "nopic.gif";
			//缩略图文件名
			string thumbnailImg = "nopic.gif";
			//大图水印文件名
			string tempBImg = "nopic.gif";
			//缩略图水印文件名
			string tempSImg = "nopic.gif";
			// The width must be a whole number with no leading zero: "120" passes, while "0", "05"
			// and "" are rejected.
			if (cbxFromBigPic.Checked)
			{
				if (!SimplexRegex.IsMatch(txtPicWidth.Text.Trim(), "^[1-9]*[1-9][0-9]*$"))
				{
					Response.Write(WebUtils.ShowMsg("缩略图宽度不正确"));
					return;
				}
			}
			// File1 is the thumbnail upload and File2 the large picture. Both are read before the
			// mode split because every branch below may use either.
			HttpPostedFile file1 = File1.PostedFile; //缩略图 
			HttpPostedFile file2 = File2.PostedFile; //大图
			// Adding: names share one timestamp base. With base B and ".jpg", the large picture is
			// B_b.jpg, its pre-watermark copy B_tb.jpg, the thumbnail B_s.jpg and its copy
			// B_ts.jpg. Without uploads both names stay "nopic.gif".
			if (Request.QueryString["ProductID"] == null)
			{
				if (file2.ContentLength > 0)
				{
					if (Path.GetExtension(file2.FileName).ToLower() != ".gif" && Path.GetExtension(file2.FileName).ToLower() != ".jpg")
					{
						Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
						return;
					}
					productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
					tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
					// Without a watermark the upload is saved under its final name. Otherwise it
					// is saved under the _tb name and the watermarked copy is written under the
					// final name, because a bitmap cannot be rewritten while it still holds its
					// source file.
					if (rbNoWatermark.Checked)
						File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + productImg);
					else
					{
						File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") +
						                        tempBImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") +
							                tempBImg, Server.MapPath("../" + config.Path + "Upload/") +
							                          productImg, 1);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") +
							                 tempBImg,
							                 Server.MapPath("../" + config.Path + "Upload/") +
							                 productImg);
					}
					// The thumbnail is drawn from the already watermarked large picture and always
					// encoded as JPEG, while its name keeps the upload's extension.
					if (cbxFromBigPic.Checked)
					{
						int width = int.Parse(txtPicWidth.Text.Trim());
						thumbnailImg = fileName + "_s" + Path.GetExtension(file2.FileName).ToLower();
						GetThumbnailImage(width,
						                  Server.MapPath("../" + config.Path + "Upload/") + productImg,
						                  Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					}
					else if (file1.ContentLength > 0)
					{
						// A separate thumbnail upload is used only when it is not being generated
						// from the large picture; it goes through the same save-then-watermark
						// steps, with picType 2.
						if (Path.GetExtension(file1.FileName).ToLower() != ".gif" && Path.GetExtension(file1.FileName).ToLower() != ".jpg")
						{
							Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
							return;
						}
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked)
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") +
							                        tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(
									Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
									Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(
									Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
									Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
				}
				else if (file1.ContentLength > 0)
				{
					// Only a thumbnail was uploaded. This branch passes picType 1 to
					// AddPicWatermark, which selects the large watermark image.
					if (Path.GetExtension(file1.FileName).ToLower() != ".gif" && Path.GetExtension(file1.FileName).ToLower() != ".jpg")
					{
						Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
						return;
					}
					thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
					tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
					if (rbNoWatermark.Checked)
						File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					else
					{
						File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") +
						                        tempSImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(
								Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 1);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
							                 Server.MapPath("../" + config.Path + "Upload/") +
							                 thumbnailImg);
					}
				}
			}
			else
			{
				// Editing: a new large picture replaces the stored file, which is deleted first
				// unless it is the "nopic.gif" placeholder. A failed delete is ignored.
				if (file2.ContentLength > 0)
				{
					if (Path.GetExtension(file2.FileName).ToLower() != ".gif" && Path.GetExtension(file2.FileName).ToLower() != ".jpg")
					{
						Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
						return;
					}
					// Only a real stored file is deleted; the shared placeholder is never removed.
					if (this.product.ProductImg != "nopic.gif")
					{
						try
						{
							File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ProductImg));
						}
						catch
						{
						}
					}
					productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
					tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
					if (rbNoWatermark.Checked) File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + productImg);
					else
					{
						File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempBImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                Server.MapPath("../" + config.Path + "Upload/") + productImg, 1);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                 Server.MapPath("../" + config.Path + "Upload/") + productImg);
					}
					if (cbxFromBigPic.Checked)
					{
						int width = int.Parse(txtPicWidth.Text.Trim());
						thumbnailImg = fileName + "_s" + Path.GetExtension(file2.FileName).ToLower();
						GetThumbnailImage(width, Server.MapPath("../" + config.Path + "Upload/") + productImg,
						                  Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					}
					else if (file1.ContentLength > 0)
					{
						if (Path.GetExtension(file1.FileName).ToLower() != ".gif" && Path.GetExtension(file1.FileName).ToLower() != ".jpg")
						{
							Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
							return;
						}
						// The old thumbnail file is deleted only when a new thumbnail upload
						// replaces it. When the thumbnail is generated from the large picture, the
						// old one stays on disk.
						if (this.product.ThumbnailImg != "nopic.gif")
						{
							try
							{
								File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ThumbnailImg));
							}
							catch
							{
							}
						}
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
					else
						thumbnailImg = this.product.ThumbnailImg;
				}
				else
				{
					// No new large picture, so the stored name is kept and only the thumbnail may
					// change.
					productImg = this.product.ProductImg;
					if (file1.ContentLength > 0)
					{
						if (Path.GetExtension(file1.FileName).ToLower() != ".gif" && Path.GetExtension(file1.FileName).ToLower() != ".jpg")
						{
							Response.Write(WebUtils.ShowMsg("产品图片只支持.gif或者.jpg格式"));
							return;
						}
						if (this.product.ThumbnailImg != "nopic.gif")
						{
							try
							{
								File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ThumbnailImg));
							}
							catch
							{
							}
						}
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
					else
						thumbnailImg = this.product.ThumbnailImg;
				}
			}

			//相关商品
			ConfigDB configDB = new ConfigDB();
			// Despite its name this gathers related product ids: the ticked chkItem_list and
			// chkItem_search values joined with commas, so "4,9" and "12" give "4,9,12".
			string uploadedImg = "";
			if (Request.Form["chkItem_list"] != null) uploadedImg += Request.Form["chkItem_list"];
			if (Request.Form["chkItem_search"] != null)
				uploadedImg += (uploadedImg != "" ? "," : "") + Request.Form["chkItem_search"];

			//获取附加图片文件名
			string relatedImgs = "";
			HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
			int count = files.Count;
			// Every posted file after the first two counts as an extra picture; the first two
			// indices are taken by the two main upload boxes.
			for (int i = 2; i < files.Count; i++)
			{
				HttpPostedFile file = files[i];
				if (files[i].ContentLength > 0)
				{
					if (Path.GetExtension(file.FileName).ToLower() == ".gif" || Path.GetExtension(file.FileName).ToLower() == ".jpg")
					{
						// The name carries i-1, so the first extra picture gets "_1" and files
						// saved within the same second still differ.
						string tempimg = "relatedImgs_" + DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss") + "_" +
						                 (i - 1).ToString() + Path.GetExtension(file.FileName).ToLower();
						relatedImgs = relatedImgs + tempimg + ",";
						file.SaveAs(Server.MapPath("../" + config.Path + "Upload/relatedImgs/") + tempimg);
					}
					else
						Response.Write(WebUtils.ShowMsg("只支持gif和jpg格式图片!"));
				}
			}
			if (relatedImgs.Length > 0) relatedImgs = relatedImgs.Remove(relatedImgs.Length - 1, 1);

			//自定义可选项目
			string realatedProperty = "";
			string realatedPropertyCheckbox = "";
			string realatedPropertyID = "0";
			// Browsers post several ticked checkbox_i values joined by commas. "5_Red,5_Blue"
			// yields id "5", then "Red,5_Blue", then "Red,Blue" after the replace, stored as
			// "|5^Red,Blue". GetAlreadyCustomChoice reads this same format.
			for (int i = 0; i < int.Parse(Request.Form["customchoiceCount"]); i++)
			{
				realatedPropertyCheckbox = Request.Form["checkbox_" + i];
				if (realatedPropertyCheckbox != null && realatedPropertyCheckbox != "")
				{
					realatedPropertyID = realatedPropertyCheckbox.Split('_')[0];
					realatedPropertyCheckbox = realatedPropertyCheckbox.Substring(realatedPropertyID.Length + 1).Replace("," + realatedPropertyID + "_", ",");
					realatedProperty = realatedProperty + "|" + realatedPropertyID + "^" +
					                   realatedPropertyCheckbox;
				}
			}
			// Empty meta fields fall back to the product name.
			String metaKeyword = (txtMetaKeyword.Text.Trim() != "") ? txtMetaKeyword.Text.Trim() : (txtName.Text.Trim());
			String metaDescription = (txtMetaDescription.Text.Trim() != "") ? txtMetaDescription.Text.Trim() : (txtName.Text.Trim());
			if (Request.QueryString["ProductID"] == null)
			{
				// pno is passed by ref so AddProduct can supply the number when automatic
				// numbering empties it; the stock entry below uses pno after the call.
				string pno = txtProductNo.Text.Trim();
				if (cbxAutoCreate.Checked) pno = "";
				productID = product.AddProduct(txtName.Text.Trim(), categorys, ref pno, Request.Form["ddlBrand"],
				                               productProperty, txtShortDesc.Text.Trim(), txtUnit.Text.Trim(),
				                               decimal.Parse(txtWeight.Text.Trim()),
				                               decimal.Parse(txtMarketPrice.Text.Trim()),
				                               decimal.Parse(txtMemberPrice.Text.Trim()),
				                               int.Parse(txtScore.Text.Trim()), thumbnailImg, productImg,
				                               ftbContent.Text.Trim(), 0,
				                               cbxNeedAlert.Checked ? int.Parse(txtMininum.Text.Trim()) : -1,
				                               cbxForSale.Checked, cbxCommend.Checked, cbxHot.Checked,
				                               cbxSpecialOffer.Checked, DateTime.Now, 1,
				                               cbxIsCard.Checked, cbxCanReview.Checked, cbxDiscount.Checked,
				                               uploadedImg, relatedImgs, int.Parse(txtMin.Text.Trim()),
				                               realatedProperty, 0,
				                               (txtTitle.Text.Trim() != "") ? txtTitle.Text.Trim() : (txtName.Text.Trim() + "|" + pno),
				                               metaKeyword, metaDescription
					);
				// A stock entry is written only when the stock text is not exactly "0", and it is
				// recorded against the current admin.
				if (txtStorage.Text.Trim() != "0")
				{
					StorageDB storageDB = new StorageDB();
					storageDB.AddStorage(pno, int.Parse(txtStorage.Text.Trim()), 1, int.Parse(txtStorage.Text.Trim()),
					                     WebUtils.CurrentUser.MemberID, DateTime.Now, "商品添加");
				}
				// Called only when adding, once the new product id is known.
				product.AddProductFields(productID);
				WebUtils.ShowMsg2(this, "成功添加商品");
			}
			else
			{
				productID = int.Parse(Request.QueryString["ProductID"].Trim());
				// New extra pictures are appended to the stored list: "a.jpg" plus "b.jpg,c.jpg"
				// gives "a.jpg,b.jpg,c.jpg"; with no new uploads the stored list is kept.
				string tempRelatedImgs = this.product.RelatedImgs;
				if (this.product.RelatedImgs.Length > 0)
				{
					if (relatedImgs.Length > 0) tempRelatedImgs = this.product.RelatedImgs + "," + relatedImgs;
				}
				else
				{
					if (relatedImgs.Length > 0) tempRelatedImgs = relatedImgs;
				}
				product.UpdateProduct(productID, categorys, txtName.Text.Trim(), txtProductNo.Text.Trim(),
				                      Request.Form["ddlBrand"], productProperty, txtShortDesc.Text.Trim(),
				                      txtUnit.Text.Trim(), decimal.Parse(txtWeight.Text.Trim()),
				                      decimal.Parse(txtMarketPrice.Text.Trim()),
				                      decimal.Parse(txtMemberPrice.Text.Trim()),
				                      int.Parse(txtScore.Text.Trim()), thumbnailImg, productImg,
				                      ftbContent.Text.Trim(), int.Parse(txtStorage.Text.Trim()),
				                      cbxNeedAlert.Checked ? int.Parse(txtMininum.Text.Trim()) : -1,
				                      cbxForSale.Checked, cbxCommend.Checked, cbxHot.Checked,
				                      cbxSpecialOffer.Checked, DateTime.Now, 1,
				                      cbxIsCard.Checked, cbxCanReview.Checked, cbxDiscount.Checked,
				                      uploadedImg, tempRelatedImgs, int.Parse(txtMin.Text.Trim()),
				                      realatedProperty,
				                      (txtTitle.Text.Trim() != "") ? txtTitle.Text.Trim() : (txtName.Text.Trim() + "|" + txtProductNo.Text.Trim()),
				                      metaKeyword, metaDescription
					);

				// Clears the box after an edit so that its next postback carries 0.
				txtStorage.Text = "0";
				Response.Write(WebUtils.ShowMsg("成功修改商品"));
				// With from set, the page is running inside the parent's frame. The script hides
				// frmModify in the parent, shows the other panels except the loading one, and
				// calls the parent's BindProducts to reload the list with its current search and
				// paging.
				if (Request.QueryString["from"] != null)
					Response.Write(
						"<script type=\"text/javascript\" src=\"inc/jquery.js\"></script><script type=\"text/javascript\">$(document).ready(function(){" +
						"$('#frmModify',window.parent.document).hide().siblings(':not(\"#loadingContainer\")').show();\t" +
						"window.parent.BindProducts('Product.aspx','type=SearchProductsAjax&keyword=' + window.parent.keyword + '&CatID=' + window.parent.catID + '&PageSize='+window.parent.PageSize+'&Page='+window.parent.CurrentPage);" +
						"})</script>");
			}

			//循环生成相关页面
			if (config.html != "")
			{
				// Static pages are regenerated only when config.html is non-empty. The product and
				// price pages run outside any try, so a failure there stops the rest, while each
				// later page fails on its own.
				string url;
				string path;
				url = webSite + "Show.aspx?PID=" + productID.ToString();
				path = "Product_" + productID.ToString();
				WebUtils.CreateHtml(url, path, "products/");

				url = webSite + "Price.aspx"; //商品价格查看页面
				WebUtils.CreateHtml(url, "Price", "");

				string prefix = webSite;
				try
				{
					url = prefix + "Default.aspx"; //首页
					WebUtils.CreateHtml(url, "Index", "");
				}
				catch
				{
				}
				try
				{
					url = prefix + "NewProducts.aspx"; //新品上架
					WebUtils.CreateHtml(url, "NewProducts", "");
				}
				catch
				{
				}
				//推荐商品
				if (cbxCommend.Checked)
				{
					try
					{
						url = prefix + "CommendProducts.aspx"; //推荐商品
						WebUtils.CreateHtml(url, "CommendProducts", "");
					}
					catch
					{
					}
				}
				//特价商品
				if (cbxSpecialOffer.Checked)
				{
					try
					{
						url = prefix + "SpecialProducts.aspx"; //特价商品
						WebUtils.CreateHtml(url, "SpecialProducts", "");
					}
					catch
					{
					}
				}
				//热门商品
				if (cbxHot.Checked)
				{
					try
					{
						url = prefix + "HotProducts.aspx"; //热门商品
						WebUtils.CreateHtml(url, "HotProducts", "");
					}
					catch
					{
					}
				}
				try
				{
					url = prefix + "List.aspx"; //商品分类
					WebUtils.CreateHtml(url, "List", "");
				}
				catch
				{
				}
			}
			// Clears cached data after every successful save so the site shows the changed
			// product.
			RemoveAllCaches();

			// Ends the response after the frame script so no further page markup follows it.
			if (Request.QueryString["from"] != null) Response.End();
		}

		/// <summary>
		/// 清楚缓存
		/// </summary>
		private void RemoveAllCaches()
		{
			//移除除系统缓存以外的所有缓存
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			// Removes every cache entry whose key IncludeInList accepts. Each removal sits in its
			// own try, so one failure does not stop the loop.
			while (CacheEnum.MoveNext())
			{
				try
				{
					if (IncludeInList(CacheEnum.Key.ToString()))
						Cache.Remove(CacheEnum.Key.ToString());
				}
				catch
				{
				}
			}

			try
			{
				// Overwrites allpages.txt in the CachePath folder with the current time, written
				// by BinaryWriter as a length-prefixed string. Any I/O error is ignored.
				string pathKey = System.AppDomain.CurrentDomain.BaseDirectory +
				                 System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt"; ;
				FileStream myStreams = new FileStream(pathKey, FileMode.Create, FileAccess.Write);
				BinaryWriter myWriters = new BinaryWriter(myStreams);
				myWriters.Write(DateTime.Now.ToString());
				myWriters.Close();
				myStreams.Close();
			}
			catch
			{
			}
		}

		private bool IncludeInList(String text)
		{
			// Keys whose first 7 or 6 characters match "ISAPIWo" or "System", ignoring case, are
			// kept. "SystemX" returns false, "ProductList" true.
			if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0 || String.Compare(text, 0, "System", 0, 6, true) == 0) return false;
			return true;
		}

		/// <summary>
		/// 创建缩略图的方法
		/// </summary>
		/// <param name="width">宽度</param>
		/// <param name="originalFilename">原文件路径</param>
		/// <param name="strGoodFile">新文件路径</param>
		private void GetThumbnailImage(int width, string originalFilename, string strGoodFile)
		{
			// The height is scaled to keep the aspect ratio, multiplying before dividing in
			// integers. An 800×600 source at width 200 gives 600*200/800 = 150. The result is
			// always saved as JPEG on a white background.
			System.Drawing.Image originalImage = System.Drawing.Image.FromFile(originalFilename);
			int imageH = originalImage.Height;
			int imageW = originalImage.Width;
			int newH = 0;
			int newW = 0;
			newH = imageH*width/imageW;
			newW = width;
			Size newSize = new Size(newW, newH);
			System.Drawing.Image newImg = new Bitmap(newSize.Width, newSize.Height);
			Graphics gr = Graphics.FromImage(newImg);
			gr.InterpolationMode = InterpolationMode.High;
			gr.SmoothingMode = SmoothingMode.HighQuality;
			//以白色清空画布
			gr.Clear(Color.White);
			//把原始图像绘制成上面所设置宽高的缩小图
			gr.DrawImage(originalImage, new Rectangle(0, 0, newImg.Width, newImg.Height), new Rectangle(0, 0, originalImage.Width, originalImage.Height), GraphicsUnit.Pixel);
			//保存缩小画好的图片
			newImg.Save(strGoodFile, System.Drawing.Imaging.ImageFormat.Jpeg);
			// Disposing the source image last releases its file so it can be replaced or deleted
			// later.
			gr.Dispose();
			newImg.Dispose();
			originalImage.Dispose();
		}
		#endregion

		#region 取消按钮事件
		/// <summary>
		/// 取消按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Leaves without saving; files already on disk are left as they are.
			Response.Redirect("Product.aspx");
		}
		#endregion

		#region 删除相关图片
		/// <summary>
		/// 删除相关图片
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void dgRelatedImgs_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Removes the grid row's picture from the stored list, deletes its file and rebinds
			// the grid.
			ProductDB product = new ProductDB();
			string strTemp = product.GetProductDetails(int.Parse(Request.QueryString["ProductID"])).RelatedImgs;
			string[] str = (strTemp).Split(',');
			string[] strImgTemp = strTemp.Split(',');
			string strImgTemp2 = "";
			int imgIndex = 0;
			for (int i = 0; i < str.Length; i++)
			{
				// Because of &&, imgIndex advances only on non-blank entries, matching grid rows
				// that BindRelatedImgs built without blanks. ",a.jpg,,b.jpg" with row 1 deleted
				// keeps "a.jpg".
				if (strImgTemp[i].ToString().Trim() != "" && e.Item.ItemIndex != imgIndex++)
				{
					strImgTemp2 = strImgTemp2 + strImgTemp[i].ToString() + ",";
				}
			}
			if (strImgTemp2.Length > 0) strImgTemp2 = strImgTemp2.Remove(strImgTemp2.Length - 1, 1);
			// The file name comes from the grid's DataKeys for the clicked row, not from the
			// rebuilt list.
			File.Delete(Server.MapPath("../" + config.Path + "Upload/relatedImgs/" + this.dgRelatedImgs.DataKeys[e.Item.ItemIndex].ToString()));
			product.UpdateRelatedImgs(int.Parse(Request.QueryString["ProductID"]), strImgTemp2);
			BindRelatedImgs(strImgTemp2);
		}
		#endregion

		#region 添加商品时处理图片

		#region 上传产品图片
		/// <summary>
		/// 上传产品图片，如果水印为无水印则不加水印
		/// </summary>
		/// <param name="fileName">文件名</param>
		/// <param name="productImg">产品图片名称</param>
		/// <param name="thumbnailImg">缩略图名称</param>
		/// <param name="tempBImg">产品水印</param>
		/// <param name="tempSImg">缩略图水印</param>
		public void UploadProductPic(string fileName, string productImg, string thumbnailImg, string tempBImg, string tempSImg)
		{
			// Performs the same width check and picture saving as the picture section of
			// btnSave_Click, but without the extension checks. Names and paths are built the same
			// way under the config.Path upload folder.
			if (cbxFromBigPic.Checked)
			{
				if (!SimplexRegex.IsMatch(txtPicWidth.Text.Trim(), "^[1-9]*[1-9][0-9]*$"))
				{
					Response.Write(WebUtils.ShowMsg("缩略图宽度不正确"));
					return;
				}
			}
			HttpPostedFile file1 = File1.PostedFile; //缩略图 
			HttpPostedFile file2 = File2.PostedFile; //大图
			if (Request.QueryString["ProductID"] == null)
			{
				if (file2.ContentLength > 0)
				{
					productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
					tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
					if (rbNoWatermark.Checked) File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + productImg);
					else
					{
						File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempBImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                Server.MapPath("../" + config.Path + "Upload/") + productImg, 1);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                 Server.MapPath("../" + config.Path + "Upload/") + productImg);
					}
					if (cbxFromBigPic.Checked)
					{
						int width = int.Parse(txtPicWidth.Text.Trim());
						thumbnailImg = fileName + "_s" + Path.GetExtension(file2.FileName).ToLower();
						GetThumbnailImage(width, Server.MapPath("../" + config.Path + "Upload/") + productImg,
						                  Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					}
					else if (file1.ContentLength > 0)
					{
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
				}
				else if (file1.ContentLength > 0)
				{
					thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
					tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
					if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					else
					{
						File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
							                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
							                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					}
				}
			}
			else
			{
				if (file2.ContentLength > 0)
				{
					if (this.product.ProductImg != "nopic.gif")
					{
						try
						{
							File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ProductImg));
						}
						catch
						{
						}
					}
					productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
					tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
					if (rbNoWatermark.Checked) File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + productImg);
					else
					{
						File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempBImg);
						if (rbPicWatermark.Checked)
							AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                Server.MapPath("../" + config.Path + "Upload/") + productImg, 1);
						else
							AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
							                 Server.MapPath("../" + config.Path + "Upload/") + productImg);
					}
					if (cbxFromBigPic.Checked)
					{
						int width = int.Parse(txtPicWidth.Text.Trim());
						thumbnailImg = fileName + "_s" + Path.GetExtension(file2.FileName).ToLower();
						GetThumbnailImage(width, Server.MapPath("../" + config.Path + "Upload/") + productImg,
						                  Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
					}
					else if (file1.ContentLength > 0)
					{
						if (this.product.ThumbnailImg != "nopic.gif")
						{
							try
							{
								File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ThumbnailImg));
							}
							catch
							{
							}
						}
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
					else
						thumbnailImg = this.product.ThumbnailImg;
				}
				else
				{
					productImg = this.product.ProductImg;
					if (file1.ContentLength > 0)
					{
						if (this.product.ThumbnailImg != "nopic.gif")
						{
							try
							{
								File.Delete(Server.MapPath("../" + config.Path + "Upload/" + this.product.ThumbnailImg));
							}
							catch
							{
							}
						}
						thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
						tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
						if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						else
						{
							File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
							if (rbPicWatermark.Checked)
								AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
							else
								AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
								                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
						}
					}
					else
						thumbnailImg = this.product.ThumbnailImg;
				}
			}
		}
		#endregion
		#region 上传产品水印
		/// <summary>
		/// 上传产品水印
		/// </summary>
		/// <param name="fileName">文件名</param>
		/// <param name="productImg">产品图片名称</param>
		/// <param name="tempBImg">产品水印</param>
		/// <param name="file2">上传文件</param>
		public void UploadProductImg(string fileName, string productImg, string tempBImg, HttpPostedFile file2)
		{
			// Saves the large picture with or without watermark, using the same _b/_tb naming as
			// btnSave_Click.
			productImg = fileName + "_b" + Path.GetExtension(file2.FileName).ToLower();
			tempBImg = fileName + "_tb" + Path.GetExtension(file2.FileName).ToLower();
			if (rbNoWatermark.Checked) File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + productImg);
			else
			{
				File2.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempBImg);
				if (rbPicWatermark.Checked)
					AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
					                Server.MapPath("../" + config.Path + "Upload/") + productImg, 1);
				else
					AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempBImg,
					                 Server.MapPath("../" + config.Path + "Upload/") + productImg);
			}
		}
		#endregion
		#region 上传产品缩略图
		/// <summary>
		/// 上传产品缩略图
		/// </summary>
		/// <param name="fileName">文件名</param>
		/// <param name="thumbnailImg">产品缩略图名称</param>
		/// <param name="tempSImg">产品缩略图水印</param>
		/// <param name="file1">上传文件</param>
		public void UploadThumbnailImg(string fileName, string thumbnailImg, string tempSImg, HttpPostedFile file1)
		{
			// Saves the thumbnail upload with or without watermark, using the _s/_ts naming and
			// picType 2.
			thumbnailImg = fileName + "_s" + Path.GetExtension(file1.FileName).ToLower();
			tempSImg = fileName + "_ts" + Path.GetExtension(file1.FileName).ToLower();
			if (rbNoWatermark.Checked) File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
			else
			{
				File1.PostedFile.SaveAs(Server.MapPath("../" + config.Path + "Upload/") + tempSImg);
				if (rbPicWatermark.Checked)
					AddPicWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
					                Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg, 2);
				else
					AddFontWatermark(Server.MapPath("../" + config.Path + "Upload/") + tempSImg,
					                 Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
			}
		}
		#endregion
		#region 生成产品缩略图
		/// <summary>
		/// 生成产品缩略图
		/// </summary>
		/// <param name="fileName">文件名</param>
		/// <param name="thumbnailImg">产品缩略图名称</param>
		/// <param name="productImg">商品图片</param>
		/// <param name="file2">上传文件</param>
		public void CreatThumbnailImg(string fileName, string thumbnailImg, string productImg, HttpPostedFile file2)
		{
			// Renders a thumbnail from the file named by productImg. txtPicWidth must already hold
			// a valid width or int.Parse throws.
			int width = int.Parse(this.txtPicWidth.Text.Trim());
			thumbnailImg = fileName + "_s" + Path.GetExtension(file2.FileName).ToLower();
			GetThumbnailImage(width, Server.MapPath("../" + config.Path + "Upload/") + productImg,
							  Server.MapPath("../" + config.Path + "Upload/") + thumbnailImg);
		}
		#endregion
		/// <summary>
		/// 添加图片水印
		/// </summary>
		/// <param name="sourcePicPath">源文件目录</param>
		/// <param name="targetPath">生成目录</param>
		/// <param name="picType">1:大图/2:小图</param>
		public void AddPicWatermark(string sourcePicPath, string targetPath, int picType)
		{
			// picType 1 uses waterImage_b.gif and any other value waterImage_s.gif. Both are taken
			// from ../Upload, not from the config.Path folder.
			string waterPath;
			if (picType == 1)
			{
				waterPath = Server.MapPath("../Upload/waterImage_b.gif");
			}
			else
			{
				waterPath = Server.MapPath("../Upload/waterImage_s.gif");
			}
			MarkSpace.WaterMark CWaterMark = new MarkSpace.WaterMark(waterPath, 0.2f, 100, 100);
			System.Drawing.Image timg = CWaterMark.Mark(System.Drawing.Image.FromFile(sourcePicPath), CWaterMark.WaterImage, 0, 0, 0.5f);
			// The marked image is always encoded as JPEG, whatever extension targetPath carries.
			timg.Save(targetPath, System.Drawing.Imaging.ImageFormat.Jpeg);
			timg.Dispose();
		}

		/// <summary>
		/// 添加文字水印
		/// </summary>
		/// <param name="sourcePicPath">原图片路径</param>
		/// <param name="targetPath">目标图片路径</param>
		public void AddFontWatermark(string sourcePicPath, string targetPath)
		{
			// Text watermark. The extension is taken from the last '.' and compared
			// case-sensitively, so only a lower-case ".gif" is copied unchanged; callers
			// lower-case extensions when they build the names.
			string fileExtension;
			//取得文件扩展
			fileExtension = sourcePicPath.Substring(sourcePicPath.LastIndexOf('.'));
			//gif 文件不添加水印
			if (fileExtension.Equals(".gif"))
			{
				File.Copy(sourcePicPath, targetPath, true);
				return;
			}
			System.Drawing.Bitmap image = new System.Drawing.Bitmap(sourcePicPath);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
			// The text is first drawn in red at size 15 onto a separate 1000×500 canvas whose
			// unpainted pixels stay transparent.
			System.Drawing.Bitmap img = new System.Drawing.Bitmap(1000, 500);
			System.Drawing.Graphics gp = System.Drawing.Graphics.FromImage(img);
			System.Drawing.Brush br = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
			System.Drawing.Font f = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif.Name, 15);
			//从数据库读取网站名作为水印文字
			ConfigDB configDB = new ConfigDB();
			// The watermark text comes from the WatermarkText of config record 1.
			string watermarkStr = configDB.GetConfigDetails(1).WatermarkText;
			gp.DrawString(watermarkStr, f, br, new System.Drawing.PointF(0, 0)); ;
			//background transparent
			System.Drawing.Imaging.ColorMatrix clrMatrix = new System.Drawing.Imaging.ColorMatrix();
			// Matrix33 scales alpha, so the canvas is drawn onto the top-left corner of the
			// picture at 30% opacity.
			clrMatrix.Matrix33 = 0.30f;
			System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
			imgAttributes.SetColorMatrix(clrMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default,
			                             System.Drawing.Imaging.ColorAdjustType.Bitmap);
			g.DrawImage(img,
			            new System.Drawing.Rectangle(new System.Drawing.Point(0, 0),
			                                         new System.Drawing.Size(img.Width, img.Height)), 0, 0, img.Width, img.Height,
			            GraphicsUnit.Pixel, imgAttributes);
			// The result goes to targetPath rather than back to sourcePicPath, because a Bitmap
			// built from a file keeps that file locked until it is disposed.
			image.Save(targetPath);
			br.Dispose();
			g.Dispose();
		}
		#endregion

		/// <summary>
		/// Holds a cache key, a type label and a count. The count is stored as text: the
		/// key-and-type constructor sets "0", and the empty constructor leaves all three null.
		/// </summary>
		public class CachedItem
		{
			private string _cacheKey;
			private string _cacheType;
			private string _count;

			public CachedItem()
			{
			}

			public CachedItem(string key, string type, int count)
			{
				CacheKey = key;
				CacheType = type;
				_count = count.ToString();
			}

			public CachedItem(string key, string type) : this(key, type, 0)
			{
			}

			public string CacheKey
			{
				get { return _cacheKey; }
				set { _cacheKey = value; }
			}

			public string CacheType
			{
				get { return _cacheType; }
				set { _cacheType = value; }
			}

			public string Count
			{
				get { return _count; }
			}
		}
	}
}
