using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Entity;
using Discuz.Entity;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// MyStockReg 的摘要说明。
    /// </summary>
    public class MyStockReg : WebUIBase
    {

        #region 变量定义 * void InitializeComponent() *
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected DataGrid dgList;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //在此处放置用户代码以初始化页面
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                string strReturn;
                strReturn = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyStockReg.aspx";
                Response.Redirect("/" + ShopFolder + strReturn);
            }
            else if (!Page.IsPostBack)
            {
                BindList();
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN： 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
        }
        #endregion

        private void BindList()
        {
            int pageIndex = 0;
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "")
                pageIndex = int.Parse(Request.QueryString["Page"]);
            dgList.CurrentPageIndex = pageIndex;
            OutStockRegDB outstockreg = new OutStockRegDB();
            DataSet ds = outstockreg.GetOutStockRegs(CurrentUser.MemberID);
            dgList.DataSource = ds;
            dgList.DataBind();
        }


        protected void dgList_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            string orsregID = dgList.DataKeys[e.Item.ItemIndex].ToString();
            new MeltaRo.Utility.OutStockRegDB().DeleteOutStockReg(orsregID);
            Response.Redirect("/" + ShopFolder + "MyStockReg.aspx");
        }

        /// <summary>
        /// 翻页事件
        /// </summary>
        protected void dgList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            Response.Redirect("/" + ShopFolder + "MyStockReg.aspx?Page=" + e.NewPageIndex);
        }
    }
}
