/*
 * Admin page that lists products filtered by keyword and category, and lets a user with
 * product-management rights edit prices, reorder rows, delete products and page through the list.
 * The filters live in the query string: the search button redirects with them, and SearchProducts
 * reads them again on every rebind. Every action handler ends by calling SearchProducts, so the
 * grid always shows fresh data. A delete marks the product with status -1, removes its image
 * files, cart entries and favorites, and recounts category totals.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Product 的摘要说明。
	/// </summary>
	public class Product : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.DataGrid dgProductList;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.Button btnSavePrice;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		/// <summary>
		/// Holds the ID of the paged grid, written by SetPagerInfo, so that btnJump_Click can find
		/// that grid again on postback.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden funcID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden funcType;
		protected System.Web.UI.WebControls.LinkButton ChangeSort;

		private void Page_Load(object sender, System.EventArgs e)
		{
			
			AdminDB adminDB=new AdminDB();
			// The check is a substring search, so any power string that contains "ProductManage"
			// passes; otherwise Response.End stops the rest of the page from running.
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				// If the user cancels the confirm dialog, it returns false and the browser sends
				// no postback for the delete.
				btnDelete.Attributes.Add("onclick","javascript:return confirm('确认要删除选中的商品吗？')");
				BindCategories();
				SearchProducts();
			}
		}

		/// <summary>
		/// 绑定产品类别
		/// </summary>
		private void BindCategories()
		{
			ddlCategory.Items.Clear();
			// The value "0" becomes cat 0 after a search, which is the same default SearchProducts
			// uses when CatID is absent.
			ListItem oLi = new ListItem("全部类别","0");
			ddlCategory.Items.Add(oLi);
			CategoryDB oDB = new CategoryDB();
			DataTable oData = oDB.GetSortCategories(true,false,false,false);
			//以下代码创建分级产品类别下拉框
			for (int i=0; i<oData.Rows.Count;i++)
			{
				string sSpace="";
				// Depth sets the indent; for example, depth 2 gives two full-width spaces before
				// "├".
				for (int j=0;j<(int)oData.Rows[i]["Depth"];j++)
				{
					sSpace+="　";//全角空格
				}
				ListItem li = new ListItem(sSpace+"├"+oData.Rows[i]["Name"].ToString(),oData.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(li);
				// Preselects the category from the URL, so the dropdown keeps the last search's
				// choice after the redirect.
				if (Request.QueryString["CatID"]!=null && oData.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"].Trim())
				{
					li.Selected = true;
				}
			}
			oData.Clear();
		}

		/// <summary>
		/// 搜索产品
		/// </summary>
		private void SearchProducts()
		{
			string sKeyWord = Request.QueryString["keyword"];
			int cat=0;
			// When CatID is present, it must be an integer, since int.Parse throws on anything
			// else; ASP.NET query string lookup ignores case.
			if (Request.QueryString["CatID"]!="" && Request.QueryString["CatID"]!=null)
			{
				cat = int.Parse(Request.QueryString["CatID"].Trim());
			}
			//以下代码获取数据
			ProductDB oDB = new ProductDB();
			DataTable oData = oDB.SearchProducts(sKeyWord,cat).Tables[0];
			dgProductList.DataSource = oData;
			dgProductList.DataBind();

			// imgU is hidden on the first row shown; imgD is hidden on the row whose index equals
			// the full result's last row, so with 5 results on one page, row 4 loses imgD.
			for (int i=0;i<dgProductList.Items.Count;i++)
			{
				ImageButton imgD = (ImageButton)dgProductList.Items[i].FindControl("imgD");				
				ImageButton imgU = (ImageButton)dgProductList.Items[i].FindControl("imgU");
				if (i==0) imgU.Visible=false;
				if (i==oData.Rows.Count-1) imgD.Visible=false;
			}
			// Passes the total row count and the 1-based page number; for example,
			// CurrentPageIndex 0 is shown as page 1.
			SetPagerInfo("dgProductList",oData.Rows.Count,dgProductList.CurrentPageIndex+1,dgProductList.PageSize);

			//以下代码是为dgProductList行添加光标移动特效
			for (int i=0;i<dgProductList.Items.Count;i++)
			{
				dgProductList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgProductList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			// Refills the box from the URL only when it is empty, so text already in the box is
			// kept.
			if (txtKeyword.Text.Trim()=="")
			{
				txtKeyword.Text = Request.QueryString["keyword"];
			}
		}

		/// <summary>
		/// 分页设置提示信息
		/// </summary>
		/// <param name="total">记录总数</param>
		/// <param name="currentPage">当前页</param>
		/// <param name="pagesize">页尺寸</param>
		private void SetPagerInfo(string controlID,int total, int currentPage, int pagesize)
		{
			this.controlID.Value = controlID;
			// Ceiling division: 23 items at page size 10 gives 2, and the remainder 3 bumps it to
			// 3 pages; 0 items gives 0 pages. PageSize must be nonzero.
			int totalPage=total/pagesize;
			if (total%pagesize!=0)
			{
				totalPage++;
			}
			lblPager.Text = "商品总数：<font color=blue>"+total+"</font>个，一共<font color=blue>"+totalPage+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
		}
			
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so the event handlers, including Page_Load, are
			// attached before Load fires.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Designer 支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnSavePrice.Click += new System.EventHandler(this.btnSavePrice_Click);
			this.dgProductList.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgProductList_ItemCommand);
			this.dgProductList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgProductList_PageIndexChanged);
			this.dgProductList.PreRender += new System.EventHandler(this.dgProductList_PreRender);
			this.dgProductList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgProductList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Encodes the keyword and moves the filters into the URL, where later postbacks on
			// this page read them back.
			Response.Redirect("Product.aspx?Keyword="+Server.UrlEncode(txtKeyword.Text.Trim())+"&CatID="+ddlCategory.SelectedValue);
		}

		private void btnSavePrice_Click(object sender, System.EventArgs e)
		{
			ProductDB oDB = new ProductDB();
			for (int i=0;i<dgProductList.Items.Count;i++)
			{
				try
				{
					TextBox txtMaretPrice = (TextBox)dgProductList.Items[i].FindControl("txtMarketPrice");
					TextBox txtMemberPrice = (TextBox)dgProductList.Items[i].FindControl("txtMemberPrice");
					// DataKeys is index-aligned with Items, so key i is the product ID of row i.
					int pid = int.Parse(dgProductList.DataKeys[i].ToString());
					// If a row's price text fails to parse, that row is skipped and the loop goes
					// on to save the remaining rows.
					oDB.UpdatePrice(pid,decimal.Parse(txtMaretPrice.Text.Trim()),decimal.Parse(txtMemberPrice.Text.Trim()));
				}
				catch
				{
				}
				
			}
			// The success message is written whatever happened to individual rows, then the grid
			// is rebound from the database.
			Response.Write(WebUtils.ShowMsg("操作成功"));
			SearchProducts();
		}
   
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			ProductDB oDB = new ProductDB();			
			ShoppingCartDB oSCDB = new ShoppingCartDB();
			FavoriteDB oFDB = new FavoriteDB();//如果删除商品，则需要连同其在收藏夹内的记录一起删除
			int deleted = 0;
			
			for (int i=0;i<dgProductList.Items.Count;i++)
			{
				CheckBox chkItem = (CheckBox)dgProductList.Items[i].FindControl("chkItem");
				if (chkItem.Checked)
				{
					deleted++;
					try
					{
						ProductDetails detail = oDB.GetProductDetails(int.Parse(dgProductList.DataKeys[i].ToString()));
						// All file deletions share one try, so if one deletion fails, the
						// remaining files for that product are skipped, but the status change
						// below still runs.
						System.IO.File.Delete(Server.MapPath("../Upload/" + detail.ProductImg));
						System.IO.File.Delete(Server.MapPath("../Upload/" + detail.ThumbnailImg));
						if (detail.RelatedImgs!="")
						{
							string[] relatedimgs = detail.RelatedImgs.Split(',');
							for (int j=0;j<relatedimgs.Length;j++)
							{
								System.IO.File.Delete(Server.MapPath("../Upload/relatedImgs/" + relatedimgs[j].ToString()));
							}
						}
					}
					catch
					{
					}
					// Status -1 hides the product from the list while keeping its record.
					oDB.ChangeProductStatus(int.Parse(dgProductList.DataKeys[i].ToString()),-1);//删除操作实际上并不删除此记录，只是改变状态，不在商品列表中显示该商品
					oSCDB.RemoveItem(int.Parse(dgProductList.DataKeys[i].ToString()));//如果商品已经被放在某个购物车内，则将购物车中的此商品删除
					oFDB.DeleteFavoriteByProductID(int.Parse(dgProductList.DataKeys[i].ToString()));//如果商品已经标记为某个会员的收藏，则删除该标记
				}
			}
			//每次添加或删除产品，都需要重新统计类别下的产品数，以保证类别导航的正确性
			CategoryDB oCDB = new CategoryDB();
			// Category counts are recomputed after the loop, even when no box was checked.
			oCDB.ResetAllCategory();
			// If every row on a later page was deleted, step back one page; for example, deleting
			// all 4 rows on page 3 shows page 2.
			if (deleted > 0 && deleted == dgProductList.Items.Count && dgProductList.CurrentPageIndex > 0)
			{
				dgProductList.CurrentPageIndex--;
			}
			SearchProducts();
		}

		private void dgProductList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgProductList.CurrentPageIndex = e.NewPageIndex;
			SearchProducts();
		}

		private void dgProductList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			ProductDB oDB = new ProductDB();
			try
			{
				ProductDetails detail = oDB.GetProductDetails(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));
				System.IO.File.Delete(Server.MapPath("../Upload/" + detail.ProductImg));
				System.IO.File.Delete(Server.MapPath("../Upload/" + detail.ThumbnailImg));
				if (detail.RelatedImgs!="")
				{
					string[] relatedimgs = detail.RelatedImgs.Split(',');
					for (int i=0;i<relatedimgs.Length;i++)
					{
						System.IO.File.Delete(Server.MapPath("../Upload/relatedImgs/" + relatedimgs[i].ToString()));
					}
				}
			}
			catch
			{
			}
			oDB.ChangeProductStatus(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()),-1);//删除操作实际上并不删除此记录，只是改变状态，不在商品列表中显示该商品
			ShoppingCartDB oSCDB = new ShoppingCartDB();
			oSCDB.RemoveItem(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));//如果商品已经被放在某个购物车内，则将购物车中的此商品删除
			FavoriteDB oFDB = new FavoriteDB();
			oFDB.DeleteFavoriteByProductID(int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString()));//如果商品已经标记为某个会员的收藏，则删除该标记
			CategoryDB oCDB = new CategoryDB();
			oCDB.ResetAllCategory();
			// A count of 1 means the deleted row was the only one on the page, so that page will
			// now be empty.
			if (dgProductList.Items.Count == 1 && dgProductList.CurrentPageIndex > 0)
			{
				dgProductList.CurrentPageIndex--;
			}
			SearchProducts();
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			try
			{
				// On any failure, including non-numeric input, a negative page or a page past the
				// page count, control goes to the catch, which shows a message and sends the
				// browser back.
				DataGrid dg = (DataGrid)this.FindControl(controlID.Value.Trim());
				// The text box is 1-based while CurrentPageIndex is 0-based: an input of 3 selects
				// index 2.
				dg.CurrentPageIndex = int.Parse(txtPage.Text.Trim())-1;
				SearchProducts();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}

		private void dgProductList_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{	
			ProductDB oDB = new ProductDB();
			string sKeyWord = Request.QueryString["keyword"];
			int cat=0;
			// The current filters are passed to ChangeSort along with the direction code.
			if (Request.QueryString["CatID"]!="" && Request.QueryString["CatID"]!=null)
			{
				cat = int.Parse(Request.QueryString["CatID"].Trim());
			}
			if (e.CommandName=="Down")
			{
				int proID = int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString());
				oDB.ChangeSort(proID,"D",sKeyWord,cat);
				SearchProducts();
			}
			if (e.CommandName=="Up")
			{
				int proID = int.Parse(dgProductList.DataKeys[e.Item.ItemIndex].ToString());
				oDB.ChangeSort(proID,"U",sKeyWord,cat);
				SearchProducts();
			}
		}

		/// <summary>
		/// Builds a client script for the header checkbox that copies its checked state to every
		/// row's chkItem, which must sit in cell 0.
		/// </summary>
		private void dgProductList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				//遍历每行，找到头部的checkbox为其增加javascript属性，实现可以同时选中所有
				foreach (DataGridItem myItem in dgProductList.Controls[0].Controls)
				{
					if (myItem.ItemType == ListItemType.Header)
					{
						CheckBox chk = (CheckBox)myItem.FindControl("chkAll");
						System.Text.StringBuilder strScript=new System.Text.StringBuilder("<script language='javascript'> \n");
						strScript.Append("    function checkStatus() { \n");
						strScript.Append("        var bAll = true; \n");				
						// document.all looks up each element by its client ID.
						strScript.Append("        bAll = document.all('"+chk.ClientID+"').checked; \n");
						for (int i=0;i<dgProductList.Items.Count;i++)
						{
							strScript.Append("        document.all('"+dgProductList.Items[i].Cells[0].FindControl("chkItem").ClientID+"').checked = bAll; \n"); 
						}	
						strScript.Append("    } \n");				
						strScript.Append("</script> \n");
						//开始添加
						if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
						{
							this.Page.RegisterClientScriptBlock("checkStatus",strScript.ToString());
						}
						chk.Attributes.Add("onclick","checkStatus()");
						// Only the header row needs the handler, so the scan stops once the header
						// has been found.
						return;
					}
				}
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
	}
}
