/*
 * Admin start page that, on first load, deletes files in ../Upload/ProductImg/Temp whose last
 * write is more than ten days old.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;

namespace MeltaRo.Manage
{
	public class _Default : MeltaRo.Manage.AdminBase
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (!IsPostBack)
            {
                #region 清除上传临时图片
                string tempPath = Server.MapPath("../Upload/ProductImg/Temp");
                // GetFiles lists only top-level files, so subfolders are left alone.
                string[] TempFiles = Directory.GetFiles(tempPath);
                foreach (string TempFilePath in TempFiles)
                {
                    FileInfo fi = new FileInfo(TempFilePath);
                    // Compares with now minus ten days: a file written eleven days ago is removed,
                    // and one written nine days ago stays.
                    if (fi.LastWriteTime < DateTime.Now.AddDays(-10))
                    {
                        fi.Delete();
                    }
                }
                #endregion
            }
		}

		#region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
