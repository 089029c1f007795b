/*
 * Runs an admin page that fills in, checks and saves a product form, for both new and existing
 * products, and also answers AJAX lookups. Page_Load checks the product powers first. It then
 * either runs the AJAX action named in the query string and ends the response, or, on a first
 * load, fills the form from an existing product and builds the category's brand list and property
 * and parameter markup. The save buttons check the add or modify power and call AddProduct.
 * AddProduct gathers the form values, property choices, picture slot changes and SKU spec keys
 * into a ProductDetail and passes them to PdtDB.AddPdt or UpdatePdt, then writes uploaded pictures
 * into the folder that call returns. The fields pid, cno, catpath and product are shared by
 * Page_Load, SetForm, SetCatRelateInfo and AddProduct.
 */
namespace MeltaRo.Manage
{
	using FreeTextBoxControls;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.IO;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using MeltaRo.Common;
	using MeltaRo.DBUtility;
	using MeltaRo.Entity;
	using MeltaRo.Manage;
	using MeltaRo.Utility;

	public class ProductAdd_Step2 : AdminBase
	{
		/// <summary>
		/// Picture rows from table 1 of GetPdtInfo; set in Page_Load only when a ProductID is
		/// given, otherwise left null.
		/// </summary>
		public DataTable dtPdtImg;
		public DataTable dtFitting;
		public DataTable dtRltPdt;
		/// <summary>
		/// Tables 2 and 3 of GetCatRelateInfo for the current category, set by SetCatRelateInfo.
		/// </summary>
		public DataTable dtProp1;
		public DataTable dtProp2;
		/// <summary>
		/// Product id: Page_Load reads it with 0 as the default, while AddProduct rereads it with
		/// -1 as the default and, on an add, gets the new id back by ref from AddPdt.
		/// </summary>
		public int pid;
		/// <summary>
		/// Category number as text; "0" means no category was chosen. When editing it is replaced
		/// by the stored product's category.
		/// </summary>
		public string cno;
		/// <summary>
		/// Filled by ref from GetPdtInfo.
		/// </summary>
		public string catpath;
		protected Label lblTitleInfo;
		protected HtmlForm form1;
		protected TextBox txtName;
		protected TextBox txtSubName;
		protected TextBox txtProductNo;
		protected CheckBox cbxAutoCreate;
		protected DropDownList ddlBrand;
		protected FreeTextBoxControls.FreeTextBox ftbAfterService;
		protected TextBox txtUnit;
		protected TextBox txtWeight;
		protected Label lbProps;
		protected Label lbParas;
		protected TextBox txtMarketPrice;
		protected TextBox txtMemberPrice;
		protected Label lblStorage;
		protected TextBox txtStorage;
		protected TextBox txtScoreRate;
		protected TextBox txtScore;
		protected TextBox txtUseScore;
		protected TextBox txtMin;
		protected CheckBox cbxNeedAlert;
		protected TextBox txtMininum;
		protected CheckBox cbxForSale;
		protected CheckBox cbxIsCard;
		protected CheckBox cbxCanReview;
		protected CheckBox cbxDiscount;
		protected HiddenField hiddenSubCategoryID;
		protected Repeater rptFittings;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		protected FreeTextBoxControls.FreeTextBox ftbPackingList;
		protected TextBox txtKeyword;
		protected TextBox txtTitle;
		protected TextBox txtMetaKeyword;
		protected TextBox txtMetaDescription;
		protected Repeater rptRltPdts;
		protected Repeater rptPrePdts;
		protected Repeater rptPreGifts;
		protected Button btnSave;
		protected Button btnSaveAndAdd;
		protected Button btnCancel;

		/// <summary>
		/// JSON text of the category's property and parameter definitions. Empty stored text is
		/// replaced by an empty "props" or "paras" array.
		/// </summary>
		public string strProps = "";
		public string strParas = "";
        /// <summary>
        /// Starts as a blank ProductDetail, so SetCatRelateInfo can compare BrandID even when
        /// adding a product.
        /// </summary>
        public ProductDetail product = new ProductDetail();

