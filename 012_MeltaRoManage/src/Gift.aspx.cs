/*
 * Lists gifts in a paged grid for admins who hold the gift permission, and deletes a gift from a
 * grid row. The grid is filled from GiftDB.GetDSGifts on the first load, after each page change
 * and after a successful delete.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
namespace MeltaRo.Manage
{
    public class Gift : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgList;

        private GiftDB giftDB = new GiftDB();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Gift);
            if (!IsPostBack)
            {
                Bind();
            }
        }
        private void Bind()
        {
            dgList.DataSource = GiftDB.GetDSGifts();
            dgList.DataBind();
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
            this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
        }
        #endregion

        /// <summary>
        /// 删除信息
        /// </summary>
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // success starts at 1, a failure value, so the failure branch runs unless DeleteGift
            // sets it to 0.
            int success = 1;
            string msg = "";
            GiftDB.DeleteGift(Int32.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()), ref success, ref msg);

            // On 0 the message is shown and the grid is bound again in place. Otherwise the
            // message is shown and a redirect to Gift.aspx is written, which reloads the list.
            if (success == 0)
            {   //成功
                Utils.ShowMsg2(this, msg);
                Bind();  //重新绑定
            }
            else
            {   //失败
                Utils.ShowMsg2(this, msg);
                Response.Write(Utils.Redirect("Gift.aspx"));
            }
        }


        /// <summary>
        /// 翻页事件
        /// </summary>		
        protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Setting CurrentPageIndex alone does not redraw a DataGrid. Bind must run after it so
            // the rows of the new page are shown.
            dgList.CurrentPageIndex = e.NewPageIndex;
            Bind();
        }
    }
}
