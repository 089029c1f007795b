/*
 * Lets an admin view, save or clear a block of code text that is kept as a single record of
 * category 8 through ADDB. On first view, Bind shows the text of the first category-8 record. If
 * no such record exists, Bind inserts one and reloads it by its new id through Bind(int). Saving
 * looks the record up again and updates its content in place.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Utility;
// 53客服系统设置
namespace MeltaRo.Manage
{
    public class _53KF : AdminBase
    {
        protected HtmlForm Form1;
        protected TextBox txtCode;
        protected Button btnSave;
        protected Button btnCancel;

        ADDB ad = new ADDB();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The text is loaded only on the first request, so a postback keeps what the admin
            // typed instead of overwriting it with the stored text.
            if (!IsPostBack)
            {
                Bind();
            }
        }
        public void Bind()
        {
            SqlDataReader dr = ad.GetADs(8);
            if (dr.HasRows)//判断是否第一次操作53客服功能
            {
               
                dr.Read();
                // Column 2 of the reader is taken as the code text, and GetString requires that
                // column to hold a string rather than DBNull.
                txtCode.Text = dr.GetString(2);//读取53客服代码
                dr.Close();
            }
            else
            {
                int id = ad.AddAD("", txtCode.Text, 0, 0, 0, 0,false, 8);//第一次操作53客服代码，首先向数据库插入一条空记录(中类ID:8)，然后调用以下方法，取得故该记录的ID
                Bind(id);
            }

        }
        /// <summary>
        /// Fills the text box from the record with the given id, so right after the insert the box
        /// shows exactly what was stored.
        /// </summary>
        public void Bind(int i)
        {
            ADDetails model = ad.GetADDetails(i);
            txtCode.Text = model.Content;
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

        }
        #endregion

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            txtCode.Text = "";//清除客服代码
            Response.Write(Utils.ShowMsg("清除成功"));
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            SqlDataReader dr = ad.GetADs(8);//判断数据库中是否已有53客服代码记录
            if (dr.HasRows)//如果有，则更新之
            {
                dr.Read();
                // Column 0 is read as the record id that UpdateAD targets, and the reader is
                // closed before the update runs.
                int id = dr.GetInt32(0);
                dr.Close();
                ad.UpdateAD(id, "", txtCode.Text, 0, 0, 0, 0, false);
            }
            // This message is written whether or not an update ran; a missing record is normally
            // avoided because Bind creates one on first view.
            Response.Write(Utils.ShowMsg("保存成功"));
        }
    }
}
