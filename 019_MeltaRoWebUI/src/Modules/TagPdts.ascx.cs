/*
 * Lists tagged products in a user control. BindTagPdts maps a tag-type name to a TagTypeEnum value
 * and reads the CatID query value. It fetches up to topNum matching products through
 * PdtDB.GetTagPdt. The result is bound to the child control named controlName, but only if that
 * control is exactly a Repeater or a DataList; the control is then made visible.
 */
namespace MeltaRo.WebUI.Modules
{
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class TagPdts : UserControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        public void BindTagPdts(int topNum, string tagType, string controlName, bool isHomeShow)
        {
            // A missing CatID falls back to "0".
            string catid = Utils.ReqStrParams("CatID", "0");
            int tp = 0;
            // The tag name is trimmed and lower-cased first, so " Hot " maps to Hot. Any
            // unrecognised name falls through to Commend.
            switch (tagType.Trim().ToLower())
            {
                case "specialoffer":
                    tp = (int)TagTypeEnum.SpecialOffer;
                    break;
                case "hot":
                    tp = (int)TagTypeEnum.Hot;
                    break;
                case "commend":
                    tp = (int)TagTypeEnum.Commend;
                    break;
                case "clear":
                    tp = (int)TagTypeEnum.Clear;
                    break;
                case "rushbuy":
                    tp = (int)TagTypeEnum.RushBuy;
                    break;
                case "new":
                    tp = (int)TagTypeEnum.NewProduct;
                    break;
                default:
                    tp = (int)TagTypeEnum.Commend;
                    break;
            }

            DataTable dt = PdtDB.GetTagPdt(catid, tp, topNum, isHomeShow);
            // controlName must name a child of this control. Otherwise ctrl is null and the
            // GetType call below throws.
            Control ctrl = this.FindControl(controlName);
            // Matches the exact runtime type name, so a subclass of Repeater or DataList reaches
            // the default case and is left unbound.
            switch (ctrl.GetType().ToString())
            {
                case "System.Web.UI.WebControls.Repeater":
                    Repeater ctrlRepeater = (Repeater)ctrl;
                    ctrlRepeater.DataSource = dt;
                    ctrlRepeater.DataBind();
                    // Visibility is set only after binding, so a control hidden in the markup
                    // appears only once it has data.
                    ctrlRepeater.Visible = true;
                    break;
                case "System.Web.UI.WebControls.DataList":
                    DataList ctrlDataList = (DataList)ctrl;
                    ctrlDataList.DataSource = dt;
                    ctrlDataList.DataBind();
                    ctrlDataList.Visible = true;
                    break;
                default:
                    break;
            }
        }
    }
}
