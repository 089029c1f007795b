/*
 * Edits a code snippet stored as the content of the first ad of type 8 that ADDB returns. Load
 * shows it and creates an empty type-8 ad if none exists. Save writes the text box into that ad,
 * and Cancel only clears the box without saving.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// WQKF 的摘要说明。
	/// </summary>
	public class WQKF : MeltaRo.Utility.AdminBase
	{

		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		private ADDB ad = new ADDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{			
				Bind();
			}
		}

		public void Bind()
		{
			// Column 2 is read as the content here and column 0 as the id in btnSave_Click, so
			// both depend on the column order of GetADs.
			SqlDataReader dr = ad.GetADs(8);
			if(dr.HasRows)
			{
				dr.Read();
				txtCode.Text = dr.GetString(2);
				dr.Close();
			}
			else
			{
				// On first load txtCode is still empty, so the new ad starts with empty content,
				// and Bind(int) then shows it.
				int Ad_ID = ad.AddAD("", txtCode.Text,0,0,0,0,false,8);
				Bind(Ad_ID);
			}
		}

		public void Bind(int i)
		{
			ADDetails Ad_Details = ad.GetADDetails(i);
			txtCode.Text = Ad_Details.Content;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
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

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			txtCode.Text = "";
			Response.Write(WebUtils.ShowMsg("清除成功"));
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			SqlDataReader dr = ad.GetADs(8);
			if(dr.HasRows)
			{
				dr.Read();
				int Ad_ID = dr.GetInt32(0);
				dr.Close();
				// When no type-8 ad exists nothing is written, but the saved alert is still shown.
				ad.UpdateAD(Ad_ID,"",txtCode.Text,0,0,0,0,false);
			}
			Response.Write(WebUtils.ShowMsg("保存成功"));
		}

		
	}
}
