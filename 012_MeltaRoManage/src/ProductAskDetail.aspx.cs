/*
 * Shows one product question to admins with the question right and saves the reply. On first load
 * it reads the question by the PAID query value and fills the labels, the reply box and the
 * checkbox. On submit it sends the reply, the acting admin and the checkbox state to
 * UpdateProductAsk, shows the returned message and runs Close() in the browser.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	public class ProductAskDetail : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbMemberName;
		protected System.Web.UI.WebControls.Label lbAddTime;
		protected System.Web.UI.WebControls.Label lbBody;
		protected System.Web.UI.WebControls.TextBox txtReply;
		protected System.Web.UI.WebControls.Button btnSubmit;
        public MeltaRo.Utility.ProductAskDetails detail = new MeltaRo.Utility.ProductAskDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            base.CheckPower(CurrentAdmin.Powers.PdtAsk);

            if (!IsPostBack)
            {
                MeltaRo.Utility.ProductAskDB paDB = new MeltaRo.Utility.ProductAskDB();
                // PAID must be an integer; int.Parse throws otherwise.
                detail = paDB.GetProductAskDetails(int.Parse(Request.QueryString["PAID"]));

                // The name and body are HTML-encoded because a Label writes its text as markup;
                // the reply goes into a TextBox as is.
                lbMemberName.Text = HttpUtility.HtmlEncode(detail.MemberName);
                lbAddTime.Text = detail.AddTime.ToString();
                lbBody.Text = HttpUtility.HtmlEncode(detail.Body);
                txtReply.Text = detail.Reply;
                // The checkbox mirrors IsHide, and its caption names the asker.
                cbxPass.Checked = detail.IsHide;
                cbxPass.Text = "前台只让 " + detail.MemberName + " 看到";
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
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
        /// <summary>
        /// Declared after the designer region and used by both Page_Load and btnSubmit_Click.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox cbxPass;

        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // The ID is read again from paid, defaulting to -1, because the detail field is filled
            // only on the first load and not on the postback.
            int pid = Utils.ReqIntParams("paid", -1);
            string reply = txtReply.Text;
            int replyuid = 1;
            int intReply = 1;
			bool isPass = false;
            string strResult = "操作失败";

			if(cbxPass.Checked ){
				isPass = true;
			}
            // intReply and strResult are passed by ref and come back with the procedure's outcome;
            // strResult starts as 操作失败.
            ProductAskDB.UpdateProductAsk(pid, CurrentAdmin.AdminID, CurrentAdmin.RealName, reply, replyuid, isPass, false, ref intReply, ref strResult);
            // Both outcomes show strResult and run Close(), so intReply does not change what the
            // user sees.
            if (intReply == 0)
            {
                Utils.ShowMsg2(this, strResult);
                Utils.WriteJS(this, "Close();");
            }
            else
            {
                Utils.ShowMsg2(this, strResult);
                Utils.WriteJS(this, "Close();");
            }
        }
	}
}
