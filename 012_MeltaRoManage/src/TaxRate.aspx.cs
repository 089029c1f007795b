using System;
using System.Collections;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.IO;

namespace MeltaRo.Manage
{
	public class TaxRate : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtRateGeneral;
		protected System.Web.UI.WebControls.TextBox txtRateVAT;
		protected System.Web.UI.WebControls.Button btnSave;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// The config keeps the rates as fractions in "general|VAT" form; the page shows
				// percentages, e.g. 0.06 appears as 6.
				txtRateGeneral.Text=(decimal.Parse(config.TaxRate.Split('|')[0])*100).ToString();
				txtRateVAT.Text=(decimal.Parse(config.TaxRate.Split('|')[1])*100).ToString();
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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

		/// <summary>
		/// Removes every cache entry except the ones IncludeInList excludes, then writes the
		/// current time to allpages.txt under the CachePath setting. A failure on any single entry
		/// or on the file write is swallowed.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator myEnumerator;
			myEnumerator = this.Cache.GetEnumerator();
			while (myEnumerator.MoveNext())
			{
				try
				{
					if (IncludeInList(myEnumerator.Key.ToString()))
					{
						this.Cache.Remove(myEnumerator.Key.ToString());
					}
				}
				catch
				{
				}
			}

			try
			{
				string filepath = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				FileStream fs = new FileStream(filepath, System.IO.FileMode.OpenOrCreate, FileAccess.Write);
				BinaryWriter br = new BinaryWriter(fs);
				br.Write(System.DateTime.Now.ToString());
				br.Close();
				fs.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Keys whose first 7 characters are "ISAPIWo" or whose first 6 are "System" are left
		/// alone, compared without case.
		/// </summary>
		private bool IncludeInList(string text)
		{
			if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
			{
				return false;
			}
			if (string.Compare(text, 0, "System", 0, 6, true) == 0)
			{
				return false;
			}
			return true;
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// These defaults are never saved: a parse failure returns before the update.
			decimal taxGeneral=0.06M, taxVAT=0.06M;
			
			try
			{
				// Percent input becomes a fraction, e.g. 17 becomes 0.17, and is stored as
				// "0.17|0.06".
				taxGeneral=decimal.Parse(txtRateGeneral.Text.Trim())/100;
				taxVAT=decimal.Parse(txtRateVAT.Text.Trim())/100;
			}
			catch
			{
				Utils.ShowMsg2(this,"税金比例错误");
				return;
			}

			
			ConfigDB cdb=new ConfigDB();
			if(cdb.UpdateTaxRate(taxGeneral+"|"+taxVAT)>0)
			{
				Utils.ShowMsg2(this,"已保存");
					
				// Caches are only cleared when the update reports affected rows, so a failed save
				// leaves them.
				RemoveAllCaches();

			}
			else
			{
				Utils.ShowMsg2(this,"操作失败");
			}


		}
	}
}