		protected void Page_Load(object sender, EventArgs e)
		{
			// Any one of the three product powers opens the page; the narrower add or modify check
			// happens in the button handlers.
			base.CheckPower((base.CurrentAdmin.Powers.ProductManage || base.CurrentAdmin.Powers.ProductAdd) || base.CurrentAdmin.Powers.ProductModify);
			ftbContent.ImageGalleryPath = "/" + ShopFolder + "upload//productdetayue";
			ftbPackingList.ImageGalleryPath = "/" + ShopFolder + "upload/productdetayue";
			ftbAfterService.ImageGalleryPath = "/" + ShopFolder + "upload/productdetayue";
			cno = Utils.ReqStrParams("catid", "0");
			pid = Utils.ReqIntParams("ProductID", 0);
			// On a postback nothing is reloaded or rebuilt, so the controls keep their posted
			// values for the button handler.
			if (base.IsPostBack)
			{
				return;
			}
			// AJAX calls carry type=ajax and an Action. The response is ended after the switch
			// even for a missing or unknown action, so no page markup follows.
			if ((base.Request.QueryString["type"] != null) && (base.Request.QueryString["type"] == "ajax"))
			{
				string s = base.Request.QueryString["Action"];
				if (s != null)
				{
					if (s != null)
					{
						if (s == "SearchProductsAjax")
						{
							SearchProductsAjax();
						}
						else if (s == "IsExistProductNo")
						{
							IsExistProductNo();
						}
						else if (s == "GetCatName")
						{
							base.Response.Write(GetCatNameAndID());
						}
						else if (s == "GetAfterService")
						{
							// int.Parse throws if bid is missing or not a number.
							int bid = int.Parse(base.Request.QueryString["bid"]);
							base.Response.Write(GetAfterService(bid));
						}
						else if (s == "GetScoreRateByCatID")
						{
							base.Response.Write(GetScoreRateByCatID());
						}
					}
				}
				base.Response.End();
			}
			else
			{
				// Edit mode. GetPdtInfo returns the product row in table 0, pictures in 1,
				// fittings in 2 and related products in 3. cno then takes the product's own
				// category, so the brand and property lists match it.
				if (this.pid != 0)
				{
					this.btnSaveAndAdd.Visible = false;
					DataSet pdtInfo = PdtDB.GetPdtInfo(this.pid, ref this.catpath);
					DataTable table = pdtInfo.Tables[0];
					this.dtPdtImg = pdtInfo.Tables[1];
					this.dtFitting = pdtInfo.Tables[2];
					this.dtRltPdt = pdtInfo.Tables[3];
					this.rptFittings.DataSource = this.dtFitting;
					this.rptFittings.DataBind();
					this.rptRltPdts.DataSource = this.dtRltPdt;
					this.rptRltPdts.DataBind();
					this.product = PdtDB.GetPdtDetail(table);
					this.cno = this.product.CategoryNo.ToString();
					this.SetForm();
				}
				else if (this.cno == "0")
				{
					base.Response.Write(Utils.ShowMsg("请选择分类"));
					base.Response.Write(Utils.Redirect("ProductAdd_Step1.aspx"));
					base.Response.End();
					return;
				}
				// Runs for both edit and add, after cno has its final value.
				this.SetCatRelateInfo(this.cno);
			}
		}

		/// <summary>
		/// Builds option markup for a category picker: a leading entry with value -1, then each
		/// sorted category indented by one full-width space per Depth level and marked with a tree
		/// glyph. For example, a row with Depth 2 gets two spaces before the glyph. Ids and names
		/// are HTML-encoded.
		/// </summary>
		public string BindCategories()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("<option value='-1'>所有类别</option>");
			CategoryDB ndb = new CategoryDB();
			DataTable tdb = ndb.GetSortCategories(0, true, false, false, false, false, false);
			for (int i = 0; i < tdb.Rows.Count; i++)
			{
				string indent = "";
				for (int j = 0; j < ((int) tdb.Rows[i]["Depth"]); j++)
				{
					indent = indent + "　";
				}
				builder.Append("<option value='").Append(HttpUtility.HtmlEncode(tdb.Rows[i]["CategoryID"].ToString())).Append("'>").Append(indent).Append("├").Append(HttpUtility.HtmlEncode(tdb.Rows[i]["Name"].ToString())).Append("</option>");
			}
			tdb.Clear();
			return builder.ToString();
		}

