/*
 * Handles batch product edits for the admin back end, with the type query value choosing the
 * operation: shelve, out-of-stock, name, price, weight, brand or short description. Every
 * operation first requires the ProductBatchModify power and writes -1 without it. It then reads
 * one shared filter set (category, brand, price and stock ranges, dates, sale flags) and routes
 * txtKeyword into one of three search fields by sel_searchType. If PIDs lists product IDs, the
 * ProductBLL method is called once per ID with blank or fixed filter values. Otherwise it is
 * called once with ID 0 and the request's filters, and the last call's return value is written
 * back.
 */
using System.Web;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.BLL;


namespace MeltaRo.Manage
{
    /// <summary>
    /// AdminBase supplies CurrentAdmin, and the IRequiresSessionState marker makes session state
    /// available while ProcessRequest runs.
    /// </summary>
    public class product_batch_update :AdminBase, IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        #region 实现接口
        /// <summary>
        /// Reads type from HttpContext.Current rather than the context argument; a missing or
        /// unmatched type writes nothing, so the client receives an empty body.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {       
                
            if(HttpContext.Current.Request.QueryString["type"]!=null)
            {
            switch(HttpContext.Current.Request.QueryString["type"])
            {
                case "ShelveProduct":   //上下架处理
                    BatchShelves();
                    break;
                case "OutOfStockProduct":   //缺货处理
                    BatchOutOfStock();
                    break;
                case "BatchUpdateSiftPdtName":   //批量修改商品名称
                        ModifiName();
                        break;
                case "BatchUpdateSiftPdtPric":   //批量修改商品价格
                    UpdateSiftPdtPrice();
                    break;
                case "BatchUpdateSiftPdtWeight":   //批量修改商品重量
                    UpdateSiftPdtWeight();
                    break;
                case "BatchUpdateSiftPdtBrand":   //批量修改商品品牌
                    UpdateSiftPdtBrand();
                    break;
                case "BatchUpdateSiftPdtDesc":   //批量修改商品描述
                    UpdateSiftPdtDesc();
                    break;
            }
            }
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request instead of
        /// reusing one.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
        #endregion



