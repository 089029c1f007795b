/*
 * Serves the admin page for news categories in three modes, chosen by the Action query value: a
 * grid of all categories with bulk delete and inline edit, an add form, and an edit form. On the
 * first request Page_Load picks the mode, and later postbacks go to the button and grid handlers
 * wired in InitializeComponent. The add and edit forms share the parent-category dropdown built by
 * BindCategoryList. btnSave_Click writes the form through ncDB, asks it to reorder all categories,
 * then sends the browser back to the manage view. Deletes rebuild the grid from ncDB afterwards,
 * so the rows and their DataKeys reflect the current data.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	//管理后台——新闻分类管理类
	public class NewsCategory : Page
	{
		protected Button btnDeleteUp;		//删除按钮（上）
		protected Button btnModifyUp;		//修改按钮（上）
		
		protected DataGrid dgCategoryList;	//DataGrid 控件

		protected Button btnDeleteDn;		//删除按钮（下）
		protected Button btnModifyDn;		//修改按钮（下）

		protected TextBox txtCategoryName;	//TextBox 控件，用于在 Web 窗体上显示可编辑的文本
		protected TextBox txtCategoryDesc;	//TextBox 控件，用于在 Web 窗体上显示可编辑的文本
		protected CheckBox cbxActive;		//用户可切换状态（已选中和未选中）的 CheckBox 控件。
		protected Button btnSave;			//保存按钮
		protected DropDownList ddlNewsCategories;	//从预定义的列表中选择单个项的 DropDownList 控件（下拉式列表框）
		protected Button btnBack;			//返回按钮

		
		/// <summary>
		/// One data-access instance is shared by every handler during a request; ASP.NET creates a
		/// new page object, and so a new instance, for each request.
		/// </summary>
		private NewsCategoryDB ncDB = new NewsCategoryDB();				//新闻类的数据库访问类
		/// <summary>
		/// Replaced with the loaded record in modify mode; in the other modes it stays the empty
		/// instance created here.
		/// </summary>
		private NewsCategoryDetails newsCategory = new NewsCategoryDetails();	//新闻类的数据访问类

		//******************************************************
		//方法名称：Page_Load
		//
		//功 能：
		//		对新闻分类进行判断，判断当前访问页面的类型
		//		若为"manage"，则显示新闻分类列表
		//		若为"add"，则显示出新建新闻分类界面
		//		若为"modify"，则显示出修改新闻分类界面
		//参 数 表：
		//参数名称						输入输出标志			描述
		//object sender					input				触发此事件的对象
		//EventArgs e					input				包含事件数据的 EventArgs
		//******************************************************
		private void Page_Load(object sender, EventArgs e)
		{
			// This is executed when the Web page loads
			
			//判断当前页面是否是回发,且 请求的参数是否为NULL
			if (!IsPostBack && Request.QueryString["Action"] != null)
			{
				// Trim and ToLower make the match case-insensitive, so the Action=Manage used by
				// this class's redirects matches "manage"; any other value binds nothing. Modify
				// mode needs CategoryID to be an integer, since a missing or non-numeric value
				// makes int.Parse throw before any field is filled.
				switch(Request.QueryString["Action"].Trim().ToLower())
				{
					//当前页面请求的参数为"manage"
					case "manage":
						//对新闻分类列表进行绑定
						BindNewsCategoryList();
						break;
					
					//当前页面请求的参数为"add"
					case "add":
						//使分类列表不可见
						dgCategoryList.Visible = false;
						// Only the parent dropdown is filled here; the text fields start empty for
						// a new category.
						BindCategoryList();
						break;
						
					//当前页面请求的参数为"modify"
					case "modify":
						//使分类列表不可见
						dgCategoryList.Visible = false;
						//绑定新闻分类列表
						BindCategoryList();
						//新闻分类的详细信息
						newsCategory = ncDB.GetNewsCategoryDetails(int.Parse(Request.QueryString["CategoryID"]));
						//取得新闻分类的名称
						txtCategoryName.Text = newsCategory.CategoryName;
						//取得新闻分类的描述信息
						txtCategoryDesc.Text = newsCategory.Readme;
						//取得新闻分类的活动状态
						cbxActive.Checked = newsCategory.IsActive;
						break;
				}
			}
		}
		
		//******************************************************
		//方法名称：BindNewsCategoryList
		//
		//功 能：对新闻分类列表进行绑定
		//******************************************************
		private void BindNewsCategoryList()
		{
			//获取所有新闻分类
			DataTable dtCategories = ncDB.GetSortCategories(true);
			//将所有新闻分类信息导入分类DataGrid中
			dgCategoryList.DataSource = dtCategories.DefaultView;
			//将导入的信息绑定到DataGrid中
			dgCategoryList.DataBind();
			//设置鼠标移动至DataGrid的效果
			for (int i = 0; i < dgCategoryList.Items.Count; i ++)			//依次对dgCategoryList的每一个元素定义事件处理程序
			{
				// Rows exist only after DataBind, so the hover effect is added here: each row is
				// highlighted on mouse over and given a fixed background on mouse out.
				dgCategoryList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
			//清除dtCategories中的信息	
			dtCategories.Clear();	
		}
		
		//******************************************************
		//方法名称：BindCategoryList
		//
		//功 能：		对分类信息进行绑定
		//******************************************************
		private void BindCategoryList()
		{
			//清空列表
			ddlNewsCategories.Items.Clear();
			
			//得到全部目录
			DataTable categories = ncDB.GetSortCategories(true);
			
			//加入一级分类项
			ListItem topItem = new ListItem("作为一级分类", "0");
			// Value "0" stands for no parent, so choosing this item saves the category at the top
			// level.
			ddlNewsCategories.Items.Add(topItem);
			
			// Holds the value to preselect: in add mode the CategoryID from the query, so the new
			// category goes under it, and in modify mode that category's parent from GetParentID.
			// It stays "0" when no CategoryID is given.
			string currCategory = "0";
			
			//取得当前选中的目录
			if (Request.QueryString["CategoryID"] != null)
			{
				currCategory = Request.QueryString["CategoryID"];
				
				//修改时选中其上级目录
				if (Request.QueryString["Action"] != null && Request.QueryString["Action"].Trim().ToLower() == "modify")
				{
					// Editing preselects the parent, not the category itself; otherwise an
					// unchanged save would submit the category's own ID as its parent.
					currCategory = ncDB.GetParentID(int.Parse(Request.QueryString["CategoryID"])).ToString();
				}
			}
			
			//加入目录
			for (int i = 0; i < categories.Rows.Count; i ++)
			{
				
				//按目录深度设置缩进
				string escapeChar = "";						//初始化目录缩进为空字符串
				// The Depth column sets the indent. A row with Depth 2 is shown as two full-width
				// spaces, then the branch mark, then the name, and Depth 0 gets no indent.
				for (int j = 0; j < (int)categories.Rows[i]["Depth"]; j++)	//每一级加一个缩进
				{
					escapeChar += "　";		// 全角空格
				}
				
				// The text is for display only; the value is the CategoryID, which btnSave_Click
				// parses as the parent ID.
				ListItem item = new ListItem(escapeChar + "├" + categories.Rows[i]["CategoryName"].ToString(), categories.Rows[i]["CategoryID"].ToString());
				ddlNewsCategories.Items.Add(item);
			
				//设置选中类型
				//当查询字符串的CategoryID参数不为NULL且当前目录下的类型与currCategory相等
				if (Request.QueryString["CategoryID"] != null && categories.Rows[i]["CategoryID"].ToString() == currCategory)
				{ 	
					// Selection is applied only when CategoryID is in the query; otherwise the
					// top-level item, added first, stays selected by default.
					item.Selected = true;
				}
				
			}
			
			//清除目录
			categories.Clear();		
		}
		
		//******************************************************
		//方法名称：OnInit
		//
		//功 能：   初始化
		//******************************************************
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			// 设计器支持此调用
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler and control events
			// are attached before the page raises them.
			base.OnInit(e);
		}
		
		//******************************************************
		//方法名称：InitializeComponent
		//
		//功 能：
		//		定义事件处理程序
		//******************************************************
		private void InitializeComponent()
		{    
			//事件处理程序－button delete
			this.btnDeleteUp.Click += new EventHandler(this.btnDeleteUp_Click);
			
			//事件处理程序－button modify
			this.btnModifyUp.Click += new EventHandler(this.btnModifyUp_Click);
			
			//事件处理程序－列表预呈现及删除
			this.dgCategoryList.PreRender += new System.EventHandler(this.dgCategoryList_PreRender);
			this.dgCategoryList.DeleteCommand += new DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			
			//事件处理程序－事件处理程序delete
			this.btnDeleteDn.Click += new EventHandler(this.btnDeleteDn_Click);
			this.btnModifyDn.Click += new EventHandler(this.btnModifyDn_Click);
			
			//事件处理程序－事件处理程序save
			this.btnSave.Click += new EventHandler(this.btnSave_Click);
			
			//事件处理程序－点击back按钮
			this.btnBack.Click += new EventHandler(this.btnBack_Click);
			
			//初始化页面
			this.Load += new EventHandler(this.Page_Load);
		}
		
		//******************************************************
		//方法名称：dgCategoryList_DeleteCommand
		//
		//功 能：
		//		点击删除时，执行此操作
		//参 数 表：
		//参数名称				输入输出标志			描述
		//object source		input				触发此事件的对象
		//DataGridCommandEventArgs e	input		包含事件数据的 DataGridCommandEventArgs
		//******************************************************
		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//当前删除分类的id
			int categoryID = int.Parse(dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
			
			//执行删除
			ncDB.DeleteNewsCategory(categoryID);
			
			//重新进行绑定
			BindNewsCategoryList();
		}
		
		//******************************************************
		//方法名称：btnDeleteUp_Click
		//
		//功 能：
		//		单击向上删除按钮
		//参 数 表：
		//参数名称				输入输出标志			描述
		//object sender		input				触发此事件的对象
		//EventArgs e			input				包含事件数据的 EventArgs
		//******************************************************
		private void btnDeleteUp_Click(object sender, EventArgs e)
		{
			// The upper and lower delete buttons share one routine, so both copies behave the
			// same.
			DeleteList();
		}
		
		//******************************************************
		//方法名称：btnDeleteDn_Click
		//
		//功 能：
		//		单击向下删除按钮
		//参 数 表：
		//参数名称				输入输出标志			描述
		//object sender		input				触发此事件的对象
		//EventArgs e			input				包含事件数据的 EventArgs
		//******************************************************
		private void btnDeleteDn_Click(object sender, EventArgs e)
		{
			DeleteList();
		}
		
		//******************************************************
		//方法名称：DeleteList
		//
		//功 能：删除选中的新闻分类
		//******************************************************
		private void DeleteList()
		{
			//循环判断删除列表中的每一行是否被选中
			for (int i = 0; i < dgCategoryList.Items.Count; i++)
			{
				// Retrieve the CheckBox control for the current item
				CheckBox cbx = (CheckBox)dgCategoryList.Items[i].FindControl("chkItem");
				
				//如果每一行被选中
				if (cbx.Checked)
				{
					// Get the key value for the row to be deleted
					int categoryID = int.Parse(dgCategoryList.DataKeys[i].ToString());
					
					//执行删除操作
					ncDB.DeleteNewsCategory(categoryID);
				}
			}
			
			//重新绑定
			BindNewsCategoryList();
		}
		
		//******************************************************
		//方法名称：btnModifyUp_Click
		//
		//功 能：单击向上更改按钮
		//参 数 表：
		//参数名称				输入输出标志			描述
		//object sender		input				触发此事件的对象
		//EventArgs e			input				包含事件数据的 EventArgs
		//******************************************************
		private void btnModifyUp_Click(object sender, EventArgs e)
		{
			// Both modify buttons save every visible row, not just the rows that changed.
			ModifyList();
		}
		
		//******************************************************
		//方法名称：btnModifyDn_Click
		//
		//功 能：单击向下的修改按钮
		//参 数 表：
		//参数名称				输入输出标志			描述
		//object sender		input				触发此事件的对象
		//EventArgs e			input				包含事件数据的 EventArgs
		//******************************************************
		private void btnModifyDn_Click(object sender, EventArgs e)
		{
			ModifyList();
		}
		
		//******************************************************
		//方法名称：ModifyList
		//
		//功 能：
		//		修改分类信息
		//******************************************************
		private void ModifyList()
		{
			//依次更新列表中的每一行
			for (int i = 0; i < dgCategoryList.Items.Count; i ++)
			{
				//修改后的排序文本是什么
				TextBox txtSort = (TextBox)dgCategoryList.Items[i].FindControl("txtSort");
				//修改后的名称是什么
				TextBox txtCategoryName = (TextBox)dgCategoryList.Items[i].FindControl("categoryName");
				// Each row's sort box must hold an integer: int.Parse on the trimmed text throws
				// for blank or non-numeric input, and rows before the failing one are already
				// updated. DataKeys[i] matches Items[i] because both come from the same binding.
				CheckBox cbx = (CheckBox)dgCategoryList.Items[i].FindControl("isActive");
				
				//执行更改操作，更改当前行的信息
				ncDB.UpdateNewsCategory(int.Parse(dgCategoryList.DataKeys[i].ToString()), txtCategoryName.Text, int.Parse(txtSort.Text.Trim()), cbx.Checked);
			}
			
			//重新进行绑定
			BindCategoryList();
			
		}
		
		//******************************************************
		//方法名称：btnSave_Click
		//
		//功 能：
		//		若为添加新闻分类，则将分类添加至数据库中
		//		否则，更改对应的新闻分类信息
		//参 数 表：
		//参数名称			输入输出标志		描述
		//object sender     input				指向触发此事件的对象
		//EventArgs e       input				包含事件数据的 EventArgs
		//******************************************************
		private void btnSave_Click(object sender, EventArgs e)
		{
			//当前页面请求的参数不为Null
			if (Request.QueryString["Action"] != null)
			{
				// Stays 0 when modify is requested without CategoryID, and is still passed to
				// ResetAllNewsCategories below; for add it becomes the ID that AddNewsCategory
				// returns.
				int resetCategoryID = 0;
				//当前页面请求的参数
				switch (Request.QueryString["Action"].Trim().ToLower())
				{
					//添加页面请求时
					case "add":
						//将此新类别添加到数据库
						resetCategoryID = ncDB.AddNewsCategory(txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue.Trim()), cbxActive.Checked, txtCategoryDesc.Text);
						// The parent ID comes from the dropdown, where "0" means top level.
						Response.Write(WebUtils.ShowMsg("操作已成功"));
						break;
						
					//修改页面请求时
					case "modify":
						// Without CategoryID nothing is updated and a retry message is written,
						// but the reorder and redirect below still run.
						if (Request.QueryString["CategoryID"] != null)
						{
							//当前分类的id
							int categoryID;
							categoryID = int.Parse(Request.QueryString["CategoryID"]);
							resetCategoryID = categoryID;
							
							//更新信息
							ncDB.UpdateNewsCategoryInfo(categoryID, txtCategoryName.Text, int.Parse(ddlNewsCategories.SelectedValue), cbxActive.Checked, txtCategoryDesc.Text);
							
							//写入操作已成功
							Response.Write(WebUtils.ShowMsg("操作已成功"));
						}
						else
						{
							//写入请重新操作
							Response.Write(WebUtils.ShowMsg("请重新操作"));
						}
						break;
				}
				
				//重新设定新闻分类——重排所有类别
				ncDB.ResetAllNewsCategories(resetCategoryID);
				
				//跳到新闻分类的管理界面
				Response.Write(WebUtils.Redirect("NewsCategory.aspx?Action=Manage"));
			}
		}
		
		//******************************************************
		//方法名称：	btnBack_Click
		//
		//功 能：	
		//		单击back按钮
		//参 数 表：
		//参数名称			输入输出标志		描述
		//object sender     input				指向触发此事件的对象
		//EventArgs e       input				包含事件数据的 EventArgs
		//******************************************************
		private void btnBack_Click(object sender, EventArgs e)
		{
			//回到新闻分类的管理界面
			Response.Redirect("NewsCategory.aspx?Action=Manage");
		}
		
		//******************************************************
		//方法名称：	dgCategoryList_PreRender
		//
		//功 能：	
		//		针对checkall复选框被选中的情况执行的操作
		//参 数 表：
		//参数名称			输入输出标志		描述
		//object sender     input				指向触发此事件的对象
		//EventArgs e       input				包含事件数据的 EventArgs
		//******************************************************
		private void dgCategoryList_PreRender(object sender, EventArgs e)
		{
			//异常处理语句
			try
			{
				//在dgCategoryList的所有行中查找表头行
				foreach (DataGridItem dgi in dgCategoryList.Controls[0].Controls)
				{
					// Controls[0] of the DataGrid is its inner table, whose children are the
					// header, item and footer rows; only the header row holds chkAll.
					if (dgi.ItemType == ListItemType.Header)
					{
						//得到CheckBox控件
						CheckBox cbAll = (CheckBox)dgi.FindControl("chkAll");

						// 编写JS脚本
						StringBuilder strBud = new StringBuilder("<script language='javascript'> \n");
						// The generated function copies the header checkbox state to every row
						// checkbox. It names each box by its ClientID because ASP.NET prefixes the
						// IDs of controls inside the grid.
						strBud.Append("    function checkStatus() { \n");
						strBud.Append("        var bAll = true; \n");

						// 取得全选CheckBox的状态
						strBud.Append("        bAll = document.all('" + cbAll.ClientID + "').checked; \n");

						// One statement is written per rendered row, so with 3 rows the script
						// sets three chkItem boxes. PreRender runs after any rebinding in the
						// event handlers, so the list matches the rows sent to the browser.
						for(int i =0; i < dgCategoryList.Items.Count; i ++) 
						{
							strBud.Append("        document.all('" + dgCategoryList.Items[i].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
						}

						strBud.Append("    } \n");
						strBud.Append("</script> \n");

						//创建脚本
						if (!this.Page.IsClientScriptBlockRegistered("checkStatus"))
						{
							// The block is registered under a fixed key, so it is emitted only
							// once even if PreRender runs again.
							this.Page.RegisterClientScriptBlock("checkStatus", strBud.ToString());
						}

						// 给CheckBox控件（全选）添加<onclick>事件
						cbAll.Attributes.Add("onclick", "checkStatus()");
						break;
					}
				}
			}
			catch
			{
				// Any failure while building the script, such as a header without chkAll, shows a
				// message and sends the browser back one page.
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
	}
}
