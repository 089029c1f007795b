/*
 * User control behind a small cart summary. Each helper creates its own ShoppingCartDB, asks it
 * for the current cart id and returns a display string. As a result, every call from the markup
 * queries the cart store separately.
 */
using System;

using System.Web.UI.WebControls;

using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
  /// <summary>
  /// Summary description for MySmallCart.
  /// </summary>
  public class SmallCart : UserControlBase
  {
    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// The total quantity is returned as a plain integer string for direct output.
    /// </summary>
    public string GetTotalQuantity()
    {
      ShoppingCartDB shopCart = new ShoppingCartDB();
      string shoppingCartID = shopCart.GetShoppingCartId();
      return shopCart.GetTotalQuantity(shoppingCartID).ToString();
    }

    public string GetTotal()
    {
      ShoppingCartDB shopCart = new ShoppingCartDB();
      string shoppingCartID = shopCart.GetShoppingCartId();
      // The f2 format always shows two decimals, for example 12.5 becomes "12.50", using the
      // current culture's decimal separator.
      return string.Format("{0:f2}", shopCart.GetTotalPrice(shoppingCartID));
    }

    #region Designer Generated Code

    /// <summary>
    /// Raise the Init event.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: This call is required by the ASP+ Designer.
      //
      base.OnInit(e);
      InitializeComponent();
    }

    /// <summary>
    /// Designer generated code.
    /// </summary>
    private void InitializeComponent()
    {
    }

    #endregion Designer Generated Code
  }
}
