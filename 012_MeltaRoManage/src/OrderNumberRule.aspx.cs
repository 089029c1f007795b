/*
 * Admin page for the order-number rule, which is stored as one '|'-separated record under id 1
 * holding a pattern, a time format and a serial-number digit count. The first load splits that
 * record into the three text boxes, or writes default values when the record is incomplete. Save
 * checks that the digit count is an integer, then writes all three values back to the same record.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// OrderNumberRule 的摘要说明。
	/// </summary>
	public class OrderNumberRule : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected System.Web.UI.WebControls.TextBox txtOrderNumberRule;
		protected System.Web.UI.WebControls.TextBox txtTimeFormat;
		protected System.Web.UI.WebControls.TextBox txtOrderNum;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The permission check runs on every request, including postbacks, before any config
			// is read.
			CheckPower(CurrentAdmin.Powers.OrderNumberRule);
			
			ConfigDB binDb=new ConfigDB();

				if(!IsPostBack)
				{
					string binzu= binDb.GetOrderNumberRule(1);
					string[] shuzu=binzu.Split('|');
					// All three boxes fill only when the record has at least three '|' parts; for
					// example "{Area}{Time}{Number}|yymmdd|6" gives the pattern, "yymmdd" and "6".
					if(shuzu.Length>2)
					{
						this.txtOrderNumberRule.Text=shuzu[0].ToString();
						this.txtTimeFormat.Text=shuzu[1].ToString();
						this.txtOrderNum.Text=shuzu[2].ToString();
					}
					else
					{
						// The defaults go to the database, but the boxes stay empty on this
						// request and show the values only on a later visit.
						binDb.UpdateOrderNumberRule(1,"{Area}{Time}{Number}","yymmdd",6);
					}
				}
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			ConfigDB configdb=new ConfigDB();
			try
			{
				// This parse only checks the input; text such as "6a" shows the error and returns
				// before anything is written.
				int.Parse(this.txtOrderNum.Text.Trim());
			}
			catch
			{
				Utils.ShowMsg2(this,"流水号位数填写有误");
				return;
			}
			configdb.UpdateOrderNumberRule(1,txtOrderNumberRule.Text.Trim(),txtTimeFormat.Text.Trim(),int.Parse(txtOrderNum.Text.Trim()));
			Utils.ShowMsg2(this,"设置成功");			
		}

		

	}
}