        /// <summary>
        /// 更改多选产品价格
        /// </summary>
        protected void UpdateSiftPdtPrice()
        {
            // Answers -1 and returns before any parameter is read when the admin lacks the
            // batch-modify power.
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            // SiftPricType picks the price field: 1 market value, 2 sale price, 3 cost price; any
            // other value updates nothing.
            int SiftPricType = Utils.ReqIntParams("SiftPricType", 0);
            string SiftPricFlag = Utils.ReqStrParams("SiftPricFlag", "");
            decimal SiftMarketPrice = Utils.ReqDecParams("SiftMarketPrice", 0);
            decimal SiftMemberPrice = Utils.ReqDecParams("SiftMemberPrice", 0);
            decimal ModifiValue = Utils.ReqDecParams("ModifiValue", 0);

            // Filter set shared by every batch method; category, brand, price and stock ranges
            // fall back to 0, and the date strings fall back to empty, when the parameter is
            // absent.
            int cid = Utils.ReqIntParams("sel_category", 0);
            int brandid = Utils.ReqIntParams("SiftBrandID", 0);
            decimal lowprice = Utils.ReqDecParams("txtLowPrice", 0);
            decimal highprice = Utils.ReqDecParams("txtHighPrice", 0);
            int lowstorage = Utils.ReqIntParams("txtLowStorage", 0);
            int highstorage = Utils.ReqIntParams("txtHighStorage", 0);
            string startdate = Utils.ReqStrParams("txtLowDate", "");
            string enddate = Utils.ReqStrParams("txtHighDate", "");
            // Missing sale flags default to 8; these two values reach the BLL only on the filter
            // path, while per-ID calls always pass 3 and 3 in their place.
            int isforsale = Utils.ReqIntParams("SiftIsForSale", 8);
            int issale = Utils.ReqIntParams("SiftStatus", 8);

            // sel_searchType routes txtKeyword: 1 fills the name field, 2 the product number, and
            // 0 or 3 the short title; any other value leaves all three empty, so the keyword is
            // ignored.
            int searchType = Utils.ReqIntParams("sel_searchType", 0);

            string SerachProName = "";
            string SerachProNo = "";
            string SerachShortTitle = "";
            // count starts at 0, which is also what is written when SiftPricType matches none of
            // the branches below.
            int count = 0;
            if (searchType == 1)
            {
                SerachProName = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 2)
            {
                SerachProNo = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 0 || searchType == 3) //否则就是购物车的关键词搜索了
            {
                SerachShortTitle = Utils.ReqStrParams("txtKeyword", "");
            }
            // A non-empty PIDs list takes precedence over every filter read above; those filters
            // are used only on the else branch.
            if (HttpContext.Current.Request.QueryString["PIDs"]!=null && HttpContext.Current.Request.QueryString["PIDs"]!="")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                // Each entry goes through Convert.ToInt32, so with "12,ab" product 12 is updated
                // and then the loop throws at "ab".
                string[] sPIDs = pids.Split(',');
                if (SiftPricType == 1)
                {
                    // count is overwritten on each pass, so for PIDs "4,5,6" the response carries
                    // only the value returned for product 6.
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Market-value mode passes ModifiValue in both value positions;
                        // SiftMarketPrice and SiftMemberPrice are not used in this mode.
                        count = ProductBLL.UpdateSiftPdtPrice(System.Convert.ToInt32(sPIDs[i]), (int)EnumInfo.BatchUpdatePriceType.MarketValue, SiftPricFlag, ModifiValue, ModifiValue, "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftPricType == 2)
                {
                    // Sale-price mode sends SiftMarketPrice and SiftMemberPrice with each call,
                    // and ModifiValue is not used.
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        count = ProductBLL.UpdateSiftPdtPrice(System.Convert.ToInt32(sPIDs[i]), (int)EnumInfo.BatchUpdatePriceType.SalePrice, SiftPricFlag, SiftMarketPrice, SiftMemberPrice, "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftPricType == 3)
                {
                    // Cost-price mode passes the same two values as sale-price mode; only the enum
                    // type differs.
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        count = ProductBLL.UpdateSiftPdtPrice(System.Convert.ToInt32(sPIDs[i]), (int)EnumInfo.BatchUpdatePriceType.CostPrice, SiftPricFlag, SiftMarketPrice, SiftMemberPrice, "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
            }
            else//没有选择记录则使用批量更改的
            {
                if (SiftPricType == 1)
                {
                    // Here a single call receives ID 0 together with the request's keyword fields
                    // and ranges, instead of one call per listed ID.
                    count = ProductBLL.UpdateSiftPdtPrice(0, (int)EnumInfo.BatchUpdatePriceType.MarketValue, SiftPricFlag, ModifiValue, ModifiValue, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftPricType == 2)
                {
                    // The filter-path calls repeat the per-ID value choices exactly, adding only
                    // the keyword fields and ranges.
                    count = ProductBLL.UpdateSiftPdtPrice(0, (int)EnumInfo.BatchUpdatePriceType.SalePrice, SiftPricFlag, SiftMarketPrice, SiftMemberPrice, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftPricType == 3)
                {
                    count = ProductBLL.UpdateSiftPdtPrice(0, (int)EnumInfo.BatchUpdatePriceType.CostPrice, SiftPricFlag, SiftMarketPrice, SiftMemberPrice, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
            }

            // The response is a bare number: the single filter call's result, or the last per-ID
            // result.
            HttpContext.Current.Response.Write(count);
        }

        /// <summary>
        /// 更改多选产品重量
        /// </summary>
        protected void UpdateSiftPdtWeight()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            // SiftWeightType 1 maps to Append and 2 to Modifi, and other values update nothing;
            // SiftWeightFlag and SiftWeight are passed unchanged to every call.
            int SiftWeightType = Utils.ReqIntParams("SiftWeightType", 0);
            string SiftWeightFlag = Utils.ReqStrParams("SiftWeightFlag", "");
            // A missing SiftWeight defaults to 0 and is still sent.
            decimal SiftWeight = Utils.ReqDecParams("SiftWeight", 0);

            int cid = Utils.ReqIntParams("sel_category", 0);
            int brandid = Utils.ReqIntParams("SiftBrandID", 0);
            decimal lowprice = Utils.ReqDecParams("txtLowPrice", 0);
            decimal highprice = Utils.ReqDecParams("txtHighPrice", 0);
            int lowstorage = Utils.ReqIntParams("txtLowStorage", 0);
            int highstorage = Utils.ReqIntParams("txtHighStorage", 0);
            string startdate = Utils.ReqStrParams("txtLowDate", "");
            string enddate = Utils.ReqStrParams("txtHighDate", "");
            int isforsale = Utils.ReqIntParams("SiftIsForSale", 8);
            int issale = Utils.ReqIntParams("SiftStatus", 8);

            int searchType = Utils.ReqIntParams("sel_searchType", 0);

            string SerachProName = "";
            string SerachProNo = "";
            string SerachShortTitle = "";
            int count = 0;
            if (searchType == 1)
            {
                SerachProName = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 2)
            {
                SerachProNo = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 0 || searchType == 3) //否则就是购物车的关键词搜索了
            {
                SerachShortTitle = Utils.ReqStrParams("txtKeyword", "");
            }
            // An empty PIDs value is treated like a missing one, so "PIDs=" with nothing after it
            // applies the weight change to everything the filters match.
            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');
                if (SiftWeightType == 1)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Unlike the price call, BatchUpdateWeight takes the product ID as its
                        // fourth argument, after type, flag and weight, so argument order cannot
                        // be copied between the two.
                        count = ProductBLL.BatchUpdateWeight((int)EnumInfo.BatchUpdateWeightType.Append, SiftWeightFlag, SiftWeight,System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftWeightType == 2)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Modifi differs from Append only in the enum value; the flag and weight
                        // are the same request values.
                        count = ProductBLL.BatchUpdateWeight((int)EnumInfo.BatchUpdateWeightType.Modifi, SiftWeightFlag, SiftWeight,System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
            }
            else//没有选择记录则使用批量更改的
            {
                if (SiftWeightType == 1)
                {
                    // Filter path: ID 0 plus the request's filters, with the sale flags defaulting
                    // to 8 when absent.
                    count = ProductBLL.BatchUpdateWeight((int)EnumInfo.BatchUpdateWeightType.Append, SiftWeightFlag, SiftWeight,0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftWeightType == 2)
                {
                    // Filter-path Modifi passes the same weight values with ID 0 and the request's
                    // filters.
                    count = ProductBLL.BatchUpdateWeight((int)EnumInfo.BatchUpdateWeightType.Modifi, SiftWeightFlag, SiftWeight, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
            }
            HttpContext.Current.Response.Write(count);
        }


        /// <summary>
        /// 更改多选产品品牌
        /// </summary>
        protected void UpdateSiftPdtBrand()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }          
            // SiftModifiBrandID and SiftBrandName fill the first two arguments of every call,
            // while SiftBrandID below lands in the filter position and matters only when PIDs is
            // empty.
            int SiftModifiBrandID =Utils.ReqIntParams("SiftModifiBrandID", 0);
            string SiftBrandName = Utils.ReqStrParams("SiftBrandName", "");

            int cid = Utils.ReqIntParams("sel_category", 0);
            int brandid = Utils.ReqIntParams("SiftBrandID", 0);
            decimal lowprice = Utils.ReqDecParams("txtLowPrice", 0);
            decimal highprice = Utils.ReqDecParams("txtHighPrice", 0);
            int lowstorage = Utils.ReqIntParams("txtLowStorage", 0);
            int highstorage = Utils.ReqIntParams("txtHighStorage", 0);
            string startdate = Utils.ReqStrParams("txtLowDate", "");
            string enddate = Utils.ReqStrParams("txtHighDate", "");
            int isforsale = Utils.ReqIntParams("SiftIsForSale", 8);
            int issale = Utils.ReqIntParams("SiftStatus", 8);

            int searchType = Utils.ReqIntParams("sel_searchType", 0);

            string SerachProName = "";
            string SerachProNo = "";
            string SerachShortTitle = "";
            int count = 0;
            if (searchType == 1)
            {
                SerachProName = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 2)
            {
                SerachProNo = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 0 || searchType == 3) //否则就是购物车的关键词搜索了
            {
                SerachShortTitle = Utils.ReqStrParams("txtKeyword", "");
            }


            //批量修改方式，不传递参数
            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');

                // There is no mode switch here: every listed ID is updated unconditionally, and
                // count keeps only the last ID's result.
                for (int i = 0; i < sPIDs.Length; i++)
                {
                    // Each call repeats the same brand ID and name for a single product, with
                    // empty keyword fields, zero ranges and flags of 3 and 3.
                    count = ProductBLL.BatchUpdateBrand(SiftModifiBrandID, SiftBrandName, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                }
            }
            //全部修改
            else
            {
                // With no PIDs, one call carries ID 0 and the full filter set.
                count = ProductBLL.BatchUpdateBrand(SiftModifiBrandID, SiftBrandName, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
            }
            HttpContext.Current.Response.Write(count);
        }

        
        /// <summary>
        /// 更改多选产品描述
        /// </summary>
        protected void UpdateSiftPdtDesc()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            // SiftDescType 1 to 3 (Prepend, Append, Modifi) send SiftValueDesc with empty find and
            // replace strings; 4 (FindReplace) sends SiftFind and SiftReplace with an empty value;
            // any other type leaves count at 0.
            int SiftDescType = Utils.ReqIntParams("SiftDescType", 0);
          
            // All three text inputs are read whatever the mode; SiftDescType decides which of them
            // reach the BLL.
            string SiftFind = Utils.ReqStrParams("SiftFind", "");
            string SiftReplace = Utils.ReqStrParams("SiftReplace", "");
            string SiftValueDesc = Utils.ReqStrParams("SiftValueDesc", "");

            int cid = Utils.ReqIntParams("sel_category", 0);
            int brandid = Utils.ReqIntParams("SiftBrandID", 0);
            decimal lowprice = Utils.ReqDecParams("txtLowPrice", 0);
            decimal highprice = Utils.ReqDecParams("txtHighPrice", 0);
            int lowstorage = Utils.ReqIntParams("txtLowStorage", 0);
            int highstorage = Utils.ReqIntParams("txtHighStorage", 0);
            string startdate = Utils.ReqStrParams("txtLowDate", "");
            string enddate = Utils.ReqStrParams("txtHighDate", "");
            int isforsale = Utils.ReqIntParams("SiftIsForSale", 8);
            int issale = Utils.ReqIntParams("SiftStatus", 8);

            int searchType = Utils.ReqIntParams("sel_searchType", 0);

            string SerachProName = "";
            string SerachProNo = "";
            string SerachShortTitle = "";
            int count = 0;
            if (searchType == 1)
            {
                SerachProName = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 2)
            {
                SerachProNo = Utils.ReqStrParams("txtKeyword", "");
            }
            else if (searchType == 0 || searchType == 3) //否则就是购物车的关键词搜索了
            {
                SerachShortTitle = Utils.ReqStrParams("txtKeyword", "");
            }
            // Per-ID calls ignore the keyword and range filters and pass 3 and 3 for the sale
            // flags.
            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');
                if (SiftDescType == 1)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // In Prepend mode, SiftValueDesc is the fourth argument and the product ID
                        // the fifth.
                        count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Prepend, "", "", SiftValueDesc, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftDescType == 2)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Append differs from Prepend only in the enum value passed; the value and
                        // ID positions are identical.
                        count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Append, "", "", SiftValueDesc, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftDescType == 3)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Modifi uses the same layout as Prepend and Append, carrying
                        // SiftValueDesc.
                        count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Modifi, "", "", SiftValueDesc, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftDescType == 4)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Find/replace is the only mode that fills the second and third arguments
                        // and blanks the fourth, e.g. SiftFind "old" and SiftReplace "new" arrive
                        // as ("old", "new", "").
                        count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.FindReplace, SiftFind, SiftReplace, "", System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);

                    }//循环提示
                }
            }
            else//没有选择记录则使用批量更改的
            {
                if (SiftDescType == 1)
                {
                    // With no PIDs, the same four modes each run once with ID 0 and the request's
                    // keyword and range filters.
                    count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Prepend, "", "", SiftValueDesc, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftDescType == 2)
                {
                    count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Append, "", "", SiftValueDesc, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftDescType == 3)
                {
                    count =  ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.Modifi, "", "", SiftValueDesc, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftDescType == 4)
                {
                    // Filter-path find/replace sends ID 0 with the keyword routed by
                    // sel_searchType and the range filters.
                    count = ProductBLL.BatchUpdateShortDesc((int)EnumInfo.BatchUpdateDesc.FindReplace, SiftFind, SiftReplace, "", 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }

            }

            HttpContext.Current.Response.Write(count);
        }



        //批量修改名字
        protected void ModifiName()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            // The argument layout matches the description update: modes 1 to 3 send SiftValueName,
            // find/replace (4) sends SiftFind and SiftReplace, and an unknown SiftNameType writes
            // 0.
            int count = 0;
            int SiftNameType=Utils.ReqIntParams("SiftNameType", 0);//修改类型
            string SiftFind = Utils.ReqStrParams("SiftFind", "");   //要被查找的字符串
            string SiftReplace = Utils.ReqStrParams("SiftReplace", "");  //要被替换的字符串
            string SiftValueName = Utils.ReqStrParams("SiftValueName", "");  //新产品名

            int isforsale = Utils.ReqIntParams("SiftIsForSale", 8); //销售状态
            int issale = Utils.ReqIntParams("SiftStatus", 8); //上下状态
            int brandid = Utils.ReqIntParams("SiftBrandID",0); //品牌ID

                int cid = Utils.ReqIntParams("sel_category",0);
                decimal lowprice =Utils.ReqDecParams("txtLowPrice",0);
                 decimal highprice =Utils.ReqDecParams("txtHighPrice",0);
                 int lowstorage =Utils.ReqIntParams("txtLowStorage",0);
                 int highstorage =Utils.ReqIntParams("txtHighStorage",0);
                string startdate = Utils.ReqStrParams("txtLowDate", "");
                 string enddate =Utils.ReqStrParams("txtHighDate", "");

                // Keyword routing is the same as in the other methods; with sel_searchType 2, only
                // the product-number field carries txtKeyword.
                int searchType=Utils.ReqIntParams("sel_searchType",0);
            string SerachProName ="";
            string SerachProNo ="";
            string SerachShortTitle="";
            if(searchType==1)
            {
                SerachProName =Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==2)
            {
                SerachProNo=Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==0 || searchType==3)  //否则就是购物车的关键词搜索了
            {
                SerachShortTitle=Utils.ReqStrParams("txtKeyword", "");
            }

            // A non-empty PIDs list bypasses the filters, and each ID is converted inline, so a
            // bad entry stops the loop part-way through.
            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');
                if (SiftNameType == 1)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Prepend name mode for each listed ID, with SiftValueName as the value
                        // and empty find/replace strings.
                        count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Prepend, "", "", SiftValueName, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftNameType == 2)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Append, "", "", SiftValueName, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftNameType == 3)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Modifi, "", "", SiftValueName, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
                else if (SiftNameType == 4)
                {
                    for (int i = 0; i < sPIDs.Length; i++)
                    {
                        // Find/replace per ID: SiftFind and SiftReplace fill the second and third
                        // arguments, and SiftValueName is not sent.
                        count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.FindReplace, SiftFind, SiftReplace, "", System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                    }//循环提示
                }
            }
            else//没有选择记录则使用批量更改的
            {
                // With no PIDs, a single call applies the chosen name change to whatever the
                // filters select, using ID 0.
                if (SiftNameType == 1)
                {
                    count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Prepend, "", "", SiftValueName, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftNameType == 2)
                {
                    count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Append, "", "", SiftValueName, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftNameType == 3)
                {
                    count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.Modifi, "", "", SiftValueName, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }
                else if (SiftNameType == 4)
                {
                    // Filter-path find/replace on names mirrors the description version, with ID
                    // 0.
                    count = ProductBLL.BatchUpdateName((int)EnumInfo.BatchUpdateName.FindReplace, SiftFind, SiftReplace, "", 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
                }

            }

            HttpContext.Current.Response.Write(count);
        }


