/*
 * Add and edit form for phone-call records (TelaskDetail) kept through TelAskDB. The presence of a
 * TelAskID in the query string switches every handler to edit mode. On first load the form is
 * either filled from the stored record or given the current admin and time as defaults. Save
 * builds a new TelaskDetail from the fields and either adds it, reloading the empty form, or
 * updates it and writes a script that acts on the parent window.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security;
using System.Data.SqlClient;

using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Logger;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
	/// <summary>
	/// TelAsk 的摘要说明。
	/// </summary>
	public class TelAskAdd : AdminBase
	{
		

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.Label lblTitleInfo2;
		protected System.Web.UI.WebControls.TextBox txtTitle;
		protected System.Web.UI.WebControls.TextBox txtTelName;
		protected System.Web.UI.WebControls.TextBox txtTelNo;
		protected System.Web.UI.WebControls.TextBox txtAddTime;
		protected System.Web.UI.WebControls.TextBox txtQuestion;
		protected System.Web.UI.WebControls.TextBox txtAdminName;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.DropDownList ddlStatus;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnReturn;

		#region Page_Load
		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.TelAsk);

			if (!IsPostBack)
			{
				// Only the presence of TelAskID is checked here; Bind parses it with int.Parse,
				// which throws if it is not numeric.
				if(this.Request.QueryString["TelAskID"] != null)
				{
					Bind();
				}
				else
				{
					txtAdminName.Text = CurrentAdmin.AdminName;
					// Written with the current culture's default format; btnSave_Click parses it
					// back with DateTime.Parse under the same culture.
					txtAddTime.Text = System.DateTime.Now.ToString();
				}
			}
		}
		#endregion

		#region btnSave_Click
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			TelaskDetail TelAskInfo = new TelaskDetail();

            TelAskInfo.Title = txtTitle.Text.Trim();
            TelAskInfo.TelName = txtTelName.Text.Trim();
            TelAskInfo.TelNo = txtTelNo.Text.Trim();
			TelAskInfo.Question = txtQuestion.Text.Trim();
			TelAskInfo.AdminName = txtAdminName.Text.Trim();
			TelAskInfo.Remark = txtRemark.Text.Trim();
			// Index 0 maps to false and any other index to true; Bind reverses this as true to 1
			// and false to 0.
			TelAskInfo.Status = ddlStatus.SelectedIndex==0?false:true;
			// A blank time falls back to the moment of saving.
			TelAskInfo.AddTime = txtAddTime.Text.Trim()==""?System.DateTime.Now:System.DateTime.Parse(txtAddTime.Text.Trim());

			int ret;
			if(this.Request.QueryString["TelAskID"] == null)
			{
				// A result above zero counts as success; either way the browser goes back to an
				// empty TelAskAdd.aspx.
				ret = TelAskDB.AddTelAsk(TelAskInfo);
				if(ret > 0)
				{
					Response.Write(Utils.ShowMsg("添加成功"));
					Response.Write(Utils.Redirect("TelAskAdd.aspx"));
				}
				else
				{
					Response.Write(Utils.ShowMsg("添加失败"));
					Response.Write(Utils.Redirect("TelAskAdd.aspx"));
				}
			}
			else
			{
				ret = TelAskDB.UpdateTelAsk(int.Parse(this.Request.QueryString["TelAskID"]),TelAskInfo);
                if (ret > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                    // The script loads jQuery from inc/. In the parent window it shows the
                    // siblings of #frmModify except #loadingContainer, calls the parent's
                    // BindList, hides #frmModify and hides the datepicker popup.
                    Response.Write("<script type=\"text/javascript\" src=\"inc/jquery.js\"></script><script type=\"text/javascript\">$(document).ready(function(){$('#frmModify',window.parent.document).siblings(':not(\"#loadingContainer\")').show();window.parent.BindList();$('#frmModify',window.parent.document).hide();$('#ui-datepicker-div',window.parent.document).css('display','none');})</script>");
				}
				else
				{
					Response.Write(Utils.ShowMsg("修改失败"));
				}
			}
		}
		#endregion

		#region btnCancel_Click
		protected void btnCancel_Click(object sender, System.EventArgs e)
		{
			if(this.Request.QueryString["TelAskID"] == null)
			{
				Response.Redirect("TelAskAdd.aspx");
			}
			else
			{
				// Cancelling an edit reloads the same record with from=list; the id goes through
				// int.Parse first.
				Response.Redirect("TelAskAdd.aspx?from=list&TelAskID="+ int.Parse(this.Request.QueryString["TelAskID"]));
			}
		}
		#endregion

        protected void btnReturn_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("TelAsk.aspx");
        }

		#region Bind()
		private void Bind()
		{
            lblTitleInfo.Text = "修改电话记录";
            lblTitleInfo2.Text = "修改电话记录";

            int ID = int.Parse(this.Request.QueryString["TelAskID"]);

            TelaskDetail TelAskInfo = TelAskDB.GetTelAskDetail(ID);
            // If no record is found, the page shows a message and returns to TelAsk.aspx without
            // filling the fields.
            if (null == TelAskInfo)
            {
                Response.Write(Utils.ShowMsg("获取电话记录出错 ！"));
                Response.Write(Utils.Redirect("TelAsk.aspx"));
                return;
            }
            txtTitle.Text = TelAskInfo.Title;
            txtTelName.Text = TelAskInfo.TelName;
            txtTelNo.Text = TelAskInfo.TelNo;
            txtQuestion.Text = TelAskInfo.Question;
			txtAdminName.Text = TelAskInfo.AdminName;
			txtRemark.Text = TelAskInfo.Remark;
			ddlStatus.SelectedIndex=TelAskInfo.Status==true?1:0;
			txtAddTime.Text = TelAskInfo.AddTime.ToString();
		}
		#endregion
	}
}
