/*
 * Serves a mini shopping cart whose Page_Load does nothing; the helpers do all the work. Each call
 * creates a fresh ShoppingCartDB and finds the current cart id with GetShoppingCartId. It then
 * returns either the total quantity or the total price as a string.
 */
using System;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// frmSmallCart 的摘要说明。
	/// </summary>
	public class frmSmallCart : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		//获取小型购物车内商品总数量
		public string GetTotalQuantity()
		{
			MeltaRo.Utility.ShoppingCartDB myCart=new MeltaRo.Utility.ShoppingCartDB();
			string shoppingCartId=myCart.GetShoppingCartId();
			return myCart.GetTotalQuantity(shoppingCartId).ToString();
		}
		//获取小型购物车内商品总金额
		public string GetTotal()
		{
			MeltaRo.Utility.ShoppingCartDB myCart=new MeltaRo.Utility.ShoppingCartDB();
			string shoppingCartId=myCart.GetShoppingCartId();
            // The f2 format rounds to two decimals using the thread's culture, so 12.5 becomes
            // "12.50".
            return string.Format("{0:f2}", myCart.GetTotalPrice(shoppingCartId));
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