        //批量上下架处理
        //批量上下架处理中isforsale为数据库的值，与状态所选择的上或下相关
        protected void BatchShelves()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            int count = 0;

                int cid =Utils.ReqIntParams("sel_category",0);
                // Brand and sale-flag filters come from the Shelve-prefixed parameters
                // (ShelveProdectBrandID, ShelveIsForSale, ShelveStatus) rather than the Sift ones
                // used by the edit methods; the other filter names are shared.
                int brandid =Utils.ReqIntParams("ShelveProdectBrandID",0);
                decimal lowprice =Utils.ReqDecParams("txtLowPrice",0);
                 decimal highprice =Utils.ReqDecParams("txtHighPrice",0);
                 int lowstorage =Utils.ReqIntParams("txtLowStorage",0);
                 int highstorage =Utils.ReqIntParams("txtHighStorage",0);
                string startdate = Utils.ReqStrParams("txtLowDate", "");
                 string enddate =Utils.ReqStrParams("txtHighDate", "");
                // A missing ShelveIsForSale or ShelveStatus defaults to 8, as the Sift flags do
                // elsewhere.
                int isforsale =Utils.ReqIntParams("ShelveIsForSale",8);
                int issale =Utils.ReqIntParams("ShelveStatus",8);

                // Keyword routing is identical to the edit methods, so searchType 2 targets the
                // product number here too.
                int searchType=Utils.ReqIntParams("sel_searchType",0);
            string SerachProName ="";
            string SerachProNo ="";
            string SerachShortTitle="";
            if(searchType==1)
            {
                SerachProName =Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==2)
            {
                SerachProNo=Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==0 || searchType==3)  //否则就是购物车的关键词搜索了
            {
                SerachShortTitle=Utils.ReqStrParams("txtKeyword", "");
            }

            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');
                // Per-ID calls pass only the Shelve type, the ID and fixed flags of 3 and 3, so
                // ShelveIsForSale and ShelveStatus take effect only on the filter path below.
                for (int i = 0; i < sPIDs.Length; i++)
                {
                    count = ProductBLL.BatchUpdateIsforsale((int)EnumInfo.BatchUpdateIsforsaleType.Shelve, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                }//循环提示
            }
            else//没有选择记录则使用批量更改的
            {
                // The filter path passes ID 0 with the Shelve-prefixed brand and sale flags read
                // above.
                count = ProductBLL.BatchUpdateIsforsale((int)EnumInfo.BatchUpdateIsforsaleType.Shelve,0,SerachProName, SerachProNo, SerachShortTitle,  cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
            }

            // Writes the shelve result as a bare number, as the edit methods do.
            HttpContext.Current.Response.Write(count);
        }


