/*
 * Manages brands in three modes, chosen by the action query value. "Add" shows an empty form,
 * "Modify" loads the brand given by BrandID, and "Manage" lists brands by sort order with delete
 * links. Every first load also fills the category list box from the category tree. When BrandID is
 * present, that list preselects the categories linked to the brand. Saving checks the name, the
 * optional logo and that at least one category is selected, and stores logos under
 * ../Upload/BrandLogo. A replaced or deleted brand's old logo file is removed unless it is
 * "nopic.gif".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Drawing.Imaging;

using XPBase = MeltaRo.Config ;
using XPDBUtility = MeltaRo.DBUtility ;
using XPMD5  = MeltaRo.DBUtility.DataConvert ; 
using XPTool  = MeltaRo.DBUtility.Tools ;
using XPUtility   = MeltaRo.Utility ;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Brand 的摘要说明。
	/// </summary>
	public class Brand :AdminBase
	{
		protected Label lbTitle;
		protected TextBox txtName;
		protected ListBox lbxCategories;
		protected Button btnSave;
		protected TextBox txtDescription;
		protected HtmlInputFile fileLogo;
		protected Button btnCancel;
		protected DataGrid dgList;
		/// <summary>
		/// BindInfo fills detail, and BindParentCategory reads detail.BrandID to preselect
		/// categories. Page_Load calls BindInfo first, so that order must be kept. With any other
		/// action, detail stays a new BrandDetails.
		/// </summary>
		XPUtility.BrandDetails detail=new XPUtility.BrandDetails();
		XPUtility.BrandDB brand=new XPUtility.BrandDB();
		/// <summary>
		/// topSort and bottomSort keep their "1" defaults unless BindBrand can split the result of
		/// GetMinMaxSort. GetVisible compares sort values against these two.
		/// </summary>
		private string topSort="1";
		private string bottomSort="1";

		private void Page_Load(object sender, System.EventArgs e)
		{
			XPUtility.AdminDB adb=new XPUtility.AdminDB();
			if(adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Brand")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{				
				// A missing or unknown action sets no title and binds neither the form nor the
				// grid. The category list is still filled below.
				switch(Request.QueryString["action"])
				{
					case "Add":
						lbTitle.Text="添加品牌";
						break;
					case "Modify":
						lbTitle.Text="修改品牌";
						BindInfo();
						break;
					case "Manage":
						lbTitle.Text="管理品牌";
						BindBrand();
						break;
				}
				BindParentCategory();
			}
						
		}

		#region Web Form 设计器生成的代码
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
			this.btnSave.Click+=new EventHandler(btnSave_Click);
			this.btnCancel.Click+=new EventHandler(btnCancel_Click);
			this.dgList.DeleteCommand+=new DataGridCommandEventHandler(dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void BindInfo()
		{
			detail=brand.GetBrandDetails(int.Parse(Request.QueryString["BrandID"]));
			txtName.Text=detail.BrandName;
			txtDescription.Text=detail.Description;
		}

		private void BindBrand()
		{
			// The result is read as "top|bottom"; for example, "2|9" gives topSort "2" and
			// bottomSort "9". A string without '|' throws on the second index. The catch swallows
			// that, and topSort may already hold the new value.
			string sorts=brand.GetMinMaxSort();
			try
			{
			topSort=sorts.Split('|')[0];
			bottomSort=sorts.Split('|')[1];
			}
			catch{}
			// The sort bounds are set before DataBind, so any GetVisible call made during binding
			// sees them.
			dgList.DataSource=brand.GetBrandsBySort();
			dgList.DataBind();
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Returns a CSS visibility value. Type "U" is hidden when sort equals topSort, and any
		/// other type is hidden when sort equals bottomSort. Example: with topSort "1" and
		/// bottomSort "5", ("1","U") gives "hidden" and ("1","D") gives "visible". The comparison
		/// is by string, so "01" does not match "1".
		/// </summary>
		public string GetVisible(string sort, string type)
		{			
			string visible="visible";
			if(type=="U")
			{
				if(sort==topSort)
					visible="hidden";
			}
			else
			{
				if(sort==bottomSort)
					visible="hidden";
			}
			return visible;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtName.Text.Trim()=="")
			{
				Response.Write(WebUtils.ShowMsg("必须填写品牌名称"));
				return;
			}
			// A logo is optional. An uploaded file must pass both the content check and the
			// extension check.
			if(fileLogo.PostedFile.ContentLength>0 && (!WebUtils.IsImage(fileLogo.PostedFile.InputStream) || !IsImageExtension(fileLogo.PostedFile.FileName)))
			{
				Response.Write(WebUtils.ShowMsg("logo 图片格式错误"));
				return;
			}
			string categoryIds="";
			bool selected=false;
			// Builds a comma list of the selected values. For example, selecting 3 and 7 gives
			// "3,7,", and the trailing comma is cut below to give "3,7".
			foreach(ListItem li in lbxCategories.Items)
			{
				if(li.Selected)
				{
					categoryIds+=li.Value+",";
					selected=true;
				}
			}
			if(!selected)
			{
				Response.Write(WebUtils.ShowMsg("请至少选择一个分类"));
				return;
			}
			categoryIds=categoryIds.Remove(categoryIds.Length-1,1);

			if(Request.QueryString["BrandID"]==null)
			{
				string fileName="nopic.gif";
				if(fileLogo.PostedFile.ContentLength!=0)
				{
					// The stored name is "Logo_" plus a yyMMddhhmmss timestamp plus the uploaded
					// file name. hh is the 12-hour clock.
					fileName="Logo_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(fileLogo.PostedFile.FileName);
					fileLogo.PostedFile.SaveAs(Server.MapPath("../Upload/BrandLogo/"+fileName));
				}
				brand.AddBrand(txtName.Text.Trim(),fileName,txtDescription.Text.Trim(),1,categoryIds);
				WebUtils.ShowMsg2(this,"添加成功");
			}
			else
			{
				string fileName="";
				// The stored row is read to find the current logo. A new file is saved before the
				// old one is deleted. Without an upload, the stored logo name is kept.
				XPUtility.BrandDetails detail=brand.GetBrandDetails(int.Parse(Request.QueryString["BrandID"]));
				if(fileLogo.PostedFile.ContentLength!=0)
				{
					fileName="Logo_"+DateTime.Now.ToString("yyMMddhhmmss")+Path.GetFileName(fileLogo.PostedFile.FileName);
					fileLogo.PostedFile.SaveAs(Server.MapPath("../Upload/BrandLogo/"+fileName));
					// "nopic.gif" is the placeholder used when no logo was uploaded, so it is
					// never deleted.
					if(detail.Logo!="nopic.gif" && File.Exists(Server.MapPath("../Upload/BrandLogo/"+detail.Logo)))
						File.Delete(Server.MapPath("../Upload/BrandLogo/"+detail.Logo));
				}
				else
					fileName=detail.Logo;
				brand.UpdateBrand(int.Parse(Request.QueryString["BrandID"]),txtName.Text.Trim(),fileName,txtDescription.Text,categoryIds);
				WebUtils.ShowMsg2(this,"修改成功");
			}	
		}

		private void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			string brandId=dgList.DataKeys[e.Item.ItemIndex].ToString();	
			// The logo file is removed from disk before the brand row is deleted, and the list is
			// then rebound with fresh sort bounds.
			string fileName=brand.GetBrandDetails(int.Parse(brandId)).Logo;

			if(fileName!="nopic.gif" && File.Exists(Server.MapPath("../Upload/BrandLogo/"+fileName)))
				File.Delete(Server.MapPath("../Upload/BrandLogo/"+fileName));
			brand.DeleteBrand(int.Parse(brandId));
			BindBrand();
		}

		private void BindParentCategory()
		{
			lbxCategories.Items.Clear();
			XPUtility.CategoryDB category=new XPUtility.CategoryDB();
			DataTable dt=category.GetSortCategories(true,false,false,false,false);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string appentStr="";
				// Adds one full-width space per Depth level; for example, Depth 2 puts two spaces
				// before "├" and the name.
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					appentStr+="　";
				}
				ListItem lt=new ListItem(appentStr+"├"+dt.Rows[i]["Name"].ToString(),dt.Rows[i]["CategoryID"].ToString());				

				lbxCategories.Items.Add(lt);
				

				//判断品牌对于分类是否已经存在

				if(Request.QueryString["BrandID"]!=null)
				{
					// When editing, each category row makes its own IsCatBrandExist query to
					// decide whether it starts selected.
					XPUtility.CatProductDB catProductDB=new XPUtility.CatProductDB();
					if(catProductDB.IsCatBrandExist(int.Parse(dt.Rows[i]["CategoryID"].ToString()),detail.BrandID))
						lt.Selected = true;					
				}

			}
			dt.Clear();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel always returns to the Manage list, whichever mode the page was in.
			Response.Redirect("Brand.aspx?action=Manage");
		}

		private static bool IsImageExtension(string fileName)
		{
			// The extension is lowercased, so "LOGO.PNG" gives ".png" and is accepted. A file with
			// no extension is refused.
			string ext=Path.GetExtension(fileName).ToLower();
			return ext==".jpg"||ext==".jpeg"||ext==".gif"||ext==".png"||ext==".bmp";
		}
	}
}
