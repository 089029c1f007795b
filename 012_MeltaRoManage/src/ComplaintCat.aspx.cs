/*
 * Admin page for complaint categories, with its mode chosen by the Action query value. "Add" shows
 * an empty form, "Modify" fills the name from the record given by CCID, and "Manage" lists every
 * category in a grid that allows deletion. Saving adds a category when CCID is absent and updates
 * that category otherwise, then returns to the manage list. Deleting removes the clicked row's key
 * and binds the list again.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
	public class ComplaintCat : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.DataGrid dgList;
		private ComplaintCatDB ccDB = new ComplaintCatDB();
		
		//页面加载
		protected void Page_Load(object sender, System.EventArgs e)
        {
            // The permission check runs on every request, postbacks included, before any mode
            // handling.
            CheckPower(CurrentAdmin.Powers.Complaint);
            if (!IsPostBack)
            {
                switch (Request.QueryString["Action"])
                {
                    case "Add":
                        lbTitle.Text = "添加投诉类别";
                        break;
                    case "Modify":
                        lbTitle.Text = "修改投诉类别";
                        // In Modify mode CCID must be present and an integer, because int.Parse
                        // throws on a missing or non-numeric value.
                        txtName.Text = ccDB.GetComplaintCatDetails(int.Parse(Request.QueryString["CCID"])).CatName;
                        break;
                    case "Manage":
                        lbTitle.Text = "管理投诉类别";
                        BindList();
                        break;
                }
            }
		}

		private void BindList()	//数据绑定
		{
			// The reader is bound straight to the grid and closed right after DataBind, so its
			// rows are read only once, while binding.
			SqlDataReader sdr = ccDB.GetComplaintCats();
			dgList.DataSource = sdr;
			dgList.DataBind();
			sdr.Close();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			//判断
			if(txtName.Text.Trim() == "")
			{
				Utils.ShowMsg2(this, "请填写投诉类别名称");
                return;
            }

            //操作数据库
            int result = 0;
            // Whether CCID is present, not the Action value, decides between adding and updating.
            if (Request.QueryString["CCID"] == null)
            {
                result = ccDB.AddComplaintCat(txtName.Text);
                // A result of 0 or less shows no message at all.
                if (result > 0) Utils.ShowMsg2(this, "添加成功"); 
            }
            else
            {
                result = ccDB.UpdateComplaintCat(int.Parse(Request.QueryString["CCID"]), txtName.Text);
                if (result > 0)
                {
                    // After a successful update, a message and a redirect to the manage view are
                    // both written to the response.
                    Response.Write(Utils.ShowMsg("修改成功"));
                    Response.Write(Utils.Redirect("ComplaintCat.aspx?Action=Manage"));
                }
            }
		}
		
        #region 删除
		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys is indexed by the clicked row's position on the current page to get the
			// category ID. The grid is then bound again without that row.
			ccDB.DeleteComplaintCat(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			BindList();
		}
        #endregion
    }
}
