/*
 * User control that fills a Repeater or DataList with tagged products from one category. The
 * category is chosen by position in config.ShowSort, a '|'-separated list of category codes.
 * BindCustomProductList maps a tag keyword to a TagTypeEnum value, loads the category into the
 * public category field and binds PdtDB.GetTagPdt rows to the named child control. getCategoryName
 * reads the same list slot and also sets categoryAD as a side effect. GetProductName and BindCatAD
 * are small display helpers for the markup.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;

using System.Data;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
  /// <summary>
  /// Summary description for CustomProducts.
  /// </summary>
  public class CustomProducts : UserControlBase
  {
    protected DataList dlCustomProductts;
    public string categoryAD = "";
    public string logo = "";
    public CategoryDetails category = new CategoryDetails();

    protected void Page_Load(object sender, System.EventArgs e)
    {
    }

    public void BindCustomProductList(int No, int topNum, string controlName, string tagType, bool isHomeShow)
    {
      string[] strAry = config.ShowSort.ToString().Split('|');
      string strCateCode = "0";
      // No is 1-based: No = 2 with ShowSort "5|9|12" selects "9". No = 0 (i = -1), a position past
      // the end or an empty slot leaves the code "0".
      int i = No - 1;
      if (i != -1 && i < strAry.Length && strAry[i] != "")
      {
        strCateCode = strAry[i];
      }

      int tagID = 0;
      // Matching ignores case and surrounding spaces. Any unknown keyword falls back to Commend,
      // the same as "commend".
      switch (tagType.Trim().ToLower())
      {
        case "specialoffer":
          tagID = (int)TagTypeEnum.SpecialOffer;
          break;

        case "hot":
          tagID = (int)TagTypeEnum.Hot;
          break;

        case "commend":
          tagID = (int)TagTypeEnum.Commend;
          break;

        case "clear":
          tagID = (int)TagTypeEnum.Clear;
          break;

        case "rushbuy":
          tagID = (int)TagTypeEnum.RushBuy;
          break;

        case "new":
          tagID = (int)TagTypeEnum.NewProduct;
          break;

        default:
          tagID = (int)TagTypeEnum.Commend;
          break;
      }
      // If controlName is not found, ctl is null and the GetType call below throws.
      Control ctl = this.FindControl(controlName);
      CategoryDB cat = new CategoryDB();
      // int.Parse throws when the chosen ShowSort slot is not a number.
      category = cat.GetCategoryDetails(int.Parse(strCateCode));
      DataTable dt = PdtDB.GetTagPdt(strCateCode, tagID, topNum, isHomeShow);
      // Dispatch is on the exact runtime type name, so a control of any other type, including a
      // subclass of Repeater or DataList, is left unbound.
      switch (ctl.GetType().ToString())
      {
        case "System.Web.UI.WebControls.Repeater":
          Repeater rpt = (Repeater)ctl;

          rpt.DataSource = dt;
          rpt.DataBind();
          rpt.Visible = true;
          break;

        case "System.Web.UI.WebControls.DataList":
          DataList dl = (DataList)ctl;
          dl.DataSource = dt;
          dl.DataBind();
          dl.Visible = true;
          break;
      }
    }

    public string GetProductName(string name, int nameLength)
    {
      // Example: name "ABCDEFG" with nameLength 4 → Remove(4, 3) keeps "ABCD", giving "ABCD...".
      // Names no longer than the limit come back unchanged.
      if (name.Length > nameLength)
      {
        name = name.Remove(nameLength, name.Length - nameLength) + "...";
      }
      return name;
    }

    public string getCategoryName(int No, int sort)
    {
      string retvalue = "";
      string[] strAry = config.ShowSort.Split('|');
      int iType = 0;
      int i = No - 1;
      // This uses the same 1-based slot rule as BindCustomProductList. When no category is loaded,
      // the method returns "" and categoryAD keeps its previous value.
      if (i != -1 && i < strAry.Length && strAry[i] != "")
      {
        iType = int.Parse(strAry[i]);
        CategoryDB cat = new CategoryDB();
        CategoryDetails catdet = cat.GetCategoryDetails(iType);
        if (catdet != null)
        {
          categoryAD = catdet.ProductAd;
          // sort picks the field: 1 for the id, 2 for the name, 3 for the logo. Any other value
          // returns "" but still updates categoryAD.
          if (sort == 1)
          {
            retvalue = catdet.CategoryID.ToString();
          }
          else if (sort == 2)
            retvalue = catdet.Name;
          else if (sort == 3)
            retvalue = catdet.Logo;
        }
      }
      return retvalue;
    }

    public string BindCatAD(int catID)
    {
      CategoryDB cDB = new CategoryDB();
      string cAD = cDB.GetProductAD(catID);

      return cAD;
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
