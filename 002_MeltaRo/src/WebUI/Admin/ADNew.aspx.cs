/*
 * Admin page that edits the text of the ad record returned by ADDB.GetADs(8). On first load Bind
 * shows that record's text, creating a record when none exists. Save writes the text box back to
 * the first matching record, and Cancel clears only the text box.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// _53KF 的摘要说明。
	/// </summary>
	public class _53KF : AdminBase
	{
		

		protected System.Web.UI.WebControls.TextBox txtCode;
		protected System.Web.UI.WebControls.Button btnSave;
        
		protected System.Web.UI.WebControls.Button btnCancel;

		private ADDB ad = new ADDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
				Bind();
		}

		public void Bind()
		{
            System.Data.SqlClient.SqlDataReader reader = ad.GetADs(8);
            if (reader.HasRows)
            {
                reader.Read();
                // Column 2 of the first row is taken as the ad text.
                txtCode.Text = reader.GetString(2);
                reader.Close();
            }
            else
            {
                // With no record, one is created from the text box content, and the returned ID is
                // loaded back through Bind(int) so the box shows what was stored.
                int ADID = ad.AddAD("", txtCode.Text, 0, 0,0,0,false, 8);
                Bind(ADID);
            }			
		}

		public void Bind(int ADID)
		{
			ADDetails adDetails = new ADDetails();
			adDetails = ad.GetADDetails(ADID);
			txtCode.Text = adDetails.Content;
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Only the text box is cleared; nothing stored changes until Save.
			this.txtCode.Text="";
			Response.Write(WebUtils.ShowMsg("清除成功"));
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
            System.Data.SqlClient.SqlDataReader reader = ad.GetADs(8);
            if (reader.HasRows)
            {
                reader.Read();
                // Column 0 is taken as the record ID, and only the first row is updated.
                int id = reader.GetInt32(0);
                reader.Close();
                ad.UpdateAD(id, "", txtCode.Text, 0, 0, 0, 0, false);
            }
			Response.Write(WebUtils.ShowMsg("保存成功"));
		}
	}
}
