/*
 * Lists gift applications in the dgList grid from GiftOrderDB.GetDSGiftOrders, with paging and
 * deletion, for admins holding the GiftApply power. The grid events are wired in
 * InitializeComponent, and each handler rebinds through BindList, because the grid keeps no rows
 * between requests. GetContent turns a gift-ID list into display names.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using MeltaRo.Interface;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public partial class GiftApply : AdminBase
    {
        /// <summary>
        /// A new instance is created for each request, and the grid handlers share it.
        /// </summary>
        GiftOrderDB giftOrderDB = new GiftOrderDB();
        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckPower(this.CurrentAdmin.Powers.GiftApply);
            if (!IsPostBack)
            {
                BindList();
            }
        }

        /// <summary>
        /// Every change of page or data has to call this again, since the grid is bound only on the
        /// first load.
        /// </summary>
        private void BindList() {
            this.dgList.DataSource = this.giftOrderDB.GetDSGiftOrders();
            this.dgList.DataBind();
        }

        /// <summary>
        /// 获取赠品信息
        /// </summary>
        /// <param name="giftOrderID"></param>
        public string GetContent(string giftOrderID,string gifts) 
        {
            // For example, gifts "3,7" yields "name3<br>name7<br>", with one GiftDB lookup per ID.
            // An empty or non-numeric piece makes int.Parse throw.
            string giftNames = "";
            string sIds = gifts;
            string[] iSplit = sIds.Split(",".ToCharArray());
            for (int i = 0; i < iSplit.Length; i++)
            {
                GiftDB gift = new GiftDB();
                MeltaRo.Entity.GiftDetail dGift = GiftDB.GetGiftDetail(int.Parse(iSplit[i].ToString()));
                giftNames += dGift.GiftName + "<br>";
            }
            return giftNames;
        }

        #region Web Form 设计器生成的代码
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
            this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
            this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
        }
        #endregion


        //删除申请
        protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The order's items are removed first, then the order itself; both calls use the same
            // DataKeys entry for the clicked row.
            giftOrderDB.DeleteGiftOrderItem(int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString()));
            giftOrderDB.DeleteGiftOrder(int.Parse(this.dgList.DataKeys[e.Item.ItemIndex].ToString()));
            this.BindList();
        }

        protected void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The page index must be set before rebinding, or the grid would redraw the old page.
            this.dgList.CurrentPageIndex = e.NewPageIndex;
            this.BindList();
        }
    }
}