		/// <summary>
		/// Returns options starting with value 0, followed by one option per brand that GetCatBrand
		/// returns for the given categories. The reader is closed once every row has been read.
		/// </summary>
		public string BindBrand(string categoryIDs)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("<option value='0'>所有品牌</option>");
			SqlDataReader reader = new BrandDB().GetCatBrand(categoryIDs);
			while (reader.Read())
			{
				builder.Append("<option value='").Append(HttpUtility.HtmlEncode(Convert.ToString(reader["BrandID"]))).Append("' >").Append(HttpUtility.HtmlEncode(Convert.ToString(reader["BrandName"]))).Append("</option>");
			}
			reader.Close();
			return builder.ToString();
		}

		/// <summary>
		/// Returns "names|numbers" for the category given in cid; without cid the result is just
		/// "|".
		/// </summary>
		private string GetCatNameAndID()
		{
			string catNames = "";
			string catNos = "";
			CategoryDB ndb = new CategoryDB();
			if (base.Request.QueryString["cid"] != null)
			{
				// Walks up the category tree from the given category number. Each parent number is
				// catNo / Utils.MAX_VALUE rounded to a whole number, minus one, and the loop stops
				// once catNo is no longer above Utils.MAX_VALUE. Each level is prepended, so the
				// names come out root first joined by ">>", and the numbers root first joined by
				// ",".
				for (decimal catNo = ndb.GetCategoryNo(int.Parse(base.Request.QueryString["cid"])); catNo > Utils.MAX_VALUE; catNo = decimal.Parse(((catNo / Utils.MAX_VALUE) + 0.5m).ToString("f0")) - 1)
				{
					// catNos is empty only on the first pass, the deepest level, so that level is
					// added with no separator. Each higher level is then put in front with "," or
					// ">>" after it.
					string noSeparator = (catNos == "") ? "" : ",";
					string nameSeparator = (catNos == "") ? "" : ">>";
					catNos = catNo.ToString("f0") + noSeparator + catNos;
					catNames = ndb.GetCategoryName(decimal.Parse(catNo.ToString("f0"))) + nameSeparator + catNames;
				}
			}
			return catNames + "|" + catNos;
		}

		/// <summary>
		/// Returns the stored after-service text of brand bid.
		/// </summary>
		private string GetAfterService(int bid)
		{
			BrandDB ndb = new BrandDB();
			return ndb.GetAfterService(bid);
		}

		/// <summary>
		/// Reads the filters and paging from the request, defaulting to status 1, for sale 1, page
		/// 1 and 15 rows. SearchProducts fills totalCount by ref.
		/// </summary>
		private void SearchProductsAjax()
		{
			int totalCount = 0;
			string keyword = Utils.ReqStrParams("keyword", "");
			int isDel = Utils.ReqIntParams("isdel", 0);
			int status = Utils.ReqIntParams("status", 1);
			int isForSale = Utils.ReqIntParams("isForSale", 1);
			int pageSize = Utils.ReqIntParams("PageSize", 15);
			string catIDs = Utils.ReqStrParams("CatID", "0");
			int pageNo = Utils.ReqIntParams("Page", 1);
			int searchType = Utils.ReqIntParams("SearchType", 0);
			string brandIDs = Utils.ReqStrParams("BrandIDs", "0");
			bool isPackaged = Utils.ReqBooParams("isPackaged", false);
			int supplierID = Utils.ReqIntParams("sid", 0);
			string sortType = Utils.ReqStrParams("sortType", "sort");
			DataTable table = ProductDB.SearchProducts(keyword, catIDs, brandIDs, pageNo, pageSize, status, isForSale, isDel, searchType, isPackaged, supplierID, sortType, "", "", "", "", "", "", "0", ref totalCount);
			StringBuilder builder = new StringBuilder();
			builder.Append("{");
			builder.Append("\"totalCount\":");
			// totalCount is written as a quoted string followed by a comma, for example
			// "totalCount":"42",.
			builder.Append(string.Concat(new object[] { "\"", totalCount, "\"," }));
			table.TableName = "Product";
			string json = MeltaRoJson.DtToJSON(table);
			// The first and last characters of the table JSON are cut off so its contents sit
			// inside this object. Blank JSON is appended unchanged.
			if (json.Trim() != "")
			{
				json = json.Remove(0, 1);
				json = json.Remove(json.Length - 1, 1);
			}
			builder.Append(json);
			builder.Append("}");
			base.Response.Write(builder);
			// Ending the response here means Page_Load's own Response.End is never reached for
			// this action.
			base.Response.End();
		}

		/// <summary>
		/// Writes "1" if the product number exists and "0" if not. When a ProductID is present it
		/// is passed to the overload along with the number; int.Parse throws if that id is not
		/// numeric.
		/// </summary>
		private void IsExistProductNo()
		{
			ProductDB ndb = new ProductDB();
			bool exists = false;
			if (base.Request.QueryString["ProductID"] == null)
			{
				exists = ndb.IsExistProductNo(base.Request.QueryString["ProductNo"]);
			}
			else
			{
				exists = ndb.IsExistProductNo(base.Request.QueryString["ProductNo"], int.Parse(base.Request.QueryString["ProductID"]));
			}
			base.Response.Write(exists ? "1" : "0");
		}

		/// <summary>
		/// Takes cid from the form first, then from the query string; it throws if neither is
		/// present. Page_Load writes the returned rate as text.
		/// </summary>
		public float GetScoreRateByCatID()
		{
			string cid = "0";
			cid = (base.Request.Form["cid"] != null) ? base.Request.Form["cid"].ToString() : base.Request.QueryString["cid"].ToString();
			return CategoryDB.GetCategoryScoreRate(cid);
		}

		/// <summary>
		/// Copies the loaded product into the controls for editing, renames the title, enables the
		/// storage box and disables the auto-number checkbox.
		/// </summary>
		private void SetForm()
		{
			this.lblTitleInfo.Text = "商品修改";
			this.txtStorage.Enabled = true;
			this.cbxAutoCreate.Enabled = false;
			this.txtName.Text = this.product.ProductName;
			this.txtProductNo.Text = this.product.ProductNo;
			this.txtSubName.Text = this.product.ShortDesc;
			this.txtUnit.Text = this.product.Unit;
			this.txtWeight.Text = this.product.Weight.ToString();
			this.txtMarketPrice.Text = this.product.MarketPrice.ToString();
			this.txtMemberPrice.Text = this.product.MemberPrice.ToString();
			this.txtScore.Text = this.product.Score.ToString();
			// AarnNum -1 means no stock alert: the box is unchecked and the threshold shows "0".
			// AddProduct stores -1 again when the box is unchecked.
			this.cbxNeedAlert.Checked = (this.product.AarnNum == -1) ? false : true;
			this.lblStorage.Text = this.product.Storage.ToString();
			this.txtStorage.Text = this.product.Storage.ToString();
			this.txtMininum.Text = (this.product.AarnNum == -1) ? "0" : this.product.AarnNum.ToString();
			// These flags are stored as the integers 1 or 0; only 1 checks a box.
			this.cbxIsCard.Checked = this.product.IsVirtual == 1;
			this.cbxForSale.Checked = this.product.IsForSale == 1;
			this.cbxCanReview.Checked = this.product.CanReview == 1;
			this.ftbContent.Text = this.product.Description;
			this.ftbPackingList.Text = this.product.PackingList;
			this.ftbAfterService.Text = this.product.AfterService;
			this.cbxDiscount.Checked = this.product.IsDiscount == 1;
			this.txtMin.Text = this.product.MiniBuyNum.ToString();
			this.txtTitle.Text = this.product.Title;
			this.txtMetaKeyword.Text = this.product.MetaKeywords;
			this.txtMetaDescription.Text = this.product.MetaDescription;
			this.txtKeyword.Text = this.product.Keyword;
			this.txtUseScore.Text = this.product.UseScore.ToString();
			this.hiddenSubCategoryID.Value = this.product.SubCategoryID;
		}

		/// <summary>
		/// GetCatRelateInfo returns brands in table 0 (column 0 id, column 1 name) and the property
		/// and parameter JSON in table 1, row 0, columns 0 and 1.
		/// </summary>
		private void SetCatRelateInfo(string cno)
		{
			DataSet catRelateInfo = CategoryDB.GetCatRelateInfo(cno);
			DataTable brands = catRelateInfo.Tables[0];
			DataTable propsAndParas = catRelateInfo.Tables[1];
			this.dtProp1 = catRelateInfo.Tables[2];
			this.dtProp2 = catRelateInfo.Tables[3];
			// The first entry has value "0". The brand whose id matches product.BrandID is
			// preselected, which for a new product is the ProductDetail default.
			ListItem item = new ListItem("选择品牌", "0");
			this.ddlBrand.Items.Add(item);
			for (int i = 0; i < brands.Rows.Count; i++)
			{
				ListItem brandItem = new ListItem();
				brandItem.Text = brands.Rows[i][1].ToString();
				brandItem.Value = brands.Rows[i][0].ToString();
				if (brands.Rows[i][0].ToString() == this.product.BrandID.ToString())
				{
					brandItem.Selected = true;
				}
				this.ddlBrand.Items.Add(brandItem);
			}
            PropsDetail propsDetail;
            ParasDetail parasDetail;
			// When the category has no definition row, strProps and strParas stay empty and both
			// labels keep their markup.
			if (propsAndParas.Rows.Count > 0)
			{
				this.strProps = propsAndParas.Rows[0][0].ToString();
				if (this.strProps == "")
				{
					this.strProps = "{\"props\":[]}";
				}
				this.strParas = propsAndParas.Rows[0][1].ToString();
				if (this.strParas == "")
				{
					this.strParas = "{\"paras\":[]}";
				}
				StringBuilder builder = new StringBuilder();
				propsDetail = MeltaRoJson.Deserialize<PropsDetail>(this.strProps);
				builder.Append("<table cellspacing=\"0\" cellpadding=\"0\" id=\"prop\" class=\"ptable\"><tbody>");
				// Each property becomes a select named "prop" whose first option is 0 and whose
				// other values are option indexes. The browser posts all of them as one
				// comma-joined "prop" value, which AddProduct splits by position.
				foreach (PropsList prop in propsDetail.Props)
				{
					builder.Append("<tr><th class=\"tl\">" + HttpUtility.HtmlEncode(prop.Name) + "：</th><td class=\"tr\">" +
					               "<select name=\"prop\"><option value=\"0\">请选择" + HttpUtility.HtmlEncode(prop.Name) + "</option>");
					foreach (PropOptionsList option in prop.Options)
					{
						builder.Append("<option value=\"" + HttpUtility.HtmlEncode(Convert.ToString(option.Index)) + "\">" + HttpUtility.HtmlEncode(option.Value) + "</option>");
					}
					builder.Append("</select></td></tr>");
				}
				builder.Append("</tbody></table>");
				this.lbProps.Text = builder.ToString();
				// Clears the builder so it can be reused for the parameters.
				builder.Length = 0;
				parasDetail = MeltaRoJson.Deserialize<ParasDetail>(this.strParas);
				// Each parameter group writes a hidden "group" input and a label, then one hidden
				// "paraname" and one empty "paravalue" text box per parameter.
				foreach (ParasList paraGroup in parasDetail.Paras)
				{
					builder.Append("<div class=\"para_group xp-clear\"><input type=\"hidden\" name=\"group\" value=\"" + HttpUtility.HtmlEncode(paraGroup.Group) + "\"/><label>" + HttpUtility.HtmlEncode(paraGroup.Group) + "</label>");
					foreach (ParaOptionsList para in paraGroup.Options)
					{
						builder.Append("<dl><dt>" + HttpUtility.HtmlEncode(para.Name) + ":</dt><dd><input type=\"hidden\" name=\"paraname\" value=\"" + HttpUtility.HtmlEncode(para.Name) + "\"/><input type=\"text\" name=\"paravalue\" /></dd></dl>");
					}
					builder.Append("</div>");
				}
				this.lbParas.Text = builder.ToString();
			}
		}

		/// <summary>
		/// A missing ProductID means an add and needs the add power; otherwise the modify power is
		/// needed. AddProduct ends the response itself on a save error, so the success text is
		/// written only after a good save.
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			bool isAdd = (Utils.ReqIntParams("ProductID", -1) == -1);
			if (isAdd)
			{
				if (!base.CurrentAdmin.Powers.ProductAdd)
				{
					Utils.ShowMsg2(this, "你没有添加商品的权限，请联系超级管理员！");
					return;
				}
			}
			else if (!base.CurrentAdmin.Powers.ProductModify)
			{
				Utils.ShowMsg2(this, "你没有修改商品的权限，请联系超级管理员！");
				return;
			}

			AddProduct();
			if (isAdd)
			{
				base.Response.Write(Utils.ShowMsg("添加成功"));
				base.Response.Write(Utils.Redirect("Product.aspx?ProductType=Normal&flag=1&nocopyright=1"));
			}
			else
			{
				base.Response.Write(Utils.ShowMsg("修改成功"));
				// After an edit the script shows the parent page's other elements again, reloads
				// its product list with the parent's search and paging values, and collapses and
				// hides the edit frame.
				base.Response.Write("<script type=\"text/javascript\" src=\"../inc/jquery.js\"></script><script type=\"text/javascript\">$(document).ready(function(){$('#frmModify',window.parent.document).siblings(':not(\"#loadingContainer\")').show();\twindow.parent.BindProducts('Product.aspx','type=SearchProductsAjax&keyword=' + window.parent.keyword + '&CatID=' + window.parent.catID + '&PageSize='+window.parent.PageSize+'&Page='+window.parent.CurrentPage);$('#frmModify',window.parent.document).css(\"height\",\"0px\");$('#frmModify',window.parent.document).hide();$('#ui-datepicker-div',window.parent.document).css('display','none');})</script>");
			}
			base.Response.End();
		}

		/// <summary>
		/// Needs only the add power. The page stays open with a message, ready for the next
		/// product. The button is hidden when editing, so AddProduct normally takes its add path.
		/// </summary>
		protected void btnSaveAndAdd_Click(object sender, EventArgs e)
		{
			if (!base.CurrentAdmin.Powers.ProductAdd)
			{
				Utils.ShowMsg2(this, "你没有添加商品的权限，请联系超级管理员！");
			}
			else
			{
				AddProduct();
				Utils.ShowMsg2(this.Page, "添加成功");
			}
		}

		/// <summary>
		/// Returns to the product list without saving.
		/// </summary>
		protected void btnCancel_Click(object sender, EventArgs e)
		{
			base.Response.Write(Utils.Redirect("Product.aspx?ProductType=Normal&flag=1&nocopyright=1"));
			base.Response.End();
		}

		/// <summary>
		/// Builds a ProductDetail from the posted form, saves it with PdtDB, then writes the
		/// accepted uploads and their derived images. It throws if any numeric box does not parse
		/// or if a picture field is missing.
		/// </summary>
		private void AddProduct()
		{
			bool isAdd = true;
			// pid is overwritten here. -1 means add; any other value is the product being updated.
			this.pid = Utils.ReqIntParams("ProductID", -1);
			if (this.pid != -1)
			{
				isAdd = false;
			}
			string productName = txtName.Text.Trim();
			string shortDesc = txtSubName.Text.Trim();
			string productNo = txtProductNo.Text.Trim();
			// A blank number, or a checked auto-create box, gets a generated number.
			if (this.cbxAutoCreate.Checked || productNo.Length == 0)
			{
				productNo = PdtDB.CreatePdtNo();
			}
			// The brand id is read from the posted dropdown value; a name is taken only for a real
			// brand (non-zero).
			int brandID = Utils.ReqIntParams("ddlBrand", 0);
			string brandName = "";
			if (brandID != 0)
			{
				brandName = ddlBrand.SelectedItem.Text;
			}
			decimal weight = decimal.Parse(this.txtWeight.Text.Trim());
			// Holds the chosen option index for each property position. More than 30 posted values
			// throws, and only the first ten reach P1 to P10.
			int[] int_specNo = new int[30];
			string Keyvalue_pro = "\"props\":[";
			string prop = Utils.ReqStrParams("prop", "");
			if (prop.Length > 0)
			{
				// Example: prop "2,0,5" gives int_specNo 2,0,5 and props
				// [{"id":"1","value":"2"},{"id":"3","value":"5"}]. Zeros are skipped, ids are
				// 1-based positions, and the trailing comma is trimmed.
				string[] propValues = prop.Split(new char[] { ',' });
				for (int j = 0; j < propValues.Length; j++)
				{
					int_specNo[j] = int.Parse(propValues[j]);
					if (int_specNo[j] != 0)
					{
						Keyvalue_pro = Keyvalue_pro + "{\"id\":\"" + (j + 1) + "\",\"value\":\"" + propValues[j] + "\"},";
					}
				}
				Keyvalue_pro = Keyvalue_pro.TrimEnd(",".ToCharArray());
			}
			Keyvalue_pro += "]";
			string Keyvalue_para = Utils.ReqStrParams("paras", "");
			// The posted paras text is placed unchanged after the props array and a comma, inside
			// one pair of braces.
			string Properties = "{" + Keyvalue_pro + "," + Keyvalue_para + "}";
			string content = this.ftbContent.Text.Trim();
			decimal marketPrice = decimal.Parse(this.txtMarketPrice.Text.Trim());
			decimal memberPrice = decimal.Parse(this.txtMemberPrice.Text.Trim());
			int isForSale = this.cbxForSale.Checked ? 1 : 0;
			int discount = this.cbxDiscount.Checked ? 1 : 0;
			int canReview = this.cbxCanReview.Checked ? 1 : 0;
			// -1 marks "no alert", matching what SetForm reads back.
			int alertNum = this.cbxNeedAlert.Checked ? int.Parse(this.txtMininum.Text.Trim()) : -1;
			int storage = int.Parse(this.txtStorage.Text.Trim());
			string afterService = this.ftbAfterService.Text.Trim();
			string packingList = this.ftbPackingList.Text.Trim();
			string unit = this.txtUnit.Text.Trim();
			string keyword = this.txtKeyword.Text.Trim();
			string title = this.txtTitle.Text.Trim();
			string metaKeywords = this.txtMetaKeyword.Text.Trim();
			string metaDescription = this.txtMetaDescription.Text.Trim();
			int sid = Utils.ReqIntParams("sid", 0);
			int score = int.Parse(this.txtScore.Text.Trim());
			int useScore = int.Parse(this.txtUseScore.Text.Trim());
			string catID = this.hiddenSubCategoryID.Value;

			ProductDetail model = new ProductDetail();
			model.ProductName = productName;
			model.ShortDesc = shortDesc;
			model.ProductNo = productNo;
			model.BrandID = brandID;
			model.BrandName = brandName;
			model.Weight = weight;
			model.Properties = Properties;
			model.Description = content;
			model.MarketPrice = marketPrice;
			model.MemberPrice = memberPrice;
			model.IsForSale = isForSale;
			model.IsDiscount = discount;
			model.CanReview = canReview;
			model.AarnNum = alertNum;
			model.Storage = storage;
			// The category comes from the query string. When absent, an edit keeps the stored
			// category and a new product defaults to "1".
			model.CategoryNo = Utils.ReqStrParams("catid", "");
			if (model.CategoryNo == "")
			{
				model.CategoryNo = isAdd ? "1" : PdtDB.GetPdtDetail(PdtDB.GetPdtInfo(this.pid, ref this.catpath).Tables[0]).CategoryNo.ToString();
			}
			model.SubCategoryID = catID;
			model.SupplierID = sid;
			model.AfterService = afterService;
			model.PackingList = packingList;
			model.Unit = unit;
			model.Keyword = keyword;
			model.Title = title;
			model.MetaKeywords = metaKeywords;
			model.MetaDescription = metaDescription;
			// Stored as text in the server's current culture format.
			model.UpdateTime = DateTime.Now.ToString();
			// Positions beyond those posted stay 0.
			model.P1 = int_specNo[0];
			model.P2 = int_specNo[1];
			model.P3 = int_specNo[2];
			model.P4 = int_specNo[3];
			model.P5 = int_specNo[4];
			model.P6 = int_specNo[5];
			model.P7 = int_specNo[6];
			model.P8 = int_specNo[7];
			model.P9 = int_specNo[8];
			model.P10 = int_specNo[9];
			model.Score = score;
			model.UseScore = useScore;

            // picUrl, imgPos and isDel are comma-split per slot. All three must be posted, or
            // Split throws on null.
            HttpFileCollection files = HttpContext.Current.Request.Files;
            string picUrl = base.Request.Form["picUrl"];
            string imgPos = base.Request.Form["imgPos"];
            string isDel = base.Request.Form["isDel"];
            string[] positions = imgPos.Split(new char[] { ',' });
            string[] delFlags = isDel.Split(new char[] { ',' });
            string[] picUrls = picUrl.Split(new char[] { ',' });
            // One GUID per save plus the slot index keeps the names of each upload unique within
            // the save. Each size gets its own -s1 to -s6 suffix.
            string g = Guid.NewGuid().ToString();
            string url = "";
            string urlS2 = "";
            string urlS3 = "";
            string urlS4 = "";
            string urlS5 = "";
            string urlS6 = "";
            string addPos = "";
            string delPic = "";
            string updatePic = "";
            string updatePos = "";

			// Every posted file slot is visited, including empty ones, so i lines up with the
			// picUrl, isDel and imgPos lists, which must each have at least files.Count entries.
			// slotNo is the 1-based slot number.
			for (int i = 0; i < files.Count; i++)
			{
				string separator = "|";
				string slotNo = (i + 1).ToString();
				// The separator depends only on url, so url, the five size lists and addPos all
				// get "|" at the same points.
				if (url.Length == 0)
				{
					separator = "";
				}
				HttpPostedFile pfile = files[i];
				if (files[i].ContentLength > 0)
				{
					string picName;
					string extension = System.IO.Path.GetExtension(pfile.FileName).ToLower();
					// Only .gif, .jpg and .jpeg files get names. The six lists url and urlS2 to
					// urlS6 (sizes s1 to s6) grow together, and addPos records the slot number of
					// each one. This keeps entry k of every list pointing to the same upload.
					if ((extension == ".gif") || ((extension == ".jpg") || (extension == ".jpeg")))
					{
						string namePrefix = g + i.ToString();
						picName = Utils.CreatePicName(namePrefix + "-s1") + extension;
						url = url + separator + picName;
						picName = Utils.CreatePicName(namePrefix + "-s2") + extension;
						urlS2 = urlS2 + separator + picName;
						picName = Utils.CreatePicName(namePrefix + "-s3") + extension;
						urlS3 = urlS3 + separator + picName;
						picName = Utils.CreatePicName(namePrefix + "-s4") + extension;
						urlS4 = urlS4 + separator + picName;
						picName = Utils.CreatePicName(namePrefix + "-s5") + extension;
						urlS5 = urlS5 + separator + picName;
						picName = Utils.CreatePicName(namePrefix + "-s6") + extension;
						urlS6 = urlS6 + separator + picName;
						addPos = addPos + separator + slotNo;
					}
				}
				// This handles existing pictures. A slot flagged "1" in isDel goes to the delete
				// list delPic. Otherwise, if its imgPos differs from its slot number, the url goes
				// to updatePic and the new position goes to updatePos, both in the same order.
				if (picUrls[i] != "")
				{
					if (delFlags[i] == "1")
					{
						delPic = delPic + ((delPic.Length == 0) ? "" : "|") + picUrls[i];
					}
					else if (slotNo != positions[i])
					{
						updatePic = updatePic + ((updatePic.Length == 0) ? "" : "|") + picUrls[i];
						updatePos = updatePos + ((updatePos.Length == 0) ? "" : "|") + slotNo;
					}
				}
			}
			// SKU data: original ids, prices, stocks, codes and property keys are passed to PdtDB
			// exactly as posted.
			string orginalSkuID = Utils.ReqStrParams("id", "");
			string prices = Utils.ReqStrParams("price", "");
			string stocks = Utils.ReqStrParams("stock", "");
			string codes = Utils.ReqStrParams("code", "");
			string props = Utils.ReqStrParams("props", "");
			string propsDesc = Utils.ReqStrParams("propsdesc", "");
			string propsName = Utils.ReqStrParams("propsname", "");
			string specNameNo = string.Empty;
			string specDesc = string.Empty;
			// Keys look like "a;b". Unique first parts are listed, then unique second parts, each
			// in the order first seen. For example, "1;4,1;5,2;4" gives "1;2;4;5". Only the first
			// two parts of a key are used.
			if (!props.Equals(""))
			{
				string[] propKeys = props.Split(new char[] { ',' });
				List<string> firstParts = new List<string>();
				List<string> secondParts = new List<string>();
				foreach (string propKey in propKeys)
				{
					string[] keyParts = propKey.Split(new char[] { ';' });
					if (!firstParts.Contains(keyParts[0]))
					{
						firstParts.Add(keyParts[0]);
					}
					if ((keyParts.Length == 2) && !secondParts.Contains(keyParts[1]))
					{
						secondParts.Add(keyParts[1]);
					}
				}
				if (secondParts.Count > 0)
				{
					firstParts.AddRange(secondParts);
				}
				foreach (string part in firstParts)
				{
					specNameNo = specNameNo + part + ";";
				}
				specNameNo = specNameNo.Remove(specNameNo.Length - 1, 1);
			}
			// Same merge as above, applied to the property descriptions.
			if (!propsDesc.Equals(""))
			{
				string[] descKeys = propsDesc.Split(new char[] { ',' });
				List<string> descFirstParts = new List<string>();
				List<string> descSecondParts = new List<string>();
				foreach (string descKey in descKeys)
				{
					string[] descParts = descKey.Split(new char[] { ';' });
					if (!descFirstParts.Contains(descParts[0]))
					{
						descFirstParts.Add(descParts[0]);
					}
					if ((descParts.Length == 2) && !descSecondParts.Contains(descParts[1]))
					{
						descSecondParts.Add(descParts[1]);
					}
				}
				if (descSecondParts.Count > 0)
				{
					descFirstParts.AddRange(descSecondParts);
				}
				foreach (string descPart in descFirstParts)
				{
					specDesc = specDesc + descPart + ";";
				}
				specDesc = specDesc.Remove(specDesc.Length - 1, 1);
			}
			model.Spec = specNameNo;
			model.SpecDesc = specDesc;
			// Comma lists of fitting and related product ids to add or remove, passed through as
			// posted.
			string deletedFittingPIDs = Utils.ReqStrParams("FitPID_deleted", "");
			string newFittingPIDs = Utils.ReqStrParams("FitPID_new", "");
			string deletedRelatePIDs = Utils.ReqStrParams("RltPID_deleted", "");
			string newRelatePIDs = Utils.ReqStrParams("RltPID_new", "");
			string imgFolder = string.Empty;
			int errorFlag = 0;
			string errorMsg = "";
			// An add gets no slot change lists and returns the new pid by ref. An update also gets
			// the added slots, deletions, moves and original SKU ids. Both return imgFolder,
			// errorFlag and errorMsg.
			if (isAdd)
			{
				PdtDB.AddPdt(model, url, urlS2, urlS3, urlS4, urlS5,
                    urlS6, prices, stocks, codes, props, propsDesc, propsName, newFittingPIDs,
                    deletedFittingPIDs, newRelatePIDs, deletedRelatePIDs,
                    ref imgFolder, ref errorFlag, ref errorMsg, ref this.pid);
			}
			else
			{
				PdtDB.UpdatePdt(this.pid, model, url, urlS2, urlS3, urlS4, urlS5,
                    urlS6, addPos, delPic, updatePic, updatePos, orginalSkuID,
                    prices, stocks, codes, props, propsDesc, propsName, newFittingPIDs, deletedFittingPIDs,
                    newRelatePIDs, deletedRelatePIDs,
                    ref imgFolder, ref errorFlag, ref errorMsg);
			}
			// On a non-zero errorFlag the message is shown and the response ends before any file
			// is written.
			if (errorFlag != 0)
			{
				base.Response.Write(Utils.ShowMsg(errorMsg));
				base.Response.End();
			}
			// imgFolder is the sub-folder that the add/update call hands back. Picture names are
			// appended straight onto the mapped path, so that folder path has to end with a
			// separator.
			imgFolder = "../Upload/ProductImg/" + imgFolder;
			string path = base.Server.MapPath(imgFolder);
			// Creates the picture folder on the first save that needs it.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			// Runs only when at least one gif or jpg upload was accepted.
			if (!url.Equals(""))
			{
				string[] names = url.Split(new char[] { '|' });
				string[] slots = addPos.Split(new char[] { '|' });
				// addPos maps each saved name back to its upload slot: names[k] is written from
				// files[slot-1]. Both lists were built in the same order.
				for (int k = 0; k < slots.Length; k++)
				{
					// Slot numbers are 1-based, so 1 is subtracted to get the file index.
					int index = int.Parse(slots[k]) - 1;
					HttpPostedFile file = files[index];
					// Uses the same size and extension test as the naming loop, so each names[k]
					// gets exactly one saved file, stored under its s1 name.
					if (files[index].ContentLength > 0)
					{
						string extension = System.IO.Path.GetExtension(file.FileName).ToLower();
						if ((extension == ".gif") || ((extension == ".jpg") || (extension == ".jpeg")))
						{
							file.SaveAs(path + names[k]);
						}
					}
				}
				// Receives the folder and all six name lists, entry k of each list belonging to
				// the same upload.
				Thumbnail.BathSaveThumbnailImage(path, url, urlS2, urlS3, urlS4, urlS5, urlS6);
				// When enabled in config, each saved s1 image is overwritten in place with the
				// watermark, using the configured position and transparency and a fixed width
				// value of 100.
				if (this.config.PicWatermark)
				{
					string fileName = HttpContext.Current.Server.MapPath("/Upload/waterImage_b.gif");
					string position = this.config.PicWatermarkPosition.ToString();
					int bgTransparentWidth = 100;
					float transparent = this.config.PicWatermarkTransparent;
					for (int m = 0; m < slots.Length; m++)
					{
						Thumbnail.AddPicWatermark(path + names[m], path + names[m], fileName, position, bgTransparentWidth, transparent);
					}
				}
			}
		}
	}
}
