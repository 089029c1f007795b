/*
 * Manages ad categories through the Action query value. "manage" lists them; "add" and "modify"
 * hide the grid and show the form, and "modify" also loads the category named by ADCategoryID.
 * Saving requires both fields, adds or updates, then returns to the manage list. Both delete paths
 * remove a category's ads through ADDB before the category itself, and both refuse category 1.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Utility;


	/// <summary>
	///ADの類別の管理のページです
	/// </summary>
	public class ADCategory : AdminBase
	{
		private ADCategoryDB adcDB = new ADCategoryDB();

		protected System.Web.UI.WebControls.Button btnDeleteUp;
		protected System.Web.UI.WebControls.DataGrid dgCategoryList;
		protected System.Web.UI.WebControls.TextBox txtCategoryName;
		protected System.Web.UI.WebControls.TextBox txtCategoryDesc;

		/// <summary>
		/// Holds the details loaded for "modify"; it is refilled on each such request and not read
		/// on postback.
		/// </summary>
		private ADCategoryDetails adDetails=new ADCategoryDetails();
	
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnBack;


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack && Request.QueryString["Action"]!=null)
			{
				// Trimmed and lower-cased, so "Manage" and " manage" both match; an unknown value
				// binds nothing.
				switch(Request.QueryString["Action"].Trim().ToLower())
				{
					case "manage":
						BindADCategoryList();
						break;
					case "add":
						this.dgCategoryList.Visible=false;
						break;
					case "modify":
						this.dgCategoryList.Visible=false;
						// Throws if ADCategoryID is missing or not numeric.
						adDetails=adcDB.GetADCategoryDetails(int.Parse(Request.QueryString["ADCategoryID"]));
						txtCategoryName.Text=adDetails.ADCategoryName;
						txtCategoryDesc.Text=adDetails.ADCategoryDesc;
						break;
				}
			}
		}

		
		/// <summary>
		///広告の類別のリスト
		/// </summary>
		private void BindADCategoryList()
		{
			SqlDataReader reader=adcDB.GetADCategorys();	
			dgCategoryList.DataSource=reader;
			dgCategoryList.DataBind();
			reader.Close();

			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				dgCategoryList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgCategoryList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
			this.btnDeleteUp.Click += new System.EventHandler(this.btnDeleteUp_Click);
			this.dgCategoryList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCategoryList_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnDeleteUp_Click(object sender, System.EventArgs e)
		{
			// DataKeys and Items share the grid's row order, so index i gives the key of the row
			// whose checkbox is read.
			for(int i=0;i<dgCategoryList.Items.Count;i++)
			{
				CheckBox cb=(CheckBox)dgCategoryList.Items[i].FindControl("chkItem");
				if(cb.Checked==true)
				{
					
					int ADCategoryID=int.Parse(this.dgCategoryList.DataKeys[i].ToString());
                    // Category 1 only triggers the message; the loop goes on deleting the other
                    // checked rows.
                    if(ADCategoryID==1) WebUtils.ShowMsg2(this,"该类别不能删除");
					else
					{
						ADDB addb=new ADDB();
						// The ads in the category are deleted first, then the category row.
						addb.DeleteADByADCategoryID(ADCategoryID);
						adcDB.DeleteADCategory(ADCategoryID);
					}
				}
			}
			// Rebinds so that removed rows vanish and DataKeys match the new list.
			BindADCategoryList();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (Request.QueryString["Action"]!=null) 
			{
				// Both fields are required, and whitespace-only input counts as empty.
				if(this.txtCategoryName.Text.Trim()==""||this.txtCategoryDesc.Text.Trim()=="")
					WebUtils.ShowMsg2(this,"带星号为必填项");
				else
				{
					switch(Request.QueryString["Action"].Trim().ToLower())
					{
						case "add":
							adcDB.AddADCategory(txtCategoryName.Text,txtCategoryDesc.Text);
							WebUtils.ShowMsg2(this,"操作已成功");
							break;
							
						case "modify":
							if(Request.QueryString["ADCategoryID"]!=null)
							{
								int ADCategoryID=int.Parse(Request.QueryString["ADCategoryID"]);
								adcDB.UpdateADCategory(ADCategoryID,txtCategoryName.Text,txtCategoryDesc.Text);
								WebUtils.ShowMsg2(this,"操作已成功");
							}
							else
								WebUtils.ShowMsg2(this,"请重新操作");
							break;
					}
					// Written after the switch, so it runs for every action. That includes the
					// "modify" case without an ADCategoryID, which only shows a retry message.
					Response.Write(WebUtils.Redirect("ADCategory.aspx?Action=Manage"));
				}
			}
			

		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ADCategory.aspx?Action=Manage");
		}

		private void dgCategoryList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// e.Item.ItemIndex picks the clicked row's key; the refusal for category 1 is the same
			// as in btnDeleteUp_Click.
			int ADCategoryID=int.Parse(this.dgCategoryList.DataKeys[e.Item.ItemIndex].ToString());
            if(ADCategoryID==1) WebUtils.ShowMsg2(this,"该类别不能删除");
			else
			{
				ADDB addb=new ADDB();
				addb.DeleteADByADCategoryID(ADCategoryID);
				adcDB.DeleteADCategory(ADCategoryID);
				BindADCategoryList();
			}
		}
	}
}
