/*
 * Lists the articles of one category, chosen by the id query value. The page shows a category
 * sidebar with article counts, a heading with the category name, and a paged list with numbered,
 * previous and next links. Page_Load loads the system config, and BindLeftNav reads
 * config.TemplateFolder from it for its folder icons. BindNewsList reads the Page query value and
 * fetches the full article table. It pages that table in memory through a PagedDataSource and
 * fills the labels and links, with GetTotalPage doing the page count.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// NewsList 的摘要说明。
  /// </summary>
  public partial class NewsList : MeltaRo.WebUI.WebUIBase
  {
    #region Control Define
    
    protected System.Web.UI.WebControls.TextBox txtGO;
    protected System.Web.UI.WebControls.Button btnGoPage;
    protected MeltaRo.WebUI.Modules.Header Header1;
    protected MeltaRo.WebUI.Modules.NavBar NavBar1;
    protected System.Web.UI.WebControls.DataList dlNewsList;
    protected System.Web.UI.WebControls.HyperLink hplPrev;
    protected System.Web.UI.WebControls.Label lbPage;
    protected System.Web.UI.WebControls.HyperLink hplNext;
    protected System.Web.UI.WebControls.Label lblTotalPage;
    protected System.Web.UI.WebControls.Label lblCurrentPage;
    protected MeltaRo.WebUI.Modules.Helper Helper1;
    protected MeltaRo.WebUI.Modules.Footer Footer1;
    #endregion
    #region Page_Load
    protected void Page_Load(object sender, System.EventArgs e)
    {
      // 在此处放置用户代码以初始化页面
      if(!IsPostBack)
      {
        // Config is fetched here only on the first, non-postback request.
        ConfigDB confDB=new ConfigDB();
        config=confDB.GetSystemConfig();
      }
    }
    #endregion
    #region Function
    /// <summary>
    /// Builds the sidebar HTML from the reader returned by GetArticleCategorysByType(3,true), one
    /// icon and one link per row, and closes the reader after the last row.
    /// </summary>
    public string BindLeftNav()
    {
      string strNav="";
      ArticleCategoryDB newsCat=new ArticleCategoryDB();
      ArticleDB news=new ArticleDB();
      System.Data.SqlClient.SqlDataReader dr=newsCat.GetArticleCategorysByType(3,true);
      while (dr.Read())
      {
        // The row whose ArticleCategoryID equals the id query value gets the open-folder icon from
        // the current template folder, and every other row gets the closed one.
        string img=dr["ArticleCategoryID"].ToString()==Request.QueryString["id"]?"Template/"+config.TemplateFolder+"/Images/folderOpen.gif":"Template/"+config.TemplateFolder+"/Images/folderClose.gif";
        strNav+="<img src='images/empty.gif' width='0' height='1' align='absmiddle'><img src='"+img+"' align='absmiddle'>";
        // Only the exact text "True" in NewWindow opens the link in a new window.
        string target=dr["NewWindow"].ToString()=="True"?"_blank":"_self";
        // A category with no Url links back to this page filtered by its ID; otherwise the
        // category's own Url is the link.
        if (dr["Url"].ToString()=="")
        {
          strNav+="<a href='NewsList.aspx?id="+dr["ArticleCategoryID"].ToString()+"' target="+target+">"+dr["CategoryName"].ToString()+"</a>";
        }
        else
        {
          strNav+="<a href='"+dr["Url"]+"' target="+target+">"+dr["CategoryName"].ToString()+"</a>";
        }
        // Appends the category's Number column in parentheses after the link.
        strNav+="<span class='gray' style='font-family:arial;font-size:8pt'>("+dr["Number"].ToString()+")</font></span><br>"; 
      }
      dr.Close();
      return strNav;
    }
    public string GetNewsCategoryName()
    {
      
      ArticleCategoryDB newsCat=new ArticleCategoryDB();
      // int.Parse throws if the id query value is missing or not a number, so this needs a numeric
      // id.
      ArticleCategoryDetails cate = newsCat.GetArticleCategoryDetails(int.Parse(Request.QueryString["id"]));
      return "<span class=tt>"+cate.CategoryName+"</span>";
    }
    
    /// <summary>
    /// pageCount is the page size. Every article of the category is fetched at once and paged in
    /// memory.
    /// </summary>
    public void BindNewsList(int pageCount)
    {
      ArticleDB news=new ArticleDB();
      DataTable dtNews=news.GetArticlesTable("",int.Parse(Request.QueryString["id"]),3,"desc");
      if (dtNews.Rows.Count!=0)
      {
        PagedDataSource objPds = new PagedDataSource(); 
        objPds.DataSource = dtNews.DefaultView; 
        objPds.AllowPaging=true; 
        objPds.PageSize = pageCount;
        int currentpage;
        if (Request.QueryString["Page"]!=null )
        {	
          // Page is one-based in the URL, and a non-numeric value makes int.Parse throw.
          currentpage = int.Parse(Request.QueryString["Page"].Trim());	
        }	
        else 
        {
          currentpage=1;
        }
        // PagedDataSource pages are zero-based, so page 1 maps to index 0.
        objPds.CurrentPageIndex=currentpage-1;
        lblTotalPage.Text="<b>"+GetTotalPage(dtNews.Rows.Count,pageCount)+"</b> 页,<b>"+dtNews.Rows.Count.ToString()+"</b> 条文章";
        string rangeInfo="0 - 0";
        if (dtNews.Rows.Count!=0)
        {
          // Shows the row range of the current page. With 23 articles at 10 per page, page 2 gives
          // 11 - 20, and page 3 gives 21 - 23 because 30 is not below 23.
          if (currentpage*pageCount<dtNews.Rows.Count)
          {
            rangeInfo=((currentpage-1)*pageCount+1).ToString()+" - "+(currentpage*pageCount).ToString();
          }
          else
          {
            rangeInfo=((currentpage-1)*pageCount+1).ToString()+" - "+dtNews.Rows.Count;
          }
        
        }
        lblCurrentPage.Text=rangeInfo;
        string strpage="";
        for (int i=0;i<GetTotalPage(dtNews.Rows.Count,pageCount);i++)
        {
          if (i+1==currentpage)
          {
            strpage+="<b>"+(i+1).ToString()+"</b>  ";
          }
          else
          {
            // From page 5 on, links cover pages currentpage-4 to currentpage+5, so page 7 shows 3
            // to 12. Before page 5, only pages 1 to 10 are linked, and the current page is always
            // bold and unlinked.
            if (currentpage>=5)
            {
              if (i>currentpage-6 && i<currentpage+5)
              {
                strpage+="<a href='NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
              }
            }
            else
            {
              if (i<10)
              {
                strpage+="<a href='NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
              }
            }
          }
        } 
        lbPage.Text=strpage;
        // Next is set only when a later page exists and Prev only when an earlier one does, so a
        // single page leaves both links unset.
        if (objPds.IsFirstPage==true  && objPds.IsLastPage==false)
        {
          hplNext.NavigateUrl="/"+WebUIBase.ShopFolder+"NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+Convert.ToString(currentpage+1);
        }
        else if(objPds.IsFirstPage==true && objPds.IsLastPage==true)
        {
        }
        else if(objPds.IsFirstPage==false  && objPds.IsLastPage==false)
        {
          hplPrev.NavigateUrl="/"+WebUIBase.ShopFolder+"NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+Convert.ToString(currentpage-1);
          hplNext.NavigateUrl="/"+WebUIBase.ShopFolder+"NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+Convert.ToString(currentpage+1);
        }
        else 
        {
          hplPrev.NavigateUrl="/"+WebUIBase.ShopFolder+"NewsList.aspx?id="+Request.QueryString["id"]+"&Page="+Convert.ToString(currentpage-1);
        }
        
        dlNewsList.DataSource= objPds;
        dlNewsList.DataBind();
      }
      else
      {
        // With no articles the empty table is still bound so the list renders empty, and the
        // labels show zero counts.
        dlNewsList.DataSource=dtNews;
        dlNewsList.DataBind();
        lblCurrentPage.Text="0 - 0";
        lblTotalPage.Text="0页";
        lbPage.Text="<b>1</b> ";
      }
      
    }
    /// <summary>
    /// Ceiling division of count by page size: 23 and 10 give 3, 20 and 10 give 2, and 0 gives 0. A
    /// page size of zero throws DivideByZeroException.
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
  }
}
