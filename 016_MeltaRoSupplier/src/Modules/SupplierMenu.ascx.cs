/*
 * A user control for the supplier menu whose code-behind does no work of its own; any menu content
 * comes from the base class or the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Supplier.Modules
{
    public class SupplierMenu : SuppControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The base OnInit has to run first so the base class can initialise before the empty
        /// designer method is called.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
    }
}
