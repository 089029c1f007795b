/*
 * Edits one product category when the CategoryID query value is present and creates a new one
 * otherwise; a type=GetProductFields call instead returns only check box markup. On the first
 * request the category is loaded into the shared category field before the lists are bound,
 * because the binders read its ParentID and CustomField. Save reads field boxes and brands from
 * the raw form, adds or updates, rebuilds tree data with ResetAllCategory and clears the
 * dtCategories cache. When config.html is set, it also regenerates the home page and flushes the
 * cache.
 */
using System;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// CategoryAdd 的摘要说明。
	/// </summary>
	public class CategoryAdd : AdminBase
	{
		/// <summary>
		/// Shared per request. In edit mode it is filled before BindCategoryField,
		/// BindParentCategory and GetProductFields read it, and btnSave_Click reloads it. In add
		/// mode it stays a fresh instance, which the binders skip by checking CategoryID first.
		/// </summary>
		MeltaRo.Utility.CategoryDetails category=new MeltaRo.Utility.CategoryDetails();

		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtImgMouseout;
		protected System.Web.UI.WebControls.TextBox txtImgMouseover;
		protected System.Web.UI.WebControls.DropDownList ynInBar;
		protected System.Web.UI.WebControls.DropDownList ynInNav;
		protected System.Web.UI.WebControls.Button btnCancel;
        protected FreeTextBoxControls.FreeTextBox ftbAD;
		protected System.Web.UI.WebControls.Button btnSave;
		protected FreeTextBoxControls.FreeTextBox ftbLogo;
		protected FreeTextBoxControls.FreeTextBox ftbTopAD;
		protected System.Web.UI.WebControls.TextBox txtProductPageSize;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.DropDownList ddlCategoryField;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.ListBox lbxBrands;
        /// <summary>
        /// Its selected options are read on save through Request.Form, where several values arrive
        /// comma-joined, for example 3,8.
        /// </summary>
        protected System.Web.UI.WebControls.ListBox lbxCatBrands;
        protected System.Web.UI.WebControls.DropDownList ddlCategories;
		/// <summary>
		/// Boxes with this name are written as raw HTML by GetProductFields, and btnSave_Click
		/// reads them from Request.Form rather than through this control.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBoxList cblProductFields;
 
		private void Page_Load(object sender, System.EventArgs e){
			// 在此处放置用户代码以初始化页面

			//验证权限
			MeltaRo.Utility.AdminDB admin=new MeltaRo.Utility.AdminDB();
			// Any Power text containing ProductCategory passes; otherwise a message and redirect
			// script are written and the request ends.
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductCategory")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			
			//设置编辑器的Toolbar属性
			ftbAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbAD.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

			ftbLogo.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbLogo.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";

			ftbTopAD.ToolbarLayout="FontForeColorsMenu,fontsizesmenu;bold,italic,underline,RemoveFormat;CreateLink,Unlink,insertimagefromgallery,InsertFlash,InsertTable";
			ftbTopAD.ImageGalleryPath=System.Configuration.ConfigurationSettings.AppSettings["VirtualDir"]+config.Path+"upload/uploadfiles";
			

            
			if(!IsPostBack)
			{
				// Any type value ends the response after the switch, so the caller gets only the
				// markup from GetProductFields and none of the form.
				if(Request.QueryString["type"]!=null)
				{
					switch(Request.QueryString["type"])
					{
						case "GetProductFields":
							Response.Write(GetProductFields(int.Parse(Request.QueryString["categoryFieldID"])));
							break;
						default:
							break;
					}
					Response.End();
				}

				if(Request.QueryString["CategoryID"]!=null)
				{
					lblAction.Text="修改";

					MeltaRo.Utility.CategoryDB categoryDB=new MeltaRo.Utility.CategoryDB();
					category=categoryDB.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));

					txtName.Text=category.Name;
					txtProductPageSize.Text=category.ProductPageSize.ToString();
					// Index 0 stands for true here, and btnSave_Click treats the value 1 as true,
					// so each yes/no list needs value 1 as its first item.
					ynInBar.SelectedIndex=category.InBar==true?0:1;
					ynInNav.SelectedIndex=category.InNav==true?0:1;
					ftbLogo.Text=category.Logo;
					ftbAD.Text=category.ProductAd;
					ftbTopAD.Text=category.HeadAd;


					BindCatBrand();
				}
				else
				{
					// New categories default to hidden from the bar and shown in the nav, with
					// logo, head ad and page size taken from the site config.
					ynInBar.SelectedIndex=1;
					ynInNav.SelectedIndex=0;
					ftbLogo.Text=config.SiteLogo;
					ftbTopAD.Text=config.DefaultHeadAD;
					txtProductPageSize.Text=config.ProductPageSize.ToString();
				}

				// These binders run after the edit branch so the loaded category's parent and
				// field group can be preselected. BindAllBrands fills the full brand list in both
				// modes.
				BindParentCategory();
				BindCategoryField();
                BindAllBrands();
            }
		}

		//绑定扩展属性类别
		private void BindCategoryField()
		{
			ddlCategoryField.Items.Clear();
			System.Web.UI.WebControls.ListItem itemDefault=new System.Web.UI.WebControls.ListItem("选择扩展属性类别","0");
			ddlCategoryField.Items.Add(itemDefault);
			
			string productFieldID="";
			// Only the first ID in the pipe-separated CustomField decides the preselected group.
			// For 12|15, field 12 is looked up, and its CategoryFieldID, say 4, selects item 4.
			if(Request.QueryString["CategoryID"]!=null && category.CustomField!="")
			{
				string[] customFields=category.CustomField.Split('|');

				MeltaRo.Utility.ProductFieldDB productFieldDB=new MeltaRo.Utility.ProductFieldDB();
				MeltaRo.Utility.ProductFieldDetails productFieldDetails=new MeltaRo.Utility.ProductFieldDetails();

				productFieldDetails=productFieldDB.GetProductFieldDetails(int.Parse(customFields[0]),-1);
				productFieldID=productFieldDetails.CategoryFieldID.ToString();
			}
			
			MeltaRo.Utility.CategoryFieldDB categoryFieldDB=new MeltaRo.Utility.CategoryFieldDB();
			System.Data.SqlClient.SqlDataReader dr=categoryFieldDB.GetCategoryFields();
			while(dr.Read())
			{
				// Column 0 is the integer ID used as the item value, and column 1 is the display
				// name.
				System.Web.UI.WebControls.ListItem item=new System.Web.UI.WebControls.ListItem(dr.GetString(1),dr.GetInt32(0).ToString());
				ddlCategoryField.Items.Add(item);

				if(Request.QueryString["CategoryID"]!=null && category.CustomField!="" && item.Value==productFieldID)
				  item.Selected=true;
			}
			dr.Close();
		}

		//绑定父级类别
		private void BindParentCategory()
		{
			ddlCategory.Items.Clear();

            MeltaRo.Utility.CategoryDB categoryDB = new MeltaRo.Utility.CategoryDB();

            System.Data.DataTable dt = null;

            //从Cache中查询
            MeltaRo.Utility.Cache cache=new MeltaRo.Utility.Cache("dtCategories");
            // A cached table with no rows counts as a miss and is reloaded from CategoryDB and
            // stored back.
            if (!cache.CheckCache("dtCategories") || cache.Values.Rows.Count==0)
            {
                dt=categoryDB.GetSortCategories(0, false, false, true, true, false);
                cache.Values=dt;
            }
            else
                dt = cache.Values;
			
			{
                // Value 0 means no parent, which makes the category top level.
                System.Web.UI.WebControls.ListItem itemDefault = new System.Web.UI.WebControls.ListItem("作为一级分类", "0");
                ddlCategory.Items.Add(itemDefault);
            }

            //绑定类别
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string str = "";
                // Each Depth level adds one full-width space before the branch mark, so a Depth 2
                // row named Shoes shows as two spaces, then ├, then Shoes.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    str += "　";
                }

                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(str + "├" + dt.Rows[i]["Name"].ToString(), dt.Rows[i]["CategoryID"].ToString());
                ddlCategory.Items.Add(item);

                // In edit mode the current parent row is preselected; in add mode the value 0 item
                // stays first and selected.
                if (Request.QueryString["CategoryID"] != null && dt.Rows[i]["CategoryID"].ToString() == category.ParentID.ToString())
                    item.Selected = true;
            }

            dt.Clear();
		}

        //绑定品牌
        private void BindAllBrands()
        {
            MeltaRo.Utility.BrandDB brand = new MeltaRo.Utility.BrandDB();

            System.Data.DataSet ds = brand.GetBrandsBySort();

            System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem();

            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                // Every brand from GetBrandsBySort goes into lbxBrands, with BrandID as the item
                // value.
                item = new System.Web.UI.WebControls.ListItem(ds.Tables[0].Rows[i]["BrandName"].ToString(), ds.Tables[0].Rows[i]["BrandID"].ToString());
                lbxBrands.Items.Add(item);
            }
		}

        //根据类ID绑定品牌
        private void BindCatBrand()
        {
            MeltaRo.Utility.BrandDB brand = new MeltaRo.Utility.BrandDB();

            // The raw CategoryID query text is passed unparsed, and only brands already linked to
            // the category fill lbxCatBrands.
            System.Data.SqlClient.SqlDataReader dr = brand.GetCatBrand(Request.QueryString["CategoryID"]);

            System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem();

            while (dr.Read())
            {
                item = new System.Web.UI.WebControls.ListItem(dr["BrandName"].ToString(), dr["BrandID"].ToString());
                lbxCatBrands.Items.Add(item);
            }
            dr.Close();
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e){
			if(txtName.Text== ""){
				Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			}
			else{
				//构造自定义属性
				string customField="";
				// Checked field boxes post as one comma-joined value, such as 12,15, which is
				// stored as 12|15. When none are checked, the value is an empty string.
				if(Request.Form["cblProductFields"]!=null)
					customField=Request.Form["cblProductFields"].ToString();
				customField=customField.Replace(",","|");

                //构造品牌
                string BrandID = "";
                // Brand IDs keep their commas. Only options selected in the list box at submit
                // time are posted.
                if (Request.Form["lbxCatBrands"] != null)
                    BrandID = Request.Form["lbxCatBrands"].ToString();

				MeltaRo.Utility.CategoryDB categorys=new MeltaRo.Utility.CategoryDB();
				int flag;///返回值

				if(Request.QueryString["CategoryID"]==null){///添加类别
					// The parent value and ProductPageSize must be integers, or int.Parse throws
					// before anything is saved. The bar and nav flags are true only when the
					// selected value is 1.
					flag=categorys.AddCategory(
						txtName.Text.Trim(),//类名
						customField,//自定义属性
						int.Parse(ddlCategory.SelectedValue.Trim()),//父类ID
                        true,//是否可用
						0,
						int.Parse(txtProductPageSize.Text.Trim()),//产品每页的数量
						ynInBar.SelectedValue.Trim()=="1"?true:false,//导航栏中是否显示
						ynInNav.SelectedValue.Trim()=="1"?true:false,//导航条中是否显示
						"",
						ftbLogo.Text.Trim(),//网站Logo
						ftbAD.Text.Trim(),//自定义广告
						ftbTopAD.Text.Trim(),//自定义顶部广告
						DateTime.Now,
						0,
                        BrandID);//品牌
					//重置左右值
					categorys.ResetAllCategory(flag);//参数值为返回的刚保存类的ID
					//重绑父类别DDL
					BindParentCategory();

					//成功提示信息
					WebUtils.ShowMsg2(this,"添加成功");
				}
				else{
					// On the edit path, the new parent is checked against the category's ChildIDs
					// before anything is written.
					int categoryID=int.Parse(Request.QueryString["CategoryID"].Trim());
					
					//新的父类别的ID
					string newParentID =ddlCategory.SelectedValue.Trim();

					//子类集列表
					string childIDs=categorys.GetCategoryDetails(categoryID).ChildIDs;//父类别所有子类别的Path
					string[] childs=childIDs.Split(',');//分离获取类别所有子类别的Path	

					//如果新父类别与该类的子类相同，则不保存
					foreach(string child in childs){
						// Each comma-separated entry is trimmed and compared as text. With
						// ChildIDs 5,9,12, choosing parent 9 writes the message and returns
						// without updating.
						if(child.Trim()==newParentID){
							Response.Write(WebUtils.ShowMsg("不能选择类别自身以及其子类别作为父级类别，请重新选择"));
							return;
						}
					}
					
					///保存旧父类别
					category=categorys.GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
					// The old parent is captured before UpdateCategory replaces it, so the
					// comparison below can tell whether the category moved.
					int oldparentID=category.ParentID;

					///修改类别信息
					categorys.UpdateCategory(
						categoryID,
						txtName.Text.Trim(),
						customField,//自定义属性
						int.Parse(newParentID),
                        true,//可用状态，默认
						"",//分类页面地址
						"",//分类页面名字
						int.Parse(txtProductPageSize.Text.Trim()),//属于该类的产品每页显示记录数
						0,
						0,
						0,
						0,
                        false,//是否允许首页显示
						ynInBar.SelectedValue.Trim()=="1"?true:false,
						ynInNav.SelectedValue.Trim()=="1"?true:false,
						"",//关键字
						ftbLogo.Text.Trim(),
						ftbAD.Text.Trim(),
						ftbTopAD.Text.Trim(),
						DateTime.Now,
						0,
                        BrandID);//品牌ID列表
					//重置左右值
					if(oldparentID!=int.Parse(newParentID)){
						// Tree data is rebuilt only on a move, for the category itself and for its
						// former parent; a change under the same parent resets nothing.
						categorys.ResetAllCategory(categoryID);//重置类别本身
						categorys.ResetAllCategory(oldparentID);//重置老的父类别的子类
					}

					MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();

                    Response.Write(WebUtils.ShowMsg("修改成功"));

                    // When opened with from, the page runs inside a parent frame. The script hides
                    // the frame and calls the parent's BindList with type=GetCategoryList, which
                    // Category.aspx answers with JSON. Without from, a redirect script goes to
                    // Category.aspx.
                    if (Request.QueryString["from"] != null)
                        Response.Write("<script type=\"text/javascript\" src=\"inc/jquery.js\"></script><script type=\"text/javascript\">$(document).ready(function(){$('#frmModify',window.parent.document).hide().siblings(':not(\"#loadingContainer\")').show();window.parent.BindList('type=GetCategoryList&PageSize=' + window.parent.PageSize + '&Page=' + window.parent.CurrentPage,0);})</script>");
                    else
                        Response.Write(WebUtils.Redirect("Category.aspx"));
				}

				//清理掉整站类目缓存
				string caheKEY="dtCategories";
				MeltaRo.Utility.Cache cache=new MeltaRo.Utility.Cache(caheKEY);
				// This runs after both add and edit, so the next BindParentCategory call reloads
				// dtCategories from the database.
				cache.MakeCacheEmpty(caheKEY);

				//更新默认页面
				if(config.html!=""){///如果要静态化
					// A non-empty config.html regenerates the home page from webSite plus
					// Default.aspx and then flushes the page cache.
					string filePath="";
					filePath=webSite+"Default.aspx";

					WebUtils.CreateHtml(filePath,"Index","");//首页生成

					RemoveAllCaches();
				}
                // With from set, the response ends here, so only the message and the frame script
                // are sent.
                if (Request.QueryString["from"] != null) Response.End();
			}
		}

		private void RemoveAllCaches()
		{
			// This is the same flush as on the category list page: every key that does not start
			// with System or ISAPIWo, ignoring case, is removed, and then the time is written to
			// allpages.txt.
			System.Collections.IDictionaryEnumerator CacheEnum=Cache.GetEnumerator(); 
			while (CacheEnum.MoveNext()) 
			{ 
				try 
				{ 
					if(IncludeInList(CacheEnum.Key.ToString()))
						Cache.Remove(CacheEnum.Key.ToString()); 
				} 
				catch {}//处理在遍历中删除Cache出错的问题
			} 

			//写入刷新缓存记录
			try
			{
				string path=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt"; 
				System.IO.FileStream fs=new System.IO.FileStream(path,System.IO.FileMode.OpenOrCreate,System.IO.FileAccess.Write); 
				System.IO.BinaryWriter sw=new System.IO.BinaryWriter(fs); 
				sw.Write(DateTime.Now.ToString()); 
				sw.Close(); 
				fs.Close(); 
			} 
			catch {}
		}

		// 检查字符串开始部分是否一致
		private bool IncludeInList(string text)
		{
			bool boolret=true; 
            
			// A key shorter than the prefix never matches, so it is removed.
			if (string.Compare(text,0,"ISAPIWo",0,7,true) == 0) 
				boolret=false; 

			if (string.Compare(text,0,"System",0,6,true) == 0) 
				boolret=false; 

			return boolret; 
		} 

		private void btnCancel_Click(object sender, System.EventArgs e){
			Response.Redirect("Category.aspx");
		}


		private void ddlCategoryField_SelectedIndexChanged(object sender, System.EventArgs e){
		}

		//绑定扩展属性
		public string GetProductFields(int categoryFieldID)
		{
			// Builds one li with a check box per field in the given group, using ProductFieldID as
			// the value. A box is checked when its ID appears in the loaded category's
			// pipe-separated CustomField, so for 12|15 the row with ID 15 is checked. An IsChoice
			// of 1 adds a suffix to the label.
			System.Text.StringBuilder builder=new System.Text.StringBuilder();
			MeltaRo.Utility.ProductFieldDB productField=new MeltaRo.Utility.ProductFieldDB();
			System.Data.SqlClient.SqlDataReader dr=productField.GetProductFields(categoryFieldID);
			string[] checkedValues=null;
			if(Request.QueryString["CategoryID"]!=null)
			{
				// This replaces the shared category field with a fresh load of the category being
				// edited.
				category=new MeltaRo.Utility.CategoryDB().GetCategoryDetails(int.Parse(Request.QueryString["CategoryID"].Trim()));
				if(category.CustomField!="")
					checkedValues=category.CustomField.Split('|');
			}

			string checkStr="";
			while(dr.Read())
			{
				checkStr="";
				if(checkedValues!=null)
				{
					for(int i=0;i<checkedValues.Length;i++)
					{
						if(dr["ProductFieldID"].ToString()==checkedValues[i])
						  {
							  checkStr="checked='checked'";
							  break;
						  }
					}
				}

				builder.Append("<li><input type='checkbox' name='cblProductFields' value='"+dr["ProductFieldID"].ToString()+"' "+checkStr+" />");
				builder.Append(dr["FieldName"].ToString()+((dr["IsChoice"].ToString()=="1")?"(用户可选)":""));
			}
			dr.Close();
			return builder.ToString();
		}

        /// <summary>
        /// Holds a cache key, a type and a count kept as text. Count has no setter, so it can only
        /// be set through a constructor, and the two-argument form stores 0. The parameterless
        /// constructor leaves all three fields null.
        /// </summary>
        public class CachedItem
        {
            public CachedItem() { }

            public CachedItem(string key, string type, int count)
            {
                CacheKey = key;
                CacheType = type;
                _count = count.ToString();
            }

            public CachedItem(string key, string type)
                : this(key, type, 0) { }

            private string _cacheKey,_cacheType,_count;

            public string CacheKey { get { return this._cacheKey; } set { this._cacheKey = value;  } }

            public string CacheType { get { return this._cacheType; } set { this._cacheType = value; } }

            public string Count { get { return this._count; } }
        }
	}

}
