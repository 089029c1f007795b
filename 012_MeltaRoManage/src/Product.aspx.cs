/*
 * Serves the admin product list page and the AJAX calls that page makes. Page_Load checks the
 * product-management permission and copies each finer permission into a flag field. On a first
 * (non-postback) request that carries a "type" query value, it hands off to one of four handlers:
 * search, delete, price or sort. The handler writes a bare text or JSON reply and the response is
 * ended. Otherwise the page renders, and its markup calls BindCategories and BindBrand for the
 * filter dropdowns. The handlers that change data then call RemoveAllCaches and, when
 * config.Static is on, rebuild static pages. The two export buttons post back and stream an Excel
 * file through CreateXls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Text;

using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Manage
{
	/// <summary>
	/// Product1 的摘要说明。
	/// </summary>
	public class Product : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		public System.Web.UI.WebControls.Button btnOutput;
		public System.Web.UI.WebControls.Button btnOutputAll;
		/// <summary>
		/// These flags are set in Page_Load before any handler runs, and the handlers test them
		/// rather than the admin object. They are protected so the page markup, which derives from
		/// this class, can read them.
		/// </summary>
		protected bool CanBatchModifyProduct=false;
		protected bool CanDeleteProduct=false;
		protected bool CanSortProduct=false;
		protected bool CanExportProduct=false;
		protected bool CanAuditProduct=false;
		protected bool CanSaleProduct=false;
		protected bool CanModifyProduct = false;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
            // The overall product-management check runs before any flag is read or any AJAX call
            // is handled.
            base.CheckPower(base.CurrentAdmin.Powers.ProductManage);
            CanBatchModifyProduct = base.CurrentAdmin.Powers.ProductBatchModify;
            CanDeleteProduct = base.CurrentAdmin.Powers.ProductDelete;
            CanSortProduct = base.CurrentAdmin.Powers.ProductSort;
            CanExportProduct = base.CurrentAdmin.Powers.ExportProduct;
            CanAuditProduct = base.CurrentAdmin.Powers.ProductAudit;
            CanSaleProduct = base.CurrentAdmin.Powers.ProductSale;
            CanModifyProduct = base.CurrentAdmin.Powers.ProductModify;
			//控制界面元素的输出
			if (CanExportProduct != true)
			{ 
				// Both export buttons are hidden without the export permission; their click
				// handlers still test CanExportProduct themselves.
				btnOutput.Visible = false;
				btnOutputAll.Visible = false;
			}


			
			// AJAX dispatch happens only on non-postback requests. A "type" value that no case
			// matches still reaches Response.End, so the reply is empty rather than the page HTML.
			if(!IsPostBack)
			{
                if (Request.QueryString["type"] != null)
				{
					//执行返回数据，对应的JS方法调用函数
                    switch (Request.QueryString["type"])
					{
						case "SearchProductsAjax":
							SearchProductsAjax();
							break;
						case "DeleteProduct":
							DeleteProduct();
							break;
						case "UpatePriceAjax":
							UpatePriceAjax();
							break;
						case "UpdateSortAjax":
							UpdateSortAjax();
							break;
					}
					// Ending the response here stops the page from appending its rendered markup
					// after the handler's output.
					Response.End();
				}
			}

		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Builds the category dropdown options, with value 0 first as the "all categories" entry.
		/// Each row is indented by one full-width space per level of Depth, so a Depth of 2 gives
		/// two spaces before the branch glyph and the name. The (int) cast requires the Depth
		/// column to hold an int.
		/// </summary>
		public string BindCategories()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<option value='0'>所有类别</option>");

			CategoryDB catdb = new CategoryDB();
			DataTable dt = catdb.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string treelevel = "";
                for (int k = 0; k < (int)dt.Rows[i]["Depth"]; k++)
                {
                    treelevel += "　";
                }
                sb.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + treelevel + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            dt.Clear();
            return sb.ToString();
		}

		/// <summary>
		/// Builds the brand dropdown options for the given category IDs, with value 0 first as the
		/// "all brands" entry. The reader is read to the end and then closed.
		/// </summary>
		public string BindBrand(string categoryIDs)
		{
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='0'>所有品牌</option>");
            SqlDataReader datareader = new BrandDB().GetCatBrand(categoryIDs);
            while (datareader.Read())
            {
                sb.Append("<option value='" + datareader["BrandID"] + "' >" + datareader["BrandName"] + "</option>");
            }
            datareader.Close();
            return sb.ToString();//BrandID BrandName
		}

		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
		/// Handles the recycle, permanent-delete and reuse actions for a comma-separated PIDs list.
		/// It writes -1 without the delete permission or when PIDs is not a list of integers;
		/// otherwise it writes the result filled in by DeleteProuduct. result starts at 1, so a
		/// request with no action writes 1, and the caches are still cleared.
		/// </summary>
		private void DeleteProduct()
		{
			#region 后台中商品管理删除 回收  彻底删除商品 产品回收利用
			if(CanDeleteProduct!=true)
			{
				Response.Write("-1");
                return;
			}
			int result = 1;
            if (Request.QueryString["action"] != null)
            {
                MeltaRo.Utility.ProductDB pdtdb = new MeltaRo.Utility.ProductDB();
                string PIDs = Request.QueryString["PIDs"];
                string[] tmp = PIDs.Split(',');
                // Every non-blank piece must parse as an int: "3,7," passes, "3,a" fails.
                if (!IsIdList(PIDs))
                {
                    Response.Write("-1");
                    return;
                }
                if (Request.QueryString["action"] == "toRecycle")
			    {
				    #region 移进回收站 -- 放入 商品回收站
				    // The recycle branch passes mode 0; permanent delete passes 1 and reuse passes
				    // 2 to the same call.
				    MeltaRo.Utility.ProductDB.DeleteProuduct(PIDs,base.CurrentAdmin.AdminID,base.CurrentAdmin.AdminName,Request.UserHostAddress,0,ref result);
				    //更新静态文件
                    if (config.Static)
                    {
                        // Each listing page is requested through the shop's own URL and saved
                        // under the given name, so static listings no longer show recycled
                        // products.
                        string ApplicationPath = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                        string strPage = ApplicationPath + "Price.aspx";
                        Utils.CreateHtml(strPage, "Price", "");
                        strPage = ApplicationPath + "Default.aspx";
                        Utils.CreateHtml(strPage, "Index", "");
                        strPage = ApplicationPath + "NewProducts.aspx";
                        Utils.CreateHtml(strPage, "NewProducts", "");
                        strPage = ApplicationPath + "CommendProducts.aspx";
                        Utils.CreateHtml(strPage, "CommendProducts", "");
                        strPage = ApplicationPath + "SpecialProducts.aspx";
                        Utils.CreateHtml(strPage, "SpecialProducts", "");
                        strPage = ApplicationPath + "HotProducts.aspx";
                        Utils.CreateHtml(strPage, "HotProducts", "");
                        strPage = ApplicationPath + "List.aspx";
                        Utils.CreateHtml(strPage, "List", "");
                    }
				    #endregion
                }
			    else if(Request.QueryString["action"] == "deleteRecycle")
			    {
				    #region 彻底删除商品
				    int idcount=0;
				    // Column 0 of the returned table is used as the image folder and columns 1
				    // onward as image file names; empty cells are skipped.
				    DataTable dt =MeltaRo.Utility.ProductDB.GetPdtImg(PIDs,ref idcount);
				    if(dt.Rows.Count>0)
				    {
					    for(int i=0;i<dt.Rows.Count;i++)
					    {
						    for(int j=1;j<dt.Columns.Count;j++)
						    {
							    if(dt.Rows[i][j].ToString() !="")
							    {
								    System.IO.File.Delete(Server.MapPath("../../"+config.Path+"/Upload/ProductImg/"+dt.Rows[i][0]+"/"+dt.Rows[i][j]));
							    }
						    }
					    }
				    }
				    MeltaRo.Utility.ProductDB.DeleteProuduct(PIDs,base.CurrentAdmin.AdminID,base.CurrentAdmin.AdminName,Request.UserHostAddress,1,ref result);
                    #endregion
                }
			    else if(Request.QueryString["action"] == "reuse")
			    {
				    #region 产品回收利用
				    MeltaRo.Utility.ProductDB.DeleteProuduct(PIDs,base.CurrentAdmin.AdminID,base.CurrentAdmin.AdminName,Request.UserHostAddress,2,ref result);
                    #endregion
                }
            }
            // Caches are cleared on every path that reaches here, before the result code is
            // written.
            RemoveAllCaches();
            Response.Write(result);
			#endregion
		}

		/// <summary>
		/// Reads the search filters, each with its default, and runs the paged product search. It
		/// then writes a JSON object holding totalCount and the rows of the current page.
		/// </summary>
		private void SearchProductsAjax()
		{
			#region 商品搜索-- 获取需要搜索的值
			//获取分页 -----------------------------------------
            int totalCount = 0;
            string keyword = Utils.ReqStrParams("keyword", "");
            int isForSale = Utils.ReqIntParams("isForSale", -1);
            bool isPackaged = Utils.ReqBooParams("isPackaged", false);
            int sid = Utils.ReqIntParams("sid", -2);
            string sortType = Utils.ReqStrParams("sortType", "sort");
            int isdel = Utils.ReqIntParams("isdel", 0);  //0:未删除已发布产品；1已删除发布产品
            int pagesize = Utils.ReqIntParams("PageSize", 15);
            string cateGoryIDs = Utils.ReqStrParams("CatID", "0");
            int curpage = Utils.ReqIntParams("Page", 1);
            //搜索 ------------------------
            string brands = Utils.ReqStrParams("Brands", "0");
            int keytype = Utils.ReqIntParams("KeyType", 0);

            if (Request.QueryString["ProductType"] != null)
            {//待发布 用 ProductType=-1参数
                if (Request.QueryString["ProductType"] == "-1")
                {
                    // ProductType=-1 forces isdel to 1 whatever isdel was sent, while ProductType
                    // is still read by nothing else here.
                    isdel = 1; //待发布 //当isdel=1 和ProductType 都保留，传递两个参数
                }
            }
            int status = Utils.ReqIntParams("status", -2);

            string Tag = Utils.ReqStrParams("tag", "0");
            string lp = Utils.ReqStrParams("lp", "");
            string hp = Utils.ReqStrParams("hp", "");
            string ls = Utils.ReqStrParams("ls", "");  //span 库存
            string hs = Utils.ReqStrParams("hs", "");
            string st = Utils.ReqStrParams("st", ""); //开始时间
            string et = Utils.ReqStrParams("et", ""); //结束时间
            if (st != "")
            {
                // Both bounds get a midnight time appended, so a date given as yyyy-MM-dd becomes
                // the start of that day.
                st = st + " 00:00:00";
            }

            if (et != "")
            {
                et = et + " 00:00:00";
            }

            #endregion
            DataTable dt = new DataTable();
            //执行商品搜索 procSearchProduct
            dt=MeltaRo.Utility.ProductDB.SearchProducts(keyword, cateGoryIDs, brands,  curpage, pagesize,status, 
                isForSale, isdel, keytype,isPackaged, sid, sortType, lp, hp, ls, hs, st, et, Tag, ref totalCount);
			#region 输出json
			// The table JSON has its first and last character dropped so its contents join this
			// object after totalCount. With the table named Product, the reply takes the form
			// {"totalCount":"N",...}.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("{");
			sb.Append("\"totalCount\":");
			sb.Append("\"" + totalCount + "\",");
			dt.TableName="Product";
			string result = MeltaRoJson.DtToJSON(dt);
			if(result.Trim() != "")
			{
				result = result.Remove(0,1);
				result = result.Remove(result.Length-1,1);
			}
			sb.Append(result);
			sb.Append("}");
            Response.Write(sb);
            // This End ends the request inside the handler, so the End in Page_Load is not reached
            // for searches.
            Response.End();
			#endregion
		}

		/// <summary>
		/// PriceInfo holds entries of the form id,marketPrice,memberPrice joined by '|'. For
		/// example, "12,99,88|15,50,45" updates two products, and the reply is the sum of the
		/// UpdatePrice returns. Each entry runs in its own try, so a malformed or failing entry is
		/// skipped and the rest continue. Without the price permission, the reply is -1.
		/// </summary>
		private void UpatePriceAjax()
		{
			if(base.CurrentAdmin.Powers.ProductPriceModify!= true)
			{
				Response.Write("-1");
				return;
			}
			string ApplicationPath ="http://"+ Request.ServerVariables["server_name"] + "/" + ShopFolder;
			string strPage = "";

			int result = 0;
			ProductDB pdtdb = new ProductDB();
			ProductDetails pdetail;
			string PriceInfo = Request.QueryString["PriceInfo"];
			string[] Infos = PriceInfo.Split('|');
			for (int i=0; i<Infos.Length; i++)
			{
				try
				{
					string[] infovalue = Infos[i].Split(',');
					#region 修改价格执行操作
                    // The details are read before the update so the log can record old and new
                    // values. A log entry is added only if the market or member price actually
                    // changed.
                    pdetail = pdtdb.GetProductDetails(int.Parse(infovalue[0]));
					result += pdtdb.UpdatePrice(int.Parse(infovalue[0]),decimal.Parse(infovalue[1]),decimal.Parse(infovalue[2]));
                    #region 记录日志-修改商品--价格
                    if((pdetail.MarketPrice != decimal.Parse(infovalue[1])) || (pdetail.MemberPrice != decimal.Parse(infovalue[2])))
                    {
						new EventLogDB().AddEventLog(base.CurrentAdmin.AdminID, base.CurrentAdmin.AdminName, (int)MeltaRo.Utility.EventType.Update, (int)MeltaRo.Utility.EventOperationType.ModifyPrice, "修改商品价格:" + pdetail.ProductName + "(编号:" + pdetail.ProductNo + "),市场价:" + pdetail.MarketPrice + "→" + infovalue[1] + ",会员价:" +pdetail.MemberPrice + "→" + infovalue[2], Request.UserHostAddress, System.DateTime.Now);
					}
					#endregion
					//更新静态文件
                    if (config.Static)
                    {
                        strPage = ApplicationPath + "Show.aspx?PID=" + infovalue[0];
                        // When static output is on, each product's static page is rebuilt as
                        // Product_<id> in the products/ folder.
                        Utils.CreateHtml(strPage, "Product_" + infovalue[0], "products/");
                    }

					#endregion
				}
				catch
				{}
			}
            //更新价格静态页
            if (config.Static)
            {
                // The listing pages are rebuilt once after the loop rather than once per product.
                strPage = ApplicationPath + "Price.aspx";
                Utils.CreateHtml(strPage, "Price", "");
                strPage = ApplicationPath + "Default.aspx";
                Utils.CreateHtml(strPage, "Index", "");
                strPage = ApplicationPath + "NewProducts.aspx";
                Utils.CreateHtml(strPage, "NewProducts", "");
                strPage = ApplicationPath + "CommendProducts.aspx";
                Utils.CreateHtml(strPage, "CommendProducts", "");
                strPage = ApplicationPath + "SpecialProducts.aspx";
                Utils.CreateHtml(strPage, "SpecialProducts", "");
                strPage = ApplicationPath + "HotProducts.aspx";
                Utils.CreateHtml(strPage, "HotProducts", "");
                strPage = ApplicationPath + "List.aspx";
                Utils.CreateHtml(strPage, "List", "");
            }
            RemoveAllCaches();
			Response.Write(result);
		}

		/// <summary>
		/// SortInfo holds entries of the form id,sortValue joined by '|'. For example, "4,1|9,2"
		/// makes two UpdateSort calls, and the reply is the sum of their returns. Malformed entries
		/// are skipped by the empty catch. Without the sort permission, the reply is -1.
		/// </summary>
		private void UpdateSortAjax()
		{
			if(CanSortProduct !=true)
			{
				Response.Write("-1");
				return;
			}

			int result = 0;
			string sortInfo = Request.QueryString["SortInfo"];
			string[] sortIDs= sortInfo.Split('|');
			ProductDB pdtdb = new ProductDB();
            for (int i = 0; i < sortIDs.Length; i++)
            {
                try
                {
                    string[] sortinit = sortIDs[i].Split(',');
                    result += pdtdb.UpdateSort(int.Parse(sortinit[0]), int.Parse(sortinit[1]));
                }
                catch
                {
                }
            }
            RemoveAllCaches();
            Response.Write(result);
		}



		/// <summary>
		/// 导出产品，根据关键字搜索的结果集
		/// </summary>
		protected void btnOutput_Click(object sender, EventArgs e)
		{
			// Exports only the products whose IDs arrive in chkItem; if that value is not an ID
			// list, nothing is written. The file is named "Products-" followed by a timestamp.
			if(CanExportProduct)
			{			
				string PIDs=Utils.ReqStrParams("chkItem","");
				if (!IsIdList(PIDs))
				{
					return;
				}
				DataTable dt=MeltaRo.Utility.ProductDB.ExportPdtsGet(PIDs, "","","",-2,-1,-1,0,0,"","","","","","","");
				string FileName = "Products-" + System.DateTime.Now.ToString("yyyyMMddhhmmss");
				CreateXls(dt,FileName);
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出商品资料的权限，请联系超级管理员！");
			}
		}

		/// <summary>
		/// Exports the whole result of the current search form, using the form's field names with
		/// "0" as most defaults. An empty PIDs argument is passed to ExportPdtsGet instead of a
		/// list of IDs.
		/// </summary>
		protected void  btnOutputAll_Click(object sender, EventArgs e)
		{
			if(CanExportProduct)
			{	
				//根据搜索条件，导出全部搜索结果
				string cateGoryIDs=Utils.ReqStrParams("sel_category","0");
				string brands=Utils.ReqStrParams("sel_brand","0");
				string keyword=Utils.ReqStrParams("txtKeyword","0");
				int status=Utils.ReqIntParams("rdStatus",-2);
				int keytype=Utils.ReqIntParams("sel_searchType",0);
                // This mirrors the AJAX search, where ProductType=-1 selects isdel 1 and anything
                // else gives 0.
                int isdel = (Utils.ReqStrParams("ProductType", "")=="-1")?1:0;  //待发布

				int isForSale=Utils.ReqIntParams("rdIsForSale",-1);

				string Tag = Utils.ReqStrParams("sel_tag", "0");
				string lp=Utils.ReqStrParams("txtLowPrice","0");
				string hp=Utils.ReqStrParams("txtHighPrice","0");
				string ls=Utils.ReqStrParams("txtLowStorage","0");
				string hs=Utils.ReqStrParams("txtHighStorage","0");
				string st=Utils.ReqStrParams("txtLowDate","0");
				string et=Utils.ReqStrParams("txtHighDate","0");
				//添加粗略搜索----------------------
				int sid=Utils.ReqIntParams("sid",-2);
				//-------------------------------
				DataTable dt=MeltaRo.Utility.ProductDB.ExportPdtsGet("", keyword,cateGoryIDs,brands,status,
                    isForSale,isdel,keytype,sid,lp,hp,ls,hs,st,et, Tag);
				string FileName = "Products-" + System.DateTime.Now.ToString("yyyyMMddhhmmss");
				CreateXls(dt,FileName);
			}
			else
			{
				Utils.ShowMsg2(this,"你没有导出商品资料的权限，请联系超级管理员！");
			}
		}
		/// <summary>
		/// Removes every application cache entry whose key does not start, ignoring case, with
		/// "ISAPIWo" or "System". It then writes the current time into allpages.txt under the
		/// CachePath folder from AppSettings. Errors in either step are ignored.
		/// </summary>
		private void RemoveAllCaches()
		{
			System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
			while (CacheEnum.MoveNext())
			{
				try
				{
					// Each removal sits in its own try, so a failure on one key does not stop the
					// loop.
					if(IncludeInList(CacheEnum.Key.ToString()))
					{
						Cache.Remove(CacheEnum.Key.ToString());
					}
				}
				catch
				{
				}
			}

			try
			{
				string allPagePath=AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				// OpenOrCreate does not truncate, so the write replaces only the leading bytes of
				// an existing file.
				FileStream fs = new FileStream(allPagePath,FileMode.OpenOrCreate,FileAccess.Write);
				BinaryWriter w = new BinaryWriter(fs);
				w.Write(System.DateTime.Now.ToString());
				w.Close();
				fs.Close();
			}
			catch{}
		}

       /// <summary>
       /// A null list counts as valid. Blank pieces such as those from "1,,2" are allowed; any
       /// other piece must parse as an int.
       /// </summary>
       private static bool IsIdList(string ids)
        {
            if (ids == null) return true;
            foreach (string id in ids.Split(','))
            {
                int n;
                if (id.Trim().Length > 0 && !int.TryParse(id, out n)) return false;
            }
            return true;
        }

       private bool IncludeInList(string text)
        {
            // Only the first 7 (or 6) characters are compared, ignoring case, so "SystemCache" and
            // "systemx" are both kept while "MyKey" is removed.
            if (String.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
            {
                return false;
            }
            if (String.Compare(text, 0, "System", 0, 6, true) == 0)
            {
                return false;
            }
            return true;

      }


        //导出csv
		public void CreateCsv(System.Data.DataTable dt,string FileName)
		{ 
			// Streams the table as a CSV attachment in GB2312. It writes the fixed header row,
			// then one line per row in which each value is quoted, inner quotes are doubled and
			// values are joined by commas. For example, He said "hi" becomes "He said ""hi""". The
			// response is ended after the last row.
			System.Web.HttpResponse resp;
			resp=this.Page.Response;   
			resp.ContentEncoding =System.Text.Encoding.GetEncoding("GB2312");
			resp.ContentType = "text/csv";
			resp.AddHeader("Content-Disposition","attachment; filename=" + HttpUtility.UrlEncode(FileName, System.Text.Encoding.UTF8) +".csv");
			this.EnableViewState = false;
			string ss="";
			string temp="";
			int i;
            //选择要导出的行
			DataRow[] dr=dt.Select("");
			ss="\"产品名称\",\"产品编号\",\"所属分类\",\"品牌\",\"品牌名称\",\"简单描述\",\"单位\",\"重量\",\"市场价\",\"会员价\",\"详细描述\",\"包装清单\",\"售后服务\",\"库存\",\"是否发布\",\"是否打折\",\"是否可以评论\",\"最低购买数量\",\"大图名称\",\"小图名称\",\"库存警告数量\",\"页面标题\",\"META_KEYWORDS\",\"META_DESCRIPTION\",\"商品多图\",\"积分数量\"";

		
			ss=ss+"\n";
		
			resp.Write(ss);
		
			foreach (DataRow drow in dr)
			{
				for(i=0;i<dt.Columns.Count;i++)
				{
					temp = temp + "\"" + drow[i].ToString().Replace("\"", "\"\"") + "\",";
				}
				// This drops the trailing comma left after the last value of the row.
				if(temp!="")
				temp=temp.Remove(temp.Length-1,1);
			
				temp = temp + "\n";
			   resp.Write(temp);
                // temp is reset so each row starts empty.
                temp = "";
			}

			resp.End();
		}
        /// <summary>
        /// 生成excel文件
        /// </summary>
        /// <param name="dtData">生成excel的数据集</param>
        /// <param name="FileName">文件名</param>
        public void CreateXls(DataTable dtData, string FileName)
        {
            //导出到excel
            ExcelBook eb = new ExcelBook(dtData, FileName);
            // The thirteen header names are added in this order and given to the book as its
            // column-name collection. Width auto-fit is turned on before the file is written to
            // the client under FileName.
            ExcelColumnCollection ecc = new ExcelColumnCollection(); 
            ecc.Add(new ExcelColumn("商品名称"));
            ecc.Add(new ExcelColumn("商品编号"));
            ecc.Add(new ExcelColumn("类别ID"));
            ecc.Add(new ExcelColumn("品牌ID"));
            ecc.Add(new ExcelColumn("品牌名称"));
            ecc.Add(new ExcelColumn("重量"));
            ecc.Add(new ExcelColumn("单位"));
            ecc.Add(new ExcelColumn("市场价"));
            ecc.Add(new ExcelColumn("会员价"));
            ecc.Add(new ExcelColumn("库存"));
            ecc.Add(new ExcelColumn("积分数量"));
            ecc.Add(new ExcelColumn("上架状态"));
            ecc.Add(new ExcelColumn("审核状态"));
        
            eb.AddColumnNamesCollection(ecc);
            eb.IsAutoFitWidth = true;
            eb.WriteExcelToClient(FileName);
        }

    }
}
