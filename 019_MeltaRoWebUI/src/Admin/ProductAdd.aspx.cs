/*
 * Serves an admin form that creates a product, or edits one when the query string carries
 * ProductID. Page_Load runs on every request, including postbacks. It loads the system config and,
 * when editing, loads the product into the shared `product` field, which the binding helpers and
 * btnSave_Click later read. On the first request it fills the inputs, the category list box, the
 * custom-field rows and the already related products. Saving validates the inputs, stores uploaded
 * big, thumbnail and related images under ../Upload, and packs custom fields, categories and
 * related IDs into delimited strings for ProductDB. It then clears cache entries. Helpers detect
 * image types, draw thumbnails and watermarks, and delete single related images.
 */
using System;
using System.Data;
using System.Configuration; 
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls; 
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using Microsoft.VisualBasic;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Code-behind page; whether it adds or edits is decided again on each request by the presence
	/// of ProductID in the query string.
	/// </summary>
	public class ProductAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPicWidth;
		protected System.Web.UI.WebControls.Button btnSave;
		/// <summary>
		/// Thumbnail upload; on save it is stored with the suffix "_s".
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile File1;
		/// <summary>
		/// Big image upload; on save it is stored with the suffix "_b", and a thumbnail can be
		/// generated from it.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputFile File2;
		/// <summary>
		/// When unchecked, the product's minimum stock is stored as -1, which Page_Load reads back
		/// as "no alert".
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxNeedAlert;
		protected System.Web.UI.WebControls.TextBox txtMininum;
		protected System.Web.UI.WebControls.TextBox txtStorage;
		protected System.Web.UI.WebControls.TextBox txtProductNo;
		protected System.Web.UI.WebControls.TextBox txtShortDesc;
		protected System.Web.UI.WebControls.TextBox txtUnit;
		protected System.Web.UI.WebControls.TextBox txtBrand;
		protected System.Web.UI.WebControls.TextBox txtWeight;
		protected System.Web.UI.WebControls.TextBox txtMarketPrice;
		protected System.Web.UI.WebControls.TextBox txtMemberPrice;
		protected System.Web.UI.WebControls.TextBox txtScore;
		protected System.Web.UI.WebControls.CheckBox cbxForSale;
		protected System.Web.UI.WebControls.CheckBox cbxCommend;
		protected System.Web.UI.WebControls.CheckBox cbxSpecialOffer;
		protected System.Web.UI.WebControls.CheckBox cbxHot;
		/// <summary>
		/// On load this is checked when product.IsVirtual is false.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxIsCard;
		protected System.Web.UI.WebControls.CheckBox cbxCanReview;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.CheckBox cbxDiscount;
		/// <summary>
		/// When checked, the thumbnail is drawn from the big image at the width in txtPicWidth
		/// instead of using File1.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox cbxFromBigPic;
		protected FreeTextBoxControls.FreeTextBox ftbContent;
		/// <summary>
		/// Item values are CategoryID strings; the selected items decide which custom fields
		/// dlProductFields shows and which categories are saved.
		/// </summary>
		protected System.Web.UI.WebControls.ListBox lbxCategories;
		protected System.Web.UI.WebControls.Repeater rptCustomField;
		protected System.Web.UI.WebControls.TextBox Textbox6;
		protected System.Web.UI.WebControls.Label lblCustomField;
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.TextBox txtAboutKey;
		protected System.Web.UI.WebControls.Button btnAbout;
		/// <summary>
		/// Search results from btnAbout_Click; checked rows (chkItem) become related products on
		/// save.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgProductList;
		/// <summary>
		/// Already related products of the edited product; every row starts checked, and only rows
		/// still checked are kept on save.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgAbout;
		/// <summary>
		/// One item per custom field; DataKeys are parsed as field IDs, and each item holds
		/// ddlFieldValues and txtFieldValue.
		/// </summary>
		protected System.Web.UI.WebControls.DataList dlProductFields;
		/// <summary>
		/// DataKeys hold the related image file names that dgRelatedImgs_DeleteCommand deletes from
		/// disk.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgRelatedImgs;

		/// <summary>
		/// Filled from the database in Page_Load only when ProductID is given; otherwise it stays a
		/// new, empty ProductDetails.
		/// </summary>
		private ProductDetails product =new ProductDetails();
		/// <summary>
		/// Replaced with the stored system config on every request.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
             
			// 在此处放置用户代码以初始化页面
            ConfigDB sysCfg=new ConfigDB();
            // Reloaded on postbacks too, so `config` is never left in its default state when event
            // handlers run.
            config=sysCfg.GetSystemConfig();
			
			// Points the editor's image gallery at the upload folder under the VirtualDir app
			// setting.
			ftbContent.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+"upload/uploadfiles";
			// Default attachment link passes "0" as the product id, which a new product uses
			// before it has one.
			lblCustomField.Text="<a href='#' onclick='ManageCustomFields(\"0\");'>附件管理</a>";	
			
			if(Request.QueryString["ProductID"]!=null)
			{  
				// The raw ProductID text from the query string is placed inside the onclick script
				// call.
				lblCustomField.Text="<a href='#' onclick='ManageCustomFields(\""+Request.QueryString["ProductID"]+"\");'>附件管理</a>";	
				ProductDB product_db =new ProductDB();
				// Runs on postbacks too, so btnSave_Click sees the stored image names and related
				// images; a non-numeric ProductID makes int.Parse throw here.
				product=product_db.GetProductDetails(int.Parse(Request.QueryString["ProductID"].Trim()));
			}

            //选择某一分类，从中查找字段
            if (Request.QueryString["product_category_id"] != null && !IsPostBack)
            {
                // Binds the fields of the single category named in the query string, on the first
                // request only.
                BindFieldValues(int.Parse(Request.QueryString["product_category_id"]));
            }

			// Form values are filled only on the first request; on postbacks the posted input
			// values are kept.
			if(!IsPostBack)
			{  
				if(Request.QueryString["ProductID"]!=null)
				{   
					lblTitleInfo.Text="商品修改";
					txtName.Text=product.Name;
					txtProductNo.Text=product.ProductNo;
					txtBrand.Text=product.Brand;
					txtShortDesc.Text=product.ShortDesc;
					txtUnit.Text=product.Unit;
					txtWeight.Text=product.Weight.ToString();
					txtMarketPrice.Text=product.MarketPrice.ToString();
					txtMemberPrice.Text=product.MemberPrice.ToString();
					txtScore.Text=product.Score.ToString();
                    // MiniNum -1 stands for "no stock alert"; any other value, including 0, checks
                    // the box.
                    cbxNeedAlert.Checked = product.MiniNum == -1 ? false : true;
					txtStorage.Text=product.Storage.ToString();
                    // The -1 marker is shown as "0" so the text box still holds an integer that
                    // save validation accepts.
                    txtMininum.Text = product.MiniNum == -1 ? "0" : product.MiniNum.ToString();
					// The box is set from the inverse of IsVirtual.
					cbxIsCard.Checked= !product.IsVirtual; 
					cbxForSale.Checked = product.IsForSale;
					cbxCommend.Checked = product.IsCommend;
					cbxSpecialOffer.Checked = product.IsSpecialOffer;
					cbxHot.Checked = product.IsHot;
					cbxCanReview.Checked=product.CanReview;
				    ftbContent.Text = product.Description;
                    cbxDiscount.Checked = product.IsDiscount;
                    // RelatedImgs is a comma-separated list of file names under
                    // ../Upload/relatedImgs.
                    BindRelatedImgs(product.RelatedImgs);
                     
					
					//绑定关联商品
					ProductDB product_db=new ProductDB();
					// Any failure while loading or checking related products is swallowed, leaving
					// dgAbout as the markup built it.
					try
					{dgAbout.DataSource =product_db.GetRelatedProducts(product.RelatedProductIDs);
						dgAbout.DataBind();
					    
						//选中需选中的商品
						for( int k=0; k<dgAbout.Items.Count; k++)
						{
							// Pre-checks every related row; btnSave_Click keeps only rows still
							// checked, so unchecking one removes the relation.
							CheckBox cbx =(CheckBox)dgAbout.Items[k].FindControl("chkItem1");
							cbx.Checked=true;
						} 
					}
					catch
					{}

				}
				else
				{
					//清除临时表中自定义的附属信息
					ProductDB product_db=new ProductDB();
					// The temporary custom-field rows are keyed by the shopping cart id, so a
					// fresh add starts without leftovers.
					ShoppingCartDB cart_db =new ShoppingCartDB();
					product_db.ClearTempCustomField(cart_db.GetShoppingCartId());

				}
				
					// Must run before BindFieldValues, which reads the selected items of
					// lbxCategories that this call sets in edit mode.
					BindParentCategory(); 
					BindFieldValues();
					// Wires client-side handlers that react to the thumbnail and stock-alert check
					// boxes.
					cbxFromBigPic.Attributes.Add("onClick","SetThumbnail()");
                    cbxNeedAlert.Attributes.Add("onClick", "CheckAlert()");
			}
		}

        /// <summary>
        /// 根据类别绑定商品的自定义字段
        /// </summary>
        private void BindFieldValues()
        {
            // Builds one row per distinct custom field across all selected categories, binds them
            // to dlProductFields, and then fills each row's value list.
            CategoryDB category_db = new CategoryDB();
            DataTable DTFields = new DataTable();
            ProductFieldDB pfield_db = new ProductFieldDB();
            // dlProductFields takes its rows and field IDs from these three columns.
            DTFields.Columns.Add(new DataColumn("FieldID", typeof(int)));
            DTFields.Columns.Add(new DataColumn("FieldName", typeof(string)));
            DTFields.Columns.Add(new DataColumn("FieldValues", typeof(string)));

            foreach (ListItem li in lbxCategories.Items)
            {
                if (li.Selected)
                {
                    try
                    {
                        // CustomField is a '|' separated list of field IDs; "3|7" yields "3" and
                        // "7". An entry that isn't an integer throws and ends that category
                        // through the catch, keeping rows already added.
                        string[] realFieldIDs = category_db.GetCategoryDetails(int.Parse(li.Value)).CustomField.Split('|');
                        foreach (string f in realFieldIDs)
                        {
                            bool isExist = false;
                            // Removes duplicates by string comparison; categories with "3|7" and
                            // "7|9" give rows 3, 7 and 9.
                            foreach (DataRow row in DTFields.Rows)
                            {
                                if (row["FieldID"].ToString() == f)
                                {
                                    isExist = true;
                                }
                            }
                            // Ids that no longer match a stored field are skipped.
                            if (!isExist && pfield_db.IsProductFieldExist(int.Parse(f)))
                            {
                                ProductFieldDetails fieldDet = pfield_db.GetProductFieldDetails(int.Parse(f));
                                DataRow newrow = DTFields.NewRow();
                                newrow[0] = fieldDet.ProductFieldID;
                                newrow[1] = fieldDet.FieldName;
                                newrow[2] = fieldDet.FieldValues;
                                DTFields.Rows.Add(newrow);
                            }
                        }
                    }
                    catch
                    { }
                }
            }

            dlProductFields.DataSource = DTFields.DefaultView;
            dlProductFields.DataBind();

            //处理已选择列别的商品
            for (int i = 0; i < dlProductFields.Items.Count; i++)
            {
                int fieldID = int.Parse(dlProductFields.DataKeys[i].ToString());
                DropDownList ddlValue = (DropDownList)dlProductFields.Items[i].FindControl("ddlFieldValues");
                // The client script gets the item index, so it can find the matching text box of
                // that row.
                ddlValue.Attributes.Add("onchange", "SelectFieldValue(" + i.ToString() + ")");
                TextBox txtValue = (TextBox)dlProductFields.Items[i].FindControl("txtFieldValue");
                string fieldValue = "";
                // Only in edit mode is the stored value written into the text box; otherwise any
                // typed value is dropped when the list is rebuilt.
                if (Request.QueryString["ProductID"]!=null)
                {
                    fieldValue = GetFieldValue(product.CustomFieldValues, fieldID);
                    txtValue.Text = fieldValue;
                }

                // The "0" option means "use the text box value"; btnSave_Click checks for this
                // value.
                ListItem li0 = new ListItem("使用其它值==>", "0");
                ddlValue.Items.Add(li0);
                // The options come from a comma-separated list. The stored value selects the
                // option that equals it exactly; if none matches, the "0" option stays first and
                // the text box shows the value.
                string[] arr_values = pfield_db.GetProductFieldValues(fieldID).Split(',');
                foreach (string arr in arr_values)
                {
                    ListItem li = new ListItem(arr);
                    ddlValue.Items.Add(li);
                    if (fieldValue == arr)
                    {
                        li.Selected = true;
                    }
                }
            } 
                        
        }

        //取得对应ID的值
        private string GetFieldValue(DataTable dtFieldValues,int fieldID)
        {
            // Scans the table for a FieldID equal to fieldID and returns that row's FieldValue
            // text; a missing match, a null table or a missing column all yield "".
            string ret;
            try
            {
                foreach (DataRow row in dtFieldValues.Rows)
                {
                    if (row["FieldID"].ToString() == fieldID.ToString())
                    {
                        ret = row["FieldValue"].ToString();
                        return ret;
                    }
                }
                ret = "";
            }
            catch
            {ret="";}
            
            return ret;
        }

        /// <summary>
		/// 绑定商品可属于的类别
		/// </summary>
		private void BindParentCategory()
		{
            // Clears and rebuilds the list so repeated calls don't duplicate items.
            lbxCategories.Items.Clear();
			CategoryDB category_db=new CategoryDB();
			// Each row is expected to carry Depth, Name and CategoryID, read below.
			DataTable categories= category_db.GetSortCategories(true,false,false,false);
			
			for(int i=0;i<categories.Rows.Count;i++)
			{  string spacestr="";
				// Indents by one full-width space per depth level; Depth 2 gives two spaces before
				// "├".
				for(int k=0;k<(int)categories.Rows[i]["Depth"];k++)
				{
					spacestr+="　";
				}
                ListItem li = new ListItem(spacestr + "├" + categories.Rows[i]["Name"].ToString(), categories.Rows[i]["CategoryID"].ToString());
                lbxCategories.Items.Add(li);

                //选中产品所属类别
                if (Request.QueryString["ProductID"] != null)
                {
                    // In edit mode each category costs one membership query to decide whether it
                    // starts selected.
                    CatProductDB catProduct_db = new CatProductDB();
                    if (catProduct_db.IsCatProductExist(int.Parse(categories.Rows[i]["CategoryID"].ToString()), product.ProductID))
                    {
                        li.Selected = true;
                    }
                }

			}
			
			// Drops the table rows once they have been copied into list items.
			categories.Clear();
		}

      

		/// <summary>
		/// 绑定相关图片
		/// </summary>
		/// <param name="relatedImgs">相关图片列表</param>
		public void BindRelatedImgs(string relatedImgs )
		{
			// A null relatedImgs throws on Split and is swallowed, leaving the grid unchanged.
			try
			{
				string[] arrImgs;
				// Entries are trimmed, and blank ones are skipped; "a.jpg, ,b.jpg" gives rows
				// a.jpg and b.jpg.
				arrImgs=relatedImgs.Split(',');
				//创建一个新表
				DataTable dt;
				dt=new DataTable();
				dt.Columns.Add(new DataColumn("img",typeof(string)));

				for(int i=0;i<arrImgs.Length;i++)
				{
					if(arrImgs[i].Trim()!="")
					{
						DataRow dr=dt.NewRow();
						dr[0]=arrImgs[i].Trim();
						dt.Rows.Add(dr);
					}
				}

                // Split always returns at least one element, so the grid is always rebound here;
                // an empty list binds an empty table and clears old rows.
                if (arrImgs.Length > 0)
				{
					dgRelatedImgs.DataSource =dt;
					dgRelatedImgs.DataBind();
				}
				
			}
			catch
			{}
		}

        /// <summary>
        /// Single-category form of BindFieldValues, used with product_category_id; a missing
        /// category or bad id ends the loop through the catch and binds whatever rows were built.
        /// </summary>
        private void BindFieldValues(int categoryID)
        {
            CategoryDB category_db = new CategoryDB();
            ProductFieldDB pfield_db = new ProductFieldDB();
            DataTable DTFields = new DataTable();
            DTFields.Columns.Add(new DataColumn("FieldID", typeof(int)));
            DTFields.Columns.Add(new DataColumn("FieldName", typeof(string)));
            DTFields.Columns.Add(new DataColumn("FieldValues", typeof(string)));

            try
            {
                // Same '|' separated field-ID format as in BindFieldValues().
                string[] realFieldIDs = category_db.GetCategoryDetails(categoryID).CustomField.Split('|');
                foreach (string f in realFieldIDs)
                {
                    bool isExist = false;
                    foreach (DataRow row in DTFields.Rows)
                    {
                        if (row["FieldID"].ToString() == f)
                        {
                            isExist = true;
                        }
                    }
                    if (!isExist && pfield_db.IsProductFieldExist(int.Parse(f)))
                    {
                        ProductFieldDetails fieldDet = pfield_db.GetProductFieldDetails(int.Parse(f));
                        DataRow newrow = DTFields.NewRow();
                        newrow[0] = fieldDet.ProductFieldID;
                        newrow[1] = fieldDet.FieldName;
                        newrow[2] = fieldDet.FieldValues;
                        DTFields.Rows.Add(newrow);
                    }
                }
            }
            catch
            { }

            dlProductFields.DataSource = DTFields.DefaultView;
            dlProductFields.DataBind();

            //处理已选择列别的商品
            for (int i = 0; i < dlProductFields.Items.Count; i++)
            {
                int fieldID = int.Parse(dlProductFields.DataKeys[i].ToString());
                DropDownList ddlValue = (DropDownList)dlProductFields.Items[i].FindControl("ddlFieldValues");
                // Same per-row setup as BindFieldValues(): the index goes to the client script,
                // and "0" marks the text-box value.
                ddlValue.Attributes.Add("onchange","SelectFieldValue(" + i.ToString()+")");
                TextBox txtValue = (TextBox)dlProductFields.Items[i].FindControl("txtFieldValue");
                string fieldValue = ""; 
                if (Request.QueryString["ProductID"]!=null)
                {
                    fieldValue = GetFieldValue(product.CustomFieldValues, fieldID);
                    txtValue.Text = fieldValue;
                }

                ListItem li0 = new ListItem("使用其它值==>", "0");
                ddlValue.Items.Add(li0);
                string[] arr_values = pfield_db.GetProductFieldValues(fieldID).Split(',');
                foreach (string arr in arr_values)
                {
                    ListItem li = new ListItem(arr);
                    ddlValue.Items.Add(li);
                    if (fieldValue == arr)
                    {
                        li.Selected = true;
                    }
                }
            } 

        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Handlers are attached by InitializeComponent before base.OnInit, so Page_Load is
			// wired before the Load event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{   
            this.lbxCategories.SelectedIndexChanged += new System.EventHandler(this.lbxCategories_SelectedIndexChanged);
            this.dgRelatedImgs.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgRelatedImgs_DeleteCommand);
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// 添加或修改商品信息
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{   
             

			// Required fields are checked in order; the first empty one writes a message and
			// returns before any file or database change.
			if(txtName.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("商品名称必须填写"));
				return;
			}

			if(txtUnit.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("商品单位必须填写"));
				return;
			}

			if(txtMarketPrice.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("市场价格必须填写"));
				return;
			}

			if(txtMemberPrice.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("会员价格必须填写"));
				return;
			}
			try
			{   
				// Parsed only to validate; the values are parsed again with Decimal.Parse when
				// saving.
				float.Parse(txtMarketPrice.Text.Trim());
				float.Parse(txtMemberPrice.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("价格填写不正确"));
				return;
			}

			try
			{
				// Weight, score, stock and alert quantity must each parse as int, or a specific
				// message is shown.
				int.Parse(txtWeight.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("单位重量必须是整数"));
				return;
			}
            
			try
			{ 
				int.Parse(txtScore.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("积分填写不正确"));
				return;
			}

			try
			{ 
				int.Parse(txtStorage.Text.Trim());
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("库存数量填写不正确"));
				return;
			}
			
			 try
			 { 
				 // Validated even when cbxNeedAlert is unchecked, so the field must hold an
				 // integer either way; Page_Load supplies "0" for -1.
				 int.Parse(txtMininum.Text.Trim());
			 }
			 catch
			 {
				 Response.Write(WebUtils.ShowMsg("库存警告数量填写不正确"));
				 return;
			 }

            //生成 字段ID与值 的字符串
            string customFieldValues = "";
            // Builds "|id|value" pairs from the field rows; fields 3="Red" and 7="a|b" give
            // "|3|Red|7|a.b".
            for (int i = 0; i < dlProductFields.Items.Count; i++)
            {
                int fieldID = int.Parse(dlProductFields.DataKeys[i].ToString());
                DropDownList ddlValue = (DropDownList)dlProductFields.Items[i].FindControl("ddlFieldValues");
                TextBox txtValue = (TextBox)dlProductFields.Items[i].FindControl("txtFieldValue");
                // The "0" option selects the free text; any other option's own value is used.
                string value = ddlValue.SelectedValue=="0"?txtValue.Text:ddlValue.SelectedValue;
                // A '|' inside a value is replaced with '.' so it can't be mistaken for a
                // delimiter.
                customFieldValues += "|" + fieldID.ToString() + "|" + value.Replace("|",".");
            }
            //生成所属类别的字符串
            string catergories = "";
            bool selected = false;
            foreach (ListItem li in lbxCategories.Items)
            {
                if (li.Selected)
                {
                    // Collects the selected CategoryIDs with a trailing comma, for example "2,5,".
                    catergories = catergories + li.Value + ",";
                    selected = true;
                }
            }

            // At least one category is required, which also keeps the string non-empty for the
            // Remove below.
            if (!selected)
            {
                Response.Write(WebUtils.ShowMsg("请至少选择一个分类"));
                return;
            }

            // Drops the trailing comma, so "2,5," becomes "2,5".
            catergories = catergories.Remove(catergories.Length-1,1) ;

			// The width is checked only when generating from the big image. The pattern accepts
			// digits that start with 1-9, such as "220", and rejects "0" and "020".
			if(cbxFromBigPic.Checked==true&&!SimplexRegex.IsMatch(txtPicWidth.Text.Trim(),"^[1-9]*[1-9][0-9]*$"))
			{
				Response.Write(WebUtils.ShowMsg("缩略图宽度不正确"));
				return;
			}

            
            // File1 is the thumbnail and File2 the big image; the file names below use "_s" and
            // "_b" to match.
            HttpPostedFile MyFile1 = File1.PostedFile;
			HttpPostedFile MyFile2 = File2.PostedFile;
            
			//上传图片
			string filename="product_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");

			//检查上传的图片格式
			string ext2="";
			// An empty extension means no upload; null from GetImageExtension means the file
			// didn't decode as an image.
			string ext1="";
			// Both images are checked before any file is written, so a bad second file can't leave
			// the first one saved.
			if(MyFile2.ContentLength>0 )
			{
				ext2=GetImageExtension(MyFile2);
				if(ext2==null)
				{
					Response.Write(WebUtils.ShowMsg("图片格式不正确"));
					return;
				}
			}
			if(MyFile1.ContentLength>0 )
			{
				ext1=GetImageExtension(MyFile1);
				if(ext1==null)
				{
					Response.Write(WebUtils.ShowMsg("图片格式不正确"));
					return;
				}
			}
			// Starts at 2, treating the first two posted files as File1 and File2; every later
			// input is a related image.
			for(int i=2;i<Request.Files.Count;i++)
			{
				if(Request.Files[i].ContentLength>0 && GetImageExtension(Request.Files[i])==null)
				{
					Response.Write(WebUtils.ShowMsg("图片格式不正确"));
					return;
				}
			}

			// "nopic.gif" is the placeholder name, which the edit branch never deletes.
			string file2="nopic.gif";					//大图文件
			string file1="nopic.gif";					//缩略图文件

			// In add mode a thumbnail upload is saved only when a big image is also uploaded;
			// otherwise both names stay "nopic.gif".
			if(Request.QueryString["ProductID"]==null)	//添加
			{   
			 
				if(MyFile2.ContentLength>0 )
				{ 
					//上传新的图片覆盖
					file2=filename + "_b" + ext2;
					// Saved as "product_<timestamp>_b<ext>" in ../Upload.
					File2.PostedFile.SaveAs(Server.MapPath("../Upload/")+file2);
					if(cbxFromBigPic.Checked==true) //从大图生成
					{
						int width= int.Parse(txtPicWidth.Text.Trim());
						file1=filename + "_s" + ext2;
						// The generated thumbnail reuses the big image's extension, but
						// GetThumbnailImage always writes JPEG data.
						GetThumbnailImage(width,Server.MapPath("../Upload/")+file2,Server.MapPath("../Upload/")+file1);
					}
					else
					{  
						if(MyFile1.ContentLength>0 )
						{
							file1=filename + "_s" + ext1;
							File1.PostedFile.SaveAs(Server.MapPath("../Upload/")+file1);
						}
					}


				}

			}
			else  //编辑商品
			{    
				// In edit mode a new big image replaces the stored one; the old file is deleted
				// unless it is the placeholder.
				if(MyFile2.ContentLength>0 )
				{   
					if(product.ProductImg!="nopic.gif") //删除原来的图片
					{
						// This delete is outside a try, so a failure here stops the save with an
						// exception.
						System.IO.File.Delete(Server.MapPath("../Upload/"+product.ProductImg));
					}
					
					//上传新的图片覆盖

					file2=filename + "_b" + ext2;
					File2.PostedFile.SaveAs(Server.MapPath("../Upload/")+file2);
					if(cbxFromBigPic.Checked==true) //从大图生成
					{
						if(product.ThumbnailImg!="nopic.gif")
						{
							// Thumbnail delete failures are ignored, so a missing old file doesn't
							// stop the save.
							try{System.IO.File.Delete(Server.MapPath("../Upload/"+product.ThumbnailImg));}catch{}
						}       

						int width= int.Parse(txtPicWidth.Text.Trim());
						file1=filename + "_s" + ext2;
						GetThumbnailImage(width,Server.MapPath("../Upload/")+file2,Server.MapPath("../Upload/")+file1);
					}
					else
					{
                       if(MyFile1.ContentLength>0 )
					 {
						 if(product.ThumbnailImg!="nopic.gif")
						 {
							 try{System.IO.File.Delete(Server.MapPath("../Upload/"+product.ThumbnailImg));}catch{}
						 }

						 file1=filename + "_s" + ext1;
						 File1.PostedFile.SaveAs(Server.MapPath("../Upload/")+file1);

					 }
					else
					{
						// With a new big image but no thumbnail source, the stored thumbnail is
						// kept.
						file1 =product.ThumbnailImg;
					}

					}

				}
				else
				{
					 // Without a new big image, the thumbnail can still be replaced on its own,
					 // and the big image name is kept.
					 if(MyFile1.ContentLength>0 )
					 {
						 if(product.ThumbnailImg!="nopic.gif")
						 {
							 try{System.IO.File.Delete(Server.MapPath("../Upload/"+product.ThumbnailImg));}catch{}
						 }

					 file1=filename + "_s" + ext1;
					 File1.PostedFile.SaveAs(Server.MapPath("../Upload/")+file1);

					 }
					else
					{
						file1=product.ThumbnailImg;
					}
					file2=product.ProductImg;
				}
			}

			ConfigDB config_db=new ConfigDB();
			ProductDB product_db=new ProductDB();

			//读取关联商品
			string relatedIDs="";
			// Related IDs come from the checked search results and the still-checked existing
			// relations, each followed by a comma.
			for(int i=0;i<dgProductList.Items.Count;i++)
			{   
				CheckBox cbx =(CheckBox)dgProductList.Items[i].FindControl("chkItem");
				if( cbx.Checked==true)
				{   
					relatedIDs=relatedIDs + dgProductList.DataKeys[i].ToString()+",";
				}
			}
			for(int i=0;i<dgAbout.Items.Count;i++)
			{   
				CheckBox cbx =(CheckBox)dgAbout.Items[i].FindControl("chkItem1");
				if( cbx.Checked==true)
				{   
					relatedIDs=relatedIDs + dgAbout.DataKeys[i].ToString()+",";
				}
			}

		 
			//===============上传关联图片开始============

				
				if(relatedIDs!="" && relatedIDs.Remove(0,relatedIDs.Length-1)==",")
				 {
					relatedIDs= relatedIDs.Remove(relatedIDs.Length-1,1);
				 }
			

				string relatedImgs="";
				// Reads the same file collection as Request.Files above, skipping indexes 0 and 1
				// again.
				HttpFileCollection hfc=HttpContext.Current.Request.Files; 
				for(int i=2;i<hfc.Count;i++)
				{
					HttpPostedFile hpf=hfc[i];
					if(hfc[i].ContentLength>0)
					{
						// Names are "relatedImgs_<timestamp>_<n><ext>" with n = i-1, so the first
						// related input (i=2) gets "_1"; the extension is non-null because the
						// check at the top already passed.
						string filename2="relatedImgs_"+DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss")+"_"+ (i-1).ToString()+GetImageExtension(hpf);
						relatedImgs+=filename2+",";
						hpf.SaveAs(Server.MapPath("../Upload/relatedImgs/")+filename2);
					}
				}
				// Drops the trailing comma from the list of saved names.
				if(relatedImgs.Length>0)
				{
					relatedImgs=relatedImgs.Remove(relatedImgs.Length-1,1);
				}
 
			//=============上传关联图片结束==============
			
			if(Request.QueryString["ProductID"]==null) //添加
			{
                // In add mode an unlicensed install may hold at most lic.ProductNum products;
                // reaching it writes a message and stops before AddProduct.
                LicxDetails lic = config_db.ValidateLicense(Request.Url.ToString());
                if (!lic.Licensed)
                {
                    int productNum = product_db.GetProductNum();
                    if (productNum >= lic.ProductNum)
                    {
                        Response.Write(WebUtils.ShowMsg("您使用的是免费版本，最多只能添加" + lic.ProductNum.ToString() + "个产品！如需添加更多的产品,请与我们联系！"));
                        return;
                    }
                }
                // The alert quantity is passed only when cbxNeedAlert is checked; otherwise -1 is
                // stored, matching the check in Page_Load.
                int productID = product_db.AddProduct(txtName.Text.Trim(),catergories, txtProductNo.Text.Trim(),
					txtBrand.Text.Trim(),customFieldValues,txtShortDesc.Text.Trim(),
					txtUnit.Text.Trim(), int.Parse(txtWeight.Text.Trim()),
					Decimal.Parse(txtMarketPrice.Text.Trim()), Decimal.Parse(txtMemberPrice.Text.Trim()),
					int.Parse(txtScore.Text.Trim()),file1,file2,ftbContent.Text.Trim(),
					int.Parse(txtStorage.Text.Trim()),cbxNeedAlert.Checked?int.Parse(txtMininum.Text.Trim()):-1, 
					cbxForSale.Checked,cbxCommend.Checked,cbxHot.Checked,cbxSpecialOffer.Checked,
					DateTime.Now,1,cbxIsCard.Checked,cbxCanReview.Checked, cbxDiscount.Checked, relatedIDs,relatedImgs);

                // Called with the id returned by AddProduct, so it must follow the insert.
                product_db.AddProductFields(productID);
                Response.Write("<div align=center>成功添加商品</div>");
			}
			else //修改产品
			{

                // New related images are appended to the stored list. "a.jpg" plus "b.jpg" gives
                // "a.jpg,b.jpg", and with no new uploads it gives "a.jpg,". The blank entry is
                // skipped by BindRelatedImgs and the delete handler.
                string mergerRelatedImgs=relatedImgs;
                if(product.RelatedImgs.Length>0)
                {
                    mergerRelatedImgs=product.RelatedImgs+","+relatedImgs;
                }

				product_db.UpdateProduct(int.Parse(Request.QueryString["ProductID"].Trim()),catergories,
					txtName.Text.Trim(),txtProductNo.Text.Trim(),
					txtBrand.Text.Trim(),customFieldValues,txtShortDesc.Text.Trim(),
					txtUnit.Text.Trim(), int.Parse(txtWeight.Text.Trim()),
					Decimal.Parse(txtMarketPrice.Text.Trim()), Decimal.Parse(txtMemberPrice.Text.Trim()),
					int.Parse(txtScore.Text.Trim()),file1,file2,ftbContent.Text.Trim(),
					int.Parse(txtStorage.Text.Trim()),cbxNeedAlert.Checked?int.Parse(txtMininum.Text.Trim()):-1, 
					cbxForSale.Checked,cbxCommend.Checked,cbxHot.Checked,cbxSpecialOffer.Checked,
					DateTime.Now,1,cbxIsCard.Checked,cbxCanReview.Checked,cbxDiscount.Checked, relatedIDs,mergerRelatedImgs);
				 Response.Write("<div align=center><font color=red>成功修改商品</font></div>");
                 // Rebinds so the grid shows the merged list right after saving.
                 BindRelatedImgs(mergerRelatedImgs);
			}


            // Runs after either branch succeeds; the early returns above skip it.
            RemoveAllCaches();

        }

     
        /// <summary>
        /// Removes every cache entry whose key passes IncludeInList; a failure on one key is
        /// swallowed and the loop goes on.
        /// </summary>
        private void RemoveAllCaches()
        {
            System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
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
        }
        private bool IncludeInList(string text)
        {
            // Compares only the first 7 (or 6) characters, ignoring case; keys starting with these
            // prefixes are kept, for example "system.x" is kept and "products" is removed.
            if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
                return false;
            if (String.Compare(text, 0, "System", 0, 6, true) == 0)
                return false;
            return true;
        }


        //图片加入水印
        private void AddWaterMark(string originalFilename, string watermarkPic, string newfilename, string position)
        {
            // GDI+ keeps originalFilename open while `image` lives, so newfilename must be a
            // different path; otherwise Save throws and the catch hides it.
            try{ //有可能，图片文件打不开

            System.Drawing.Image image = System.Drawing.Image.FromFile(originalFilename);
            System.Drawing.Image waterImg = System.Drawing.Image.FromFile(watermarkPic);
            
            //如果水印图片大于原图片则返回
            if (waterImg.Width > image.Width | waterImg.Height > image.Height)
            {
                Response.Write("<script language=javascript>alert('水印图片宽度或高度大于产品图片！');</script>");
                image.Dispose();
                waterImg.Dispose();
                
                return;
            }

            int xpos;
            int ypos;

            // The largest offsets that keep the watermark inside; an 800x600 image with a 200x100
            // mark gives 600 and 500.
            int maxWidth = image.Width - waterImg.Width;
            int maxHeight = image.Height - waterImg.Height;

            // LT, LB, RT and RB are the corners and CT the center; with the numbers above, CT
            // gives (300, 250), and any other code falls back to bottom-right.
            switch (position)
            {
                case "LT":
                    xpos=0;
                    ypos=0;
                    break;
                case "LB":
                    xpos=0;
                    ypos=maxHeight;
                    break;
                case "RT":
                    xpos=maxWidth;
                    ypos=0;
                    break;
                case "RB":
                    xpos=maxWidth;
                    ypos=maxHeight;
                    break;
                case "CT":
                    xpos=maxWidth/2;
                    ypos=maxHeight/2;
                    break;
                default:
                    xpos=maxWidth;
                    ypos=maxHeight;
                    break;
            

            }


            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(image); 
            graph.InterpolationMode=System.Drawing.Drawing2D.InterpolationMode.High;
            graph.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            //把水印图片画到Graphic图像上;
               graph.DrawImage(waterImg,new System.Drawing.Rectangle(xpos, ypos, waterImg.Width, waterImg.Height),new System.Drawing.Rectangle(0,0,waterImg.Width,waterImg.Height),GraphicsUnit.Pixel);
               // Graphics.Save stores drawing state only; the file is written by image.Save below,
               // always as JPEG.
               graph.Save(); 
                           //将图片保存为指定文件;
               image.Save(newfilename, ImageFormat.Jpeg);    
                //释放资源;
                image.Dispose();
                waterImg.Dispose();
                graph.Dispose();
            }
            catch
            {}
        }



		/// <summary>
		/// 按宽度取指定宽度的图片
		/// </summary>
		/// <param name="width">缩略图宽度</param>
		/// <param name="originalFilename">原始文件</param>
		/// <param name="strGoodFile">缩略图文件</param>
		private void GetThumbnailImage(int width,string originalFilename,string  strGoodFile)
		{

			// The source file stays locked until image.Dispose at the end, so strGoodFile must be
			// a different path.
			System.Drawing.Image image = System.Drawing.Image.FromFile(originalFilename);
			int ih = image.Height;
			int iw = image.Width;
			 
			int h=0;
			int w=0;
			
			 // Keeps the aspect ratio with integer division; 1000x750 at width 220 gives
			 // 750*220/1000 = 165. Widths larger than the original enlarge the image.
			 h = (ih * width) / iw;
			 w = width;
			 
		     
		    //新建一个图像
			Size size = new Size(w, h);
			//定义bitmap
			System.Drawing.Image bitmap = new System.Drawing.Bitmap(size.Width,size.Height); 

			Graphics graphics = Graphics.FromImage(bitmap); 
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;		                     //	设置高质量插值法   
            graphics.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.HighQuality;                                         //设置高质量,低速度呈现平滑程度   
	    	// White fill shows through transparent areas, since the output is JPEG.
	    	graphics.Clear(Color.White);                                           //清空画布并以白色背景色填充   
			graphics.DrawImage(image, new Rectangle(0, 0, (bitmap.Width), (bitmap.Height)),new Rectangle(0,0,image.Width,image.Height), GraphicsUnit.Pixel);
					  
			//将图形保存到指定的文件;
			bitmap.Save(strGoodFile, ImageFormat.Jpeg);  
		  
			graphics.Dispose();
			bitmap.Dispose();
			image.Dispose();

		  
		}


		/// <summary>
		/// 取上传图片的扩展名，不是图片时返回 null
		/// </summary>
		private string GetImageExtension(HttpPostedFile file)
		{
			// Decodes the upload with GDI+ and finds the decoder for its format. If the uploaded
			// name's extension is among that decoder's patterns it is returned as typed, otherwise
			// the first pattern lowercased, so a PNG named "x.jpg" gives ".png". Returns null when
			// the data doesn't decode.
			string ext=System.IO.Path.GetExtension(file.FileName);
			Stream stream=file.InputStream;
			try
			{
				// Rewinds first because the same stream may already have been read by an earlier
				// call for the same file.
				stream.Position=0;
				using(System.Drawing.Image img=System.Drawing.Image.FromStream(stream))
				{
					foreach(ImageCodecInfo codec in ImageCodecInfo.GetImageDecoders())
					{
						if(codec.FormatID==img.RawFormat.Guid)
						{
							string[] patterns=codec.FilenameExtension.Split(';');
							foreach(string pattern in patterns)
							{
								if(String.Compare(pattern.TrimStart('*'),ext,true)==0)
									return ext;
							}
							return patterns[0].TrimStart('*').ToLower();
						}
					}
				}
			}
			catch
			{}
			finally
			{
				// Leaves the stream at its start for later readers, such as a second call for the
				// same related image.
				try{stream.Position=0;}catch{}
			}
			return null;
		}

		/// <summary>
		/// 取消操作
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{   
			// Leaves the form without saving.
			Response.Redirect("Product.aspx");
		}

		private void Button1_Click(object sender, System.EventArgs e)
		{    
			// Runs GetThumbnailImage at width 220 on fixed absolute paths.
			GetThumbnailImage(220,@"D:\Inetpub\wwwroot\MeltaRo1x\MeltaRo_WebUI\Upload\product_2005-07-12-12-03-52_b.jpg",@"D:\Inetpub\wwwroot\MeltaRo1x\MeltaRo_WebUI\Upload\product_2005-07-12-12-03-52_bb.jpg");
		}


		//搜索关联商品
		private void btnAbout_Click(object sender, System.EventArgs e)
		{   
			// Searches by keyword and shows only the first page (index 0) of the first result
			// table.
			string keyword=txtAboutKey.Text.Trim();
			int    pageIndex=0;
			ProductDB product_db = new ProductDB();
			DataTable dt =product_db.SearchProducts(keyword,pageIndex).Tables[0];
			dgProductList.DataSource=dt;
			dgProductList.DataBind();
		}
        #region ------------aaa-----
        /// <summary>
        /// Finds the header row among the grid's child table rows and builds a checkStatus() script
        /// that copies chkAll's state to every row's chkItem. The script is registered once per
        /// page and fired by chkAll's onclick; any error, such as a grid with no header, is
        /// swallowed.
        /// </summary>
        private void dgProductList_PreRender(object sender, System.EventArgs e)
        {
            try
            {

                //取出CheckAll
                foreach (DataGridItem myItem in dgProductList.Controls[0].Controls)
                {
                    if (myItem.ItemType == ListItemType.Header)
                    {
                        CheckBox cbx = (CheckBox)myItem.FindControl("chkAll");

                        StringBuilder scriptStr = new StringBuilder("<script language='javascript'> \n");
                        scriptStr.Append("    function checkStatus() { \n");
                        scriptStr.Append("        var bAll = true; \n");
                        scriptStr.Append("        bAll = document.all('" + cbx.ClientID + "').checked; \n");
                        for (int i = 0; i < dgProductList.Items.Count; i++)
                        {
                            // Each row's client id is written into the script, so it matches only
                            // the rows bound in this request.
                            scriptStr.Append("        document.all('" + ((TableRow)dgProductList.Items[i]).Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
                        }
                        scriptStr.Append("    } \n");
                        scriptStr.Append("</script> \n");
                        if (!Page.IsClientScriptBlockRegistered("checkStatus"))
                        {
                            Page.RegisterClientScriptBlock("checkStatus", scriptStr.ToString());
                        }
                        cbx.Attributes.Add("onclick", "checkStatus()");
                        break;
                    }
                }
            }
            catch
            { }

        }

        /// <summary>
        /// Same "check all" script as for dgProductList, using distinct names (checkStatus1,
        /// chkAll1, chkItem1) so both scripts can live on one page.
        /// </summary>
        private void dgAbout_PreRender(object sender, System.EventArgs e)
        {
            try
            {
                //取出CheckAll
                foreach (DataGridItem myItem in dgAbout.Controls[0].Controls)
                {
                    if (myItem.ItemType == ListItemType.Header)
                    {
                        CheckBox cbx = (CheckBox)myItem.FindControl("chkAll1");

                        StringBuilder scriptStr = new StringBuilder("<script language='javascript'> \n");
                        scriptStr.Append("    function checkStatus1() { \n");
                        scriptStr.Append("        var bAll = true; \n");
                        scriptStr.Append("        bAll = document.all('" + cbx.ClientID + "').checked; \n");
                        for (int i = 0; i < dgAbout.Items.Count; i++)
                        {
                            scriptStr.Append("        document.all('" + ((TableRow)dgAbout.Items[i]).Cells[0].FindControl("chkItem1").ClientID + "').checked = bAll; \n");
                        }
                        scriptStr.Append("    } \n");
                        scriptStr.Append("</script> \n");
                        if (!Page.IsClientScriptBlockRegistered("checkStatus1"))
                        {
                            Page.RegisterClientScriptBlock("checkStatus1", scriptStr.ToString());
                        }
                        cbx.Attributes.Add("onclick", "checkStatus1()");
                        break;
                    }
                }
            }
            catch
            { }
        }

        #endregion
        /// <summary>
        /// Writes the field count and the built pair string to the response. The leading " " keeps
        /// Remove valid with zero fields, where " " becomes "".
        /// </summary>
        private void Button2_Click(object sender, System.EventArgs e)
        {   
            Response.Write(dlProductFields.Items.Count .ToString()+"<br>");
            string customFieldValues = " ";
            for(int i=0;i<dlProductFields.Items.Count;i++)
            {
                int fieldID = int.Parse(dlProductFields.DataKeys[i].ToString());
                DropDownList ddlValue = (DropDownList)dlProductFields.Items[i].FindControl("ddlFieldValues");
                TextBox txtValue = (TextBox)dlProductFields.Items[i].FindControl("txtFieldValue");
                string value = ddlValue.SelectedValue=="0"?txtValue.Text:ddlValue.SelectedValue;
                customFieldValues += "|" + fieldID.ToString() + "|" + value + ",";
            }
            Response.Write(customFieldValues.Remove(customFieldValues.Length-1,1));
        }

 
        /// <summary>
        /// Rebuilds the custom-field rows from the new category selection; values chosen so far are
        /// reset except in edit mode, where stored values are reloaded.
        /// </summary>
        private void lbxCategories_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindFieldValues();
        }
 

        /// <summary>
        /// Reads the stored list again instead of the grid and removes the entry at the grid row
        /// index. Blank entries don't advance imgIndex because &amp;&amp; skips the ++, so indexes
        /// match the grid rows: "a.jpg,,b.jpg" with index 1 keeps only "a.jpg".
        /// </summary>
        private void dgRelatedImgs_DeleteCommand(object source,System.Web.UI.WebControls.DataGridCommandEventArgs e) 
        {
            ProductDB product_db=new ProductDB();
            string relatedImgs=product_db.GetProductDetails(int.Parse(Request.QueryString["ProductID"])).RelatedImgs;

            int deleteIndex=e.Item.ItemIndex;

           

            int count=relatedImgs.Split(',').Length;
            string[] arrImgs=relatedImgs.Split(',');
            string newRelatedImgs="";
            int imgIndex=0;
            for(int i=0;i<count;i++)
            {
                if(arrImgs[i].ToString().Trim()!="" && deleteIndex!=imgIndex++)
                {
                    newRelatedImgs+=arrImgs[i].ToString()+",";
                }
            }
            if(newRelatedImgs.Length>0)
            {
                newRelatedImgs=newRelatedImgs.Remove(newRelatedImgs.Length-1,1);
            }

            // The file name comes from the grid's DataKeys at the same index.
            System.IO.File.Delete(Server.MapPath("../Upload/relatedImgs/"+dgRelatedImgs.DataKeys[e.Item.ItemIndex].ToString()));
            
            // Stores the shortened list, then rebinds so the grid and the DataKeys indexes stay in
            // step.
            product_db.UpdateRelatedImgs(int.Parse(Request.QueryString["ProductID"]),newRelatedImgs);

            BindRelatedImgs(newRelatedImgs);
        }

      

        
        #region nested class
        /// <summary>
        /// Holds a cache key, a type label and a count kept as a string; the count is "0" unless
        /// given, and only the constructors set it.
        /// </summary>
        public class CachedItem
        {

            private string _cacheKey;
            private string _cacheType;
            private string _count;

            public CachedItem()
            { 
            }

            public CachedItem( string key,string type,int count)
            {
                CacheKey = key;
                CacheType = type;
                _count = count.ToString();
            }

            public CachedItem(string key, string type)
            {
                CacheKey = key;
                CacheType = type;
                _count = "0";
            }

            public string CacheKey
            {
                get
                {
                    return _cacheKey;
                }
                set
                {
                    _cacheKey = value;
                }
            }

            public string CacheType
            {
                get
                {
                    return _cacheType;
                }
                set
                {
                    _cacheType = value;
                }
            }

            public string Count
            {
                get
                {
                    return _count;
                }
            }
        }
        #endregion
    }




}