        //批量缺货处理
        protected void BatchOutOfStock()
        {
            if (!CurrentAdmin.Powers.ProductBatchModify)
            {
                HttpContext.Current.Response.Write(-1);
                return;
            }
            int count = 0;

                int cid = Utils.ReqIntParams("sel_category",0);
                // Uses the OutOfStock-prefixed brand and flag parameters; otherwise this follows
                // the shelve flow, passing the OutOfStock type to the same BatchUpdateIsforsale
                // method.
                int brandid = Utils.ReqIntParams("OutOfStockBrandID",0);
                decimal lowprice = Utils.ReqDecParams("txtLowPrice",0);
                 decimal highprice = Utils.ReqDecParams("txtHighPrice",0);
                 int lowstorage = Utils.ReqIntParams("txtLowStorage",0);
                 int highstorage = Utils.ReqIntParams("txtHighStorage",0);
                string startdate = Utils.ReqStrParams("txtLowDate", "");
                 string enddate = Utils.ReqStrParams("txtHighDate", "");
                // A missing OutOfStockIsForSale or OutOfStockStatus defaults to 8.
                int isforsale = Utils.ReqIntParams("OutOfStockIsForSale",8);
                int issale = Utils.ReqIntParams("OutOfStockStatus",8);

                // Keyword routing by sel_searchType is the same as in the shelve method.
                int searchType =Utils.ReqIntParams("sel_searchType",0);
            string SerachProName ="";
            string SerachProNo ="";
            string SerachShortTitle="";
            if(searchType==1)
            {
                SerachProName = Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==2)
            {
                SerachProNo=Utils.ReqStrParams("txtKeyword", "");
            }
            else if(searchType==0 || searchType==3)  //否则就是购物车的关键词搜索了
            {
                SerachShortTitle=Utils.ReqStrParams("txtKeyword", "");
            }

            // As in every method here, a present PIDs list wins over the filters even when a
            // keyword or ranges are set.
            if (HttpContext.Current.Request.QueryString["PIDs"] != null && HttpContext.Current.Request.QueryString["PIDs"] != "")
            {
                string pids = HttpContext.Current.Request.QueryString["PIDs"];
                string[] sPIDs = pids.Split(',');
                // As with shelving, each listed ID is updated on its own, and the response reports
                // only the final ID's result.
                for (int i = 0; i < sPIDs.Length; i++)
                {
                    count = ProductBLL.BatchUpdateIsforsale((int)EnumInfo.BatchUpdateIsforsaleType.OutOfStock, System.Convert.ToInt32(sPIDs[i]), "", "", "", 0, 0, 0, 0, 0, 0, "", "", 3, 3);
                }//循环提示
            }
            else//没有选择记录则使用批量更改的
            {
                // ID 0 with the OutOfStock-prefixed filters; the request's sale flags are used
                // only here.
                count = ProductBLL.BatchUpdateIsforsale((int)EnumInfo.BatchUpdateIsforsaleType.OutOfStock, 0, SerachProName, SerachProNo, SerachShortTitle, cid, brandid, lowprice, highprice, lowstorage, highstorage, startdate, enddate, isforsale, issale);
            }

            HttpContext.Current.Response.Write(count);
        }













        
    }
}
