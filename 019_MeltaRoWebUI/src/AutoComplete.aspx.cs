/*
 * Answers a raw POST whose whole body is treated as a product-name fragment. The body is read as
 * UTF-8 text and passed to ProductDB.GetProductNameByAjax. Whatever string that returns is written
 * back as the whole response. An empty body gets a message script instead of a lookup.
 */
using System;
using System.IO;
using System.Text;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// AutoComplete 的摘要说明。
  /// </summary>
  public class AutoComplete : System.Web.UI.Page
  {
    protected System.Web.UI.HtmlControls.HtmlForm Form1;

    protected void Page_Load(object sender, System.EventArgs e)
    {
      string pname = GetInput();
      if (pname == "")
      {
        Response.Write(Utils.ShowMsg("非法调用！"));
        return;
      }
      Response.Write(GetProductName(pname));
      // Response.End stops page processing here, so none of the page's markup follows the lookup
      // result.
      Response.End();
    }

    /// <summary>
    /// 获取post数据
    /// </summary>
    /// <returns></returns>
    private string GetInput()
    {
      Stream s = Request.InputStream;
      int count = 0;
      byte[] buffer = new byte[1024];
      StringBuilder builder = new StringBuilder();
      // Read returns 0 at the end of the stream, which ends the loop. count limits decoding to the
      // bytes actually read, which matters for the last, partly filled chunk.
      while ((count = s.Read(buffer, 0, 1024)) > 0)
      {
        builder.Append(Encoding.UTF8.GetString(buffer, 0, count));
      }
      return builder.ToString();
    }

    /// <summary>
    /// 获取产品列表
    /// </summary>
    /// <returns></returns>
    private string GetProductName(string pname)
    {
      ProductDB p = new ProductDB();
      return p.GetProductNameByAjax(pname);
    }

    #region Web 窗体设计器生成的代码

    override protected void OnInit(EventArgs e)
    {
      //
      // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
      //
      InitializeComponent();
      base.OnInit(e);
    }

    /// <summary>
    /// 设计器支持所需的方法 - 不要使用代码编辑器修改
    /// 此方法的内容。
    /// </summary>
    private void InitializeComponent()
    {
    }

    #endregion Web 窗体设计器生成的代码
  }
}
