/*
 * Shows the promotion bundle list with server-side paging, plus breadcrumb, cart total and image
 * sizing helpers. Page_Load turns on output caching tied to a dependency file when config.UseCache
 * is set, and looks up the category name from CatID. It also shows an ad script when IsLicensed
 * returns false. BindProductList asks ProductDB for the requested page and the total row count. It
 * builds the numbered links through getUrl and the pager text through GetTotalPage and the
 * ProductPagerFormat resource.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// PackageList 的摘要说明。
	/// </summary>
	public partial class PackageList : MeltaRo.WebUI.WebUIBase
	{
		#region Control Define
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.SmallCart SmallCart1;
		protected MeltaRo.WebUI.Modules.LeftNavTop2Level LeftNavTop2Level1;
		protected MeltaRo.WebUI.Modules.BrandTopSale BrandTopSale1;
		protected System.Web.UI.WebControls.Literal ltrAD;
		protected System.Web.UI.WebControls.DataList dlSubCatList;
		protected System.Web.UI.WebControls.DataList dlProducts1;
		protected System.Web.UI.WebControls.DataList dlProducts2;
		protected System.Web.UI.WebControls.DataList dlProducts3;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
    protected System.Web.UI.WebControls.Label lbPage;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
    protected MeltaRo.WebUI.Modules.Footer Footer1;
    protected System.Web.UI.WebControls.DataList dlNavList;
    protected System.Web.UI.WebControls.DataList dlProducts;
    protected System.Web.UI.WebControls.HyperLink hplPrev;
    protected System.Web.UI.WebControls.HyperLink hplNext;
    protected System.Web.UI.WebControls.Label lblTotalPage;
    protected System.Web.UI.WebControls.Label lblCurrentPage;
    protected System.Web.UI.HtmlControls.HtmlForm Form1;
    protected System.Web.UI.WebControls.TextBox txtGOPage;
    protected System.Web.UI.WebControls.Button btnGo;
    #endregion
    #region Property Define
    
    /// <summary>
    /// Set by Page_Load from the CatID category, and left empty when CatID is absent.
    /// </summary>
    public string categoryname="";
    #endregion
    #region Page_Load
    protected void Page_Load(object sender, System.EventArgs e)
    {
      // 在此处放置用户代码以初始化页面
      if(config.UseCache)
      {
       // The cached page is dropped when allpages.txt under the CachePath setting changes, and
       // otherwise expires after config.CacheTime seconds. Forward slashes become backslashes for
       // a Windows file path.
       string  path = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt"; 
        Response.AddFileDependency(path.Replace("/", "\\")); 
        Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
        Response.Cache.SetCacheability(HttpCacheability.Public); 
        // Keeps the cached copy valid until expiry, even when a client sends no-cache headers.
        Response.Cache.SetValidUntilExpires(true);
      }
      if(!IsPostBack)
      {       
        if(Request.QueryString["CatID"]!=null && Request.QueryString["CatID"]!="" )
        {
          
          int cate=0;
          // Any failure, whether a non-numeric CatID or an error from the lookup, redirects to
          // this page with no query string.
          try
          {
            cate=Int32.Parse(Request.QueryString["CatID"]);
            CategoryDB cagtory=new CategoryDB();
            categoryname=cagtory.GetCategoryName(cate);
          }
          catch
          {
            Response.Redirect("PackageList.aspx");
          }       
          
        }
       
        // Unlicensed installs get an ad script whose query carries the ad type, the URL-encoded
        // template folder, the page kind "list" and the current URL.
        if(this.IsLicensed()==false)
        {
          ltrAD.Visible=true;
          ConfigDB cf=new ConfigDB();
          int t=cf.GetMeltaRoADType();
          string tf=cf.GetTemplateFolder();
          ltrAD.Text="<script src=\"http://www.shop-vendor.example/MeltaRoAD.aspx?t="+t+"&tf="+Server.UrlEncode(tf)+"&p=list&u="+Request.Url+"\" type=\"text/javascript\"></script>";
        }
        else
        {
          ltrAD.Visible=false;
        }
      }
    }
    #endregion	

    #region Function
    public string GetCurrentPosition()
    {
      string position;
      position="<a href=\"/"+WebUIBase.ShopFolder+"Default.aspx\">"+GetResourceString("Home")+"</a>";
        position+="&nbsp;&gt;&nbsp;"+GetResourceString("PromotionBundle")+"";
      return position;
    }
    /// <summary>
    /// count is the page size. Only the requested page is fetched, and TotalNumber is filled by
    /// reference with the total number of bundles, so the paging math uses TotalNumber rather than
    /// the row count.
    /// </summary>
    public void BindProductList(int count)
    {
      
      int pageCount=count;
      string rangeInfo="0 - 0";
      int currentpage=1;
      // A missing, empty or "0" Page value means page 1, and any other non-numeric value makes
      // int.Parse throw.
      if ( Request.QueryString["Page"] != null && Request.QueryString["Page"]!="" && Request.QueryString["Page"]!="0")
      {	
        currentpage = int.Parse(Request.QueryString["Page"].Trim());	
      }	
      ProductDB product=new ProductDB();
      int TotalNumber=0;
      DataTable dtProduct=product.GetPackageProductsTable(currentpage,pageCount,ref TotalNumber);
      int totalPage=this.GetTotalPage(TotalNumber,pageCount);
      if (dtProduct.Rows.Count!=0)
      {
        // A page past the last one writes a message and a client redirect to the list page.
        // Response.Write does not stop the request, so the binding below still runs.
        if (currentpage>totalPage)
        {
          Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
          Response.Write(Utils.Redirect("/"+WebUIBase.ShopFolder+"PackageList."+this.config.html));
        }
        // CurrentPageIndex stays at 0, so the data source shows the returned rows, which are
        // already the requested page.
        PagedDataSource objPds = new PagedDataSource(); 
        objPds.DataSource = dtProduct.DefaultView; 
        objPds.AllowPaging=true; 
        objPds.PageSize = pageCount;
        if (dtProduct.Rows.Count!=0)
        {
          
          // With 23 bundles at 10 per page, page 2 gives 11 - 20 and page 3 gives 21 - 23.
          if (currentpage*pageCount<TotalNumber)
          {
            rangeInfo=((currentpage-1)*pageCount+1).ToString()+" - "+(currentpage*pageCount).ToString();
          }
          else
          {
            rangeInfo=((currentpage-1)*pageCount+1).ToString()+" - "+TotalNumber;
          }
        }
        string strpage="";
        for (int i=0;i<totalPage;i++)
        {
          if (i+1==currentpage)
          {
            strpage+="<b>"+(i+1).ToString()+"</b>  ";
          }
          else
          {
            // From page 3 on, links cover pages currentpage-2 to currentpage+2, so page 5 shows 3
            // to 7. Before page 3, pages 1 to 5 are linked.
            if (currentpage>=3)
            {
              if (i>currentpage-4 && i<currentpage+2)
              {
                strpage+="<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";
              }
            }
            else
            {
              if (i<5)
              {
                strpage+="<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";
              }
            }
          }
        } 
        lbPage.Text=strpage;
        dlProducts.DataSource= objPds;
        dlProducts.DataBind();
      }
      else
      {
        dlProducts.DataSource=dtProduct;
        dlProducts.DataBind();
        lbPage.Text="<b>1</b> ";
      }
      // The current and total page numbers are wrapped in spans with ids curpage and totalpage.
      // The ProductPagerFormat resource takes current page, total pages, range and total count in
      // that order.
      lblPagerInfo.Text=string.Format(GetResourceString("ProductPagerFormat"),"<span id=\"curpage\">"+currentpage+"</span>","<span id=\"totalpage\">"+totalPage+"</span>",rangeInfo,TotalNumber.ToString());

    }
    /// <summary>
    /// Ceiling division, so 23 items at 10 per page give 3 pages; a page size of 0 throws
    /// DivideByZeroException.
    /// </summary>
    private int GetTotalPage(int count,int page)
    {
      int totalPage;
      int Num=count%page;
      if (Num==0)
      {
        totalPage=count/page;
      }
      else
      {
        totalPage=count/page+1;
      }
      return totalPage;
    }
    public string GetTotalQuantity()
    {
      ShoppingCartDB scart=new ShoppingCartDB();
      string CartID=scart.GetShoppingCartId();
      return scart.GetTotalQuantity(CartID).ToString();
    }
    /// <summary>
    /// Formats the cart total with two decimals, so 12.5 becomes 12.50.
    /// </summary>
    public string GetTotal()
    {
      ShoppingCartDB scart=new ShoppingCartDB();
      string CartID=scart.GetShoppingCartId();
      return String.Format("{0:f2}",scart.GetTotalPrice(CartID));
    }
    /// <summary>
    /// Returns the width (type 1) or height (any other type) that fits the image in upload/ inside
    /// a width by height box at its own ratio. A 400 by 300 image in a 200 by 100 box first becomes
    /// 200 by 150, then, being too tall, 133 by 100 with integer division. A smaller image keeps
    /// its own size.
    /// </summary>
    public string GetStyle(string pic,int type,int width,int height)
    {
      string stype="";
      int t=height;
      int u=width;
      // If the file can't be loaded, the empty catch leaves the requested width and height as the
      // result.
      try
      {
        string path="upload/";
        System.Drawing.Image ImagePath = System.Drawing.Image.FromFile(Server.MapPath(path)+pic);
        int h = ImagePath.Height;
        int w = ImagePath.Width;
        // The image is disposed right after its size is read, so the file is not held open.
        ImagePath.Dispose();
        if (w>width)
        {
          t=h*width/w;
          u=width;
        }
        else
        {
          u=w;
          t=h;
        }
        if (t>height)
        {
          // Width is recomputed from the original size rather than the width-scaled one, so the
          // result keeps the image's ratio.
          u=w*height/h;
          t=height;
        }
      }
      catch
      {
      }
      if (type==1)
      {
        stype=u.ToString();
      }
      else
      {
        stype=t.ToString();
      }
      return stype;
    }
    #endregion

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

    }
    #endregion

    #region Method
    /// <summary>
    /// Maps sort codes 1 to 7 to an ORDER BY fragment with a leading space, ready to append to a
    /// query. Codes 5 and 7 give the same order, and any other value gives an empty string.
    /// </summary>
    private string getSort(string sort)
    {
      string orderBy="";
      switch (sort)
      {
        case "1":
        {
          orderBy=" Order By Sort DESC";
          break;
        }
        case "2":
        {
          orderBy=" Order By AddTime DESC";
          break;
        }
        case "3":
        {
          orderBy=" Order By MemberPrice ASC";
          break;
        }
        case "4":
        {
          orderBy=" Order By MemberPrice DESC";
          break;
        }
        case "5":
        {
          orderBy=" Order By AddTime ASC";
          break;
        }
        case "6":
        {
          orderBy=" Order By SaleNum DESC, Sort DESC";
          break;
        }
        case "7":
        {
          orderBy=" Order By AddTime ASC";
          break;
        }
        default:
        {
          orderBy="";
          break;
        }
      }
      return orderBy;
    }
    /// <summary>
    /// Builds a link to this page. Type 1 with a page value sets page to that value, and type 2
    /// resets to page 1. Anything else, including type 1 with an empty value, keeps the current
    /// page query value. Each parameter ends with '&amp;', and '?' is added only when there is one,
    /// so getUrl(1,"3") gives the ShopFolder path followed by PackageList.aspx?page=3&amp;.
    /// </summary>
    public string getUrl(int type,string temp)
    {

      string Url="/"+WebUIBase.ShopFolder+"PackageList.aspx";
      string query="";
      if (type==1 && temp!="")
      {
        query+="page="+temp+"&";      
      }
      else if (type==2)
      {
        query+="page=1&";
      }
      else
      {
        query+=Request.QueryString["page"]==null?"":"page="+Request.QueryString["page"]+"&";
      }     
      Url+=query==""?"":"?"+query;
      return Url;
    }
  
    #endregion

  
   
  }
}
