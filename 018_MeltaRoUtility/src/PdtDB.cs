/*
 * Reads and writes product records: single-product reads, inserts, updates, soft deletes, paged
 * listings and searches, and generation of merchant product codes. Every method builds a
 * SqlParameter array through MeltaRoDB.AddInParam and AddOutParam, then runs a stored procedure or
 * a text query through MeltaRoDB. After the call it copies output-parameter values back into ref
 * arguments by their position in that array, so the order of each array is part of the contract.
 * The three ProductDetail mappers turn either a live SqlDataReader or the first row of a DataTable
 * into one ProductDetail, filling each field through Utils.Parse with a fallback chosen per
 * column. The class holds no state, so its methods can be called in any order; the only shared
 * inputs are the database behind MeltaRoDB and, for GetPdtTable and CreatePdtNo, the Config
 * settings.
 */
using System.Data.SqlClient;
using System;
using System.Data;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
	/// <summary>
	///商品操作类
	/// </summary>
	public class PdtDB
	{
		/// <summary>
		/// 读取商品最细分类及所在路径
		/// </summary>
		/// <param name="pid">商品ID</param>
		/// <param name="catpath">商品所在路径</param>
		/// <returns>商品最细分类集DataSet</returns>
		public static DataSet GetPdtInfo(int pid, ref string catpath)
		{
			// The output @catpath is placed first so it can be read back as prams[0] after the
			// call. Adding a parameter ahead of it would shift that index and make catpath read
			// the wrong value.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@catpath", SqlDbType.VarChar, 100),
					MeltaRoDB.AddInParam("@pid", SqlDbType.Int, 4, pid)
				};

			// One call both fills the DataSet and sets @catpath. Output values are only populated
			// once the command has finished, which is why catpath is read afterwards and not
			// before.
			DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtInfo_Select", prams);

			// Copies the output back to the caller, with the empty string as the fallback passed
			// to Utils.Parse for an unset (DBNull) value. The DataSet is returned whether or not
			// catpath came back empty.
			catpath = Utils.Parse<string>(prams[0].Value, "");
			return ds;
		}

		/// <summary>
		/// 获取商品详情
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns>商品详情</returns>
		public static ProductDetail GetPdtDetail(int productID)
		{
			// The only input is the ID, bound as @productID rather than spliced into the query
			// text.
			SqlParameter[] prams = {
								   MeltaRoDB.AddInParam("@productID",SqlDbType.Int,4,productID),
							   };
			// Inner-joins Product with Supplier on SupplierID, so a product whose SupplierID has
			// no Supplier row produces no row, and the method then returns null. Some columns are
			// qualified with Product., but the result columns still carry their bare names
			// (Description, Status, Title, Keyword), and the indexer lookups below use those bare
			// names.
			string sqlstr = "SELECT ProductID,ProductName,CategoryID,ProductNo,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Product.Description,PackingList,AfterService,Storage,AarnNum,IsForSale,IsBuyLimited,IsPackaged,PackageInfo,Product.AddTime,Product.Status,Sort,IsVirtual,CanReview,IsDiscount,Img5,Hits,MiniBuyNum,Spec,SpecDesc,Properties,SaleNum,Product.Title,MetaKeywords,MetaDescription,Product.Keyword,Product.SupplierID,UseScore,P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,Product.CategoryNo,SubCategoryID,ImgFolder,IsDlvUnit,DlvUnit,IsOfferInvoice,Product.Reviews,Product.pj1,Product.pj2,Product.pj3,Product.pj4,Product.pj5,Product.PingFen,IsNeedStorage ,SupplierName, SkuMap,IsDel FROM Product,Supplier  WHERE Product.SupplierID=Supplier.SupplierID and ProductID = @productID";
			// The reader is closed by hand on both branches below: after mapping when a row
			// exists, and before returning null when it does not.
			SqlDataReader reader = MeltaRoDB.ExecuteReader(CommandType.Text, sqlstr, prams);
			// Only the first row is read. ProductID is the key in the WHERE clause, so at most one
			// row is expected.
			if(reader.Read())
			{
				// The object is created only when a row exists, so this overload returns either a
				// filled ProductDetail or null.
				ProductDetail productDetail = new ProductDetail();
				// ProductID is taken from the argument, not from the row; the WHERE clause makes
				// the two equal.
				productDetail.ProductID = productID;
				// Each field goes through Utils.Parse with the target type and a fallback as its
				// second argument. Strings fall back to empty and counts to zero unless a
				// different fallback is noted.
				productDetail.ProductName = Utils.Parse<string>(reader["ProductName"], "");
				// CategoryID is read here but never sent by AddPdt; only UpdatePdt passes it back.
				productDetail.CategoryID = Utils.Parse<int>(reader["CategoryID"], 0);
				productDetail.CategoryNo = Utils.Parse<string>(reader["CategoryNo"], "");
				// SubCategoryID is mapped as a string, while most other IDs are ints. GetPdtTable
				// filters the same column by its first two characters or by all four.
				productDetail.SubCategoryID = Utils.Parse<string>(reader["SubCategoryID"], "");
				productDetail.ProductNo = Utils.Parse<string>(reader["ProductNo"], "");
				productDetail.BrandID = Utils.Parse<int>(reader["BrandID"], 0);
				productDetail.BrandName = Utils.Parse<string>(reader["BrandName"], "");
				productDetail.ShortDesc = Utils.Parse<string>(reader["ShortDesc"], "");
				productDetail.Unit = Utils.Parse<string>(reader["Unit"], "");
				// Weight, MarketPrice and MemberPrice are decimals with a zero fallback, so a
				// missing price reads as 0 rather than raising an error.
				productDetail.Weight = Utils.Parse<decimal>(reader["Weight"], 0);
				productDetail.MarketPrice = Utils.Parse<decimal>(reader["MarketPrice"], 0);
				productDetail.MemberPrice = Utils.Parse<decimal>(reader["MemberPrice"], 0);
				// Score is an int with fallback 0.
				productDetail.Score =Utils.Parse<int>(reader["Score"], 0);
				// Both image paths fall back to nopic.gif, not to an empty string, so a product
				// without images still yields a file name for the thumbnail and the main image.
				productDetail.ThumbnailImg = Utils.Parse<string>(reader["ThumbnailImg"], "nopic.gif");
				productDetail.ProductImg = Utils.Parse<string>(reader["ProductImg"], "nopic.gif");
				productDetail.Description = Utils.Parse<string>(reader["Description"], "");
				productDetail.PackingList = Utils.Parse<string>(reader["PackingList"], "");
				productDetail.AfterService = Utils.Parse<string>(reader["AfterService"], "");
				// Storage is an int count with fallback 0.
				productDetail.Storage = Utils.Parse<int>(reader["Storage"], 0);
				// AarnNum falls back to 1, not 0.
				productDetail.AarnNum = Utils.Parse<int>(reader["AarnNum"], 1);
				// Only IsForSale is read through Utils.GetDbIntValue here; the DataTable mappers
				// read it with Utils.Parse<byte>. Both use 0 as the fallback.
				productDetail.IsForSale = Utils.GetDbIntValue(reader["IsForSale"], 0);
				// Flags such as IsBuyLimited, IsVirtual and IsDiscount are read as bytes. The
				// (byte) cast makes the fallback match the generic type argument.
				productDetail.IsBuyLimited = Utils.Parse<byte>(reader["IsBuyLimited"], (byte)0);

				// Here the fallback 0 has no cast; the constant converts implicitly to byte
				// because it fits the range.
				productDetail.IsPackaged = Utils.Parse<byte>(reader["IsPackaged"], 0);
				productDetail.PackageInfo = Utils.Parse<string>(reader["PackageInfo"], "");
				// AddTime is kept as text rather than parsed as a DateTime.
				productDetail.AddTime = Utils.Parse<string>(reader["AddTime"], "");
				productDetail.Status =  Utils.Parse<int>(reader["Status"], 0);
				// Sort falls back to 9999999 instead of 0 when the column has no usable value.
				productDetail.Sort = Utils.Parse<int>(reader["Sort"], 9999999);
				productDetail.IsVirtual = Utils.Parse<byte>(reader["IsVirtual"], (byte)0);
				// CanReview is held as an int with fallback 1, while AddPdt and UpdatePdt send it
				// back as TinyInt.
				productDetail.CanReview = Utils.Parse<int>(reader["CanReview"], 1);


				// IsDiscount falls back to 1, unlike most other flags, which fall back to 0.
				productDetail.IsDiscount = Utils.Parse<byte>(reader["IsDiscount"], (byte)1);
				productDetail.Hits = Utils.Parse<int>(reader["Hits"], 0);
				// MiniBuyNum falls back to 1.
				productDetail.MiniBuyNum = Utils.Parse<int>(reader["MiniBuyNum"], 1);
				productDetail.Spec = Utils.Parse<string>(reader["Spec"], "");
				productDetail.SpecDesc = Utils.Parse<string>(reader["SpecDesc"], "");
				// Properties is a free-text column, sent back as NText by AddPdt and UpdatePdt.
				productDetail.Properties = Utils.Parse<string>(reader["Properties"], "");
				productDetail.SaleNum = Utils.Parse<int>(reader["SaleNum"], 0);
				productDetail.Title = Utils.Parse<string>(reader["Title"], "");
				productDetail.MetaKeywords = Utils.Parse<string>(reader["MetaKeywords"], "");
				productDetail.MetaDescription = Utils.Parse<string>(reader["MetaDescription"], "");
				productDetail.Keyword = Utils.Parse<string>(reader["Keyword"], "");
				// SupplierID and SupplierName come from the same joined row. SupplierName is not
				// sent by AddPdt or UpdatePdt.
				productDetail.SupplierID = Utils.Parse<int>(reader["SupplierID"], 0);
				productDetail.SupplierName = Utils.Parse<string>(reader["SupplierName"], "");
				productDetail.UseScore = Utils.Parse<int>(reader["UseScore"], 0);
				// P1 to P10 are read as ints with fallback 0, while AddPdt and UpdatePdt send them
				// as TinyInt.
				productDetail.P1 = Utils.Parse<int>(reader["P1"], 0);
				productDetail.P2 = Utils.Parse<int>(reader["P2"], 0);
				productDetail.P3 = Utils.Parse<int>(reader["P3"], 0);
				productDetail.P4 = Utils.Parse<int>(reader["P4"], 0);
				productDetail.P5 = Utils.Parse<int>(reader["P5"], 0);
				productDetail.P6 = Utils.Parse<int>(reader["P6"], 0);
				productDetail.P7 = Utils.Parse<int>(reader["P7"], 0);
				productDetail.P8 = Utils.Parse<int>(reader["P8"], 0);
				productDetail.P9 = Utils.Parse<int>(reader["P9"], 0);
				productDetail.P10 = Utils.Parse<int>(reader["P10"], 0);
				// ImgFolder holds the same kind of value that AddPdt and UpdatePdt receive back
				// through @imgfolder.
				productDetail.ImgFolder = Utils.Parse<string>(reader["ImgFolder"], "");
				// IsDlvUnit is a byte flag with fallback 0. The two write methods send it,
				// together with DlvUnit, as Int.
				productDetail.IsDlvUnit = Utils.Parse<byte>(reader["IsDlvUnit"], (byte)0);
				productDetail.DlvUnit = Utils.Parse<int>(reader["DlvUnit"], 0);
				productDetail.IsOfferInvoice = Utils.Parse<byte>(reader["IsOfferInvoice"], (byte)0);

				// Reviews, PJ1 to PJ5 and PingFen are filled only here and in GetPdtUIDetail. The
				// SELECT names the score columns pj1 to pj5 in lower case, and the lookup by "PJ1"
				// still finds them because SqlDataReader falls back to a case-insensitive name
				// match.
				productDetail.Reviews = Utils.Parse<int>(reader["Reviews"], 0);
				productDetail.PJ1 = Utils.Parse<decimal>(reader["PJ1"], 0);
				productDetail.PJ2 = Utils.Parse<decimal>(reader["PJ2"], 0);
				productDetail.PJ3 = Utils.Parse<decimal>(reader["PJ3"], 0);
				productDetail.PJ4 = Utils.Parse<decimal>(reader["PJ4"], 0);
				productDetail.PJ5 = Utils.Parse<decimal>(reader["PJ5"], 0);
				productDetail.PingFen = Utils.Parse<decimal>(reader["PingFen"], 0);
				// IsNeedStorage also falls back to 1 rather than 0.
				productDetail.IsNeedStorage = Utils.Parse<byte>(reader["IsNeedStorage"], (byte)1);
				// SkuMap is copied as text with no further parsing here.
				productDetail.SkuMap = Utils.Parse<string>(reader["SkuMap"], "");

				// IsDel is set to 1 for products that DeletePdt has marked. This method still
				// returns those products, so callers must check IsDel themselves.
				productDetail.IsDel = Utils.Parse<int>(reader["IsDel"], 0);

				// Closed before returning, because the object is already fully built from the row.
				reader.Close();

				return productDetail;
			}
			else
			{
				// There is no row when the ID is unknown or the product's supplier is missing from
				// the join. The reader is closed and null signals not found.
				reader.Close();

				return null;
			}
		}

        /// <summary>
        /// 获取商品详情
        /// </summary>
        /// <param name="dt">商品数据表</param>
        /// <returns>商品详情</returns>
        public static ProductDetail GetPdtDetail(DataTable dt)
        {
            // Only the first row is mapped and any further rows are ignored. An empty table
            // returns null, matching the reader overload.
            if (dt.Rows.Count > 0)
            {
                ProductDetail productDetail = new ProductDetail();
                // Unlike the reader overload, ProductID is read from the row, so the table must
                // contain a ProductID column.
                productDetail.ProductID = Utils.Parse<int>(dt.Rows[0]["ProductID"], 0);
                // Every column named in this block must exist in the table, because DataRow's
                // string indexer throws ArgumentException for an unknown column. A table from a
                // narrower query cannot be passed here.
                productDetail.ProductName = Utils.Parse<string>(dt.Rows[0]["ProductName"], "");
                productDetail.CategoryID = Utils.Parse<int>(dt.Rows[0]["CategoryID"], 0);
                productDetail.CategoryNo = Utils.Parse<string>(dt.Rows[0]["CategoryNo"], "");
                productDetail.SubCategoryID = Utils.Parse<string>(dt.Rows[0]["SubCategoryID"], "");
                productDetail.ProductNo = Utils.Parse<string>(dt.Rows[0]["ProductNo"], "");
                productDetail.BrandID = Utils.Parse<int>(dt.Rows[0]["BrandID"], 0);
                productDetail.BrandName = Utils.Parse<string>(dt.Rows[0]["BrandName"], "");
                productDetail.ShortDesc = Utils.Parse<string>(dt.Rows[0]["ShortDesc"], "");
                productDetail.Unit = Utils.Parse<string>(dt.Rows[0]["Unit"], "");
                productDetail.Weight = Utils.Parse<decimal>(dt.Rows[0]["Weight"], 0);
                productDetail.MarketPrice = Utils.Parse<decimal>(dt.Rows[0]["MarketPrice"], 0);
                productDetail.MemberPrice = Utils.Parse<decimal>(dt.Rows[0]["MemberPrice"], 0);
                productDetail.Score = Utils.Parse<int>(dt.Rows[0]["Score"], 0);
                // The nopic.gif fallbacks match the reader overload.
                productDetail.ThumbnailImg = Utils.Parse<string>(dt.Rows[0]["ThumbnailImg"], "nopic.gif");
                productDetail.ProductImg = Utils.Parse<string>(dt.Rows[0]["ProductImg"], "nopic.gif");
                productDetail.Description = Utils.Parse<string>(dt.Rows[0]["Description"], "");
                productDetail.PackingList = Utils.Parse<string>(dt.Rows[0]["PackingList"], "");
                productDetail.AfterService = Utils.Parse<string>(dt.Rows[0]["AfterService"], "");
                productDetail.Storage = Utils.Parse<int>(dt.Rows[0]["Storage"], 0);
                productDetail.AarnNum = Utils.Parse<int>(dt.Rows[0]["AarnNum"], 1);
                // IsForSale uses Parse<byte> here, while the reader overload uses
                // Utils.GetDbIntValue.
                productDetail.IsForSale = Utils.Parse<byte>(dt.Rows[0]["IsForSale"], (byte)0);
                productDetail.IsBuyLimited = Utils.Parse<byte>(dt.Rows[0]["IsBuyLimited"], (byte)0);
                productDetail.IsPackaged = Utils.Parse<byte>(dt.Rows[0]["IsPackaged"], (byte)0);
                productDetail.PackageInfo = Utils.Parse<string>(dt.Rows[0]["PackageInfo"], "");
                productDetail.AddTime = Utils.Parse<string>(dt.Rows[0]["AddTime"], "");
                productDetail.Status = Utils.Parse<int>(dt.Rows[0]["Status"], 0);
                // Same 9999999 fallback for Sort as the reader overload.
                productDetail.Sort = Utils.Parse<int>(dt.Rows[0]["Sort"], 9999999);
                productDetail.IsVirtual = Utils.Parse<byte>(dt.Rows[0]["IsVirtual"], (byte)0);
                productDetail.CanReview = Utils.Parse<int>(dt.Rows[0]["CanReview"], 1);
                productDetail.IsDiscount = Utils.Parse<byte>(dt.Rows[0]["IsDiscount"], (byte)1);
                productDetail.Hits = Utils.Parse<int>(dt.Rows[0]["Hits"], 0);
                productDetail.MiniBuyNum = Utils.Parse<int>(dt.Rows[0]["MiniBuyNum"], 1);
                productDetail.Spec = Utils.Parse<string>(dt.Rows[0]["Spec"], "");
                productDetail.SpecDesc = Utils.Parse<string>(dt.Rows[0]["SpecDesc"], "");
                productDetail.Properties = Utils.Parse<string>(dt.Rows[0]["Properties"], "");
                productDetail.SaleNum = Utils.Parse<int>(dt.Rows[0]["SaleNum"], 0);
                productDetail.Title = Utils.Parse<string>(dt.Rows[0]["Title"], "");
                productDetail.MetaKeywords = Utils.Parse<string>(dt.Rows[0]["MetaKeywords"], "");
                productDetail.MetaDescription = Utils.Parse<string>(dt.Rows[0]["MetaDescription"], "");
                productDetail.Keyword = Utils.Parse<string>(dt.Rows[0]["Keyword"], "");
                productDetail.SupplierID = Utils.Parse<int>(dt.Rows[0]["SupplierID"], 0);
                productDetail.SupplierName = Utils.Parse<string>(dt.Rows[0]["SupplierName"], "");
                productDetail.UseScore = Utils.Parse<int>(dt.Rows[0]["UseScore"], 0);
                productDetail.P1 = Utils.Parse<int>(dt.Rows[0]["P1"], 0);
                productDetail.P2 = Utils.Parse<int>(dt.Rows[0]["P2"], 0);
                productDetail.P3 = Utils.Parse<int>(dt.Rows[0]["P3"], 0);
                productDetail.P4 = Utils.Parse<int>(dt.Rows[0]["P4"], 0);
                productDetail.P5 = Utils.Parse<int>(dt.Rows[0]["P5"], 0);
                productDetail.P6 = Utils.Parse<int>(dt.Rows[0]["P6"], 0);
                productDetail.P7 = Utils.Parse<int>(dt.Rows[0]["P7"], 0);
                productDetail.P8 = Utils.Parse<int>(dt.Rows[0]["P8"], 0);
                productDetail.P9 = Utils.Parse<int>(dt.Rows[0]["P9"], 0);
                productDetail.P10 = Utils.Parse<int>(dt.Rows[0]["P10"], 0);
                productDetail.ImgFolder = Utils.Parse<string>(dt.Rows[0]["ImgFolder"], "");
                productDetail.IsDlvUnit = Utils.Parse<byte>(dt.Rows[0]["IsDlvUnit"], (byte)0);
                productDetail.DlvUnit = Utils.Parse<int>(dt.Rows[0]["DlvUnit"], 0);
                productDetail.IsOfferInvoice = Utils.Parse<byte>(dt.Rows[0]["IsOfferInvoice"], (byte)0);
                // This overload does not read Reviews, PJ1 to PJ5 or PingFen. Those fields stay at
                // ProductDetail's defaults, and the table need not contain those columns.
                productDetail.IsNeedStorage = Utils.Parse<byte>(dt.Rows[0]["IsNeedStorage"], (byte)1);
                productDetail.SkuMap = Utils.Parse<string>(dt.Rows[0]["SkuMap"], "");
                // IsDel is still mapped, so callers can tell soft-deleted rows apart.
                productDetail.IsDel = Utils.Parse<int>(dt.Rows[0]["IsDel"], 0);
                return productDetail;
            }
            else
                return null;
        }

        /// <summary>
        /// 获取商品详情
        /// </summary>
        /// <param name="dt">商品数据表</param>
        /// <returns>商品详情</returns>
        public static ProductDetail GetPdtUIDetail(DataTable dt)
        {
            // The ProductDetail is created before the row check, so an empty table returns an
            // empty object rather than null. Callers cannot test for null to detect a missing
            // product here.
            ProductDetail productDetail = new ProductDetail();
            if (dt.Rows.Count > 0)
            {
                // Maps a different column set from GetPdtDetail(DataTable). SubCategoryID,
                // AarnNum, IsBuyLimited, IsPackaged, Sort, IsVirtual, CanReview, IsDiscount,
                // Keyword, P1 to P10 and IsDel are not read, while the review scores and the
                // promotion columns are.
                productDetail.ProductID = Utils.Parse<int>(dt.Rows[0]["ProductID"], 0); 
                productDetail.ProductName = Utils.Parse<string>(dt.Rows[0]["ProductName"], "");
                productDetail.CategoryID = Utils.Parse<int>(dt.Rows[0]["CategoryID"], 0);
                productDetail.CategoryNo = Utils.Parse<string>(dt.Rows[0]["CategoryNo"], "");
                productDetail.ProductNo = Utils.Parse<string>(dt.Rows[0]["ProductNo"], "");
                productDetail.BrandID = Utils.Parse<int>(dt.Rows[0]["BrandID"], 0);
                productDetail.BrandName = Utils.Parse<string>(dt.Rows[0]["BrandName"], "");
                productDetail.ShortDesc = Utils.Parse<string>(dt.Rows[0]["ShortDesc"], "");
                productDetail.Unit = Utils.Parse<string>(dt.Rows[0]["Unit"], "");
                productDetail.Weight = Utils.Parse<decimal>(dt.Rows[0]["Weight"], 0);
                // IsForSale and Status are read early in this mapper but with the same types and
                // fallbacks as the other DataTable overload.
                productDetail.IsForSale = Utils.Parse<byte>(dt.Rows[0]["IsForSale"], (byte)0);
                productDetail.Status = Utils.Parse<int>(dt.Rows[0]["Status"], 0);
                productDetail.MarketPrice = Utils.Parse<decimal>(dt.Rows[0]["MarketPrice"], 0);
                productDetail.MemberPrice = Utils.Parse<decimal>(dt.Rows[0]["MemberPrice"], 0);
                productDetail.Score = Utils.Parse<int>(dt.Rows[0]["Score"], 0);
                productDetail.ThumbnailImg = Utils.Parse<string>(dt.Rows[0]["ThumbnailImg"], "nopic.gif");
                productDetail.ProductImg = Utils.Parse<string>(dt.Rows[0]["ProductImg"], "nopic.gif");
                productDetail.Description = Utils.Parse<string>(dt.Rows[0]["Description"], "");
                productDetail.PackingList = Utils.Parse<string>(dt.Rows[0]["PackingList"], "");
                productDetail.AfterService = Utils.Parse<string>(dt.Rows[0]["AfterService"], "");
                productDetail.Storage = Utils.Parse<int>(dt.Rows[0]["Storage"], 0);
                productDetail.PackageInfo = Utils.Parse<string>(dt.Rows[0]["PackageInfo"], "");
                productDetail.AddTime = Utils.Parse<string>(dt.Rows[0]["AddTime"], "");
                productDetail.Hits = Utils.Parse<int>(dt.Rows[0]["Hits"], 0);
                productDetail.MiniBuyNum = Utils.Parse<int>(dt.Rows[0]["MiniBuyNum"], 1);
                productDetail.Spec = Utils.Parse<string>(dt.Rows[0]["Spec"], "");
                productDetail.SpecDesc = Utils.Parse<string>(dt.Rows[0]["SpecDesc"], "");
                productDetail.Properties = Utils.Parse<string>(dt.Rows[0]["Properties"], "");
                productDetail.SaleNum = Utils.Parse<int>(dt.Rows[0]["SaleNum"], 0);
                productDetail.Title = Utils.Parse<string>(dt.Rows[0]["Title"], "");
                productDetail.MetaKeywords = Utils.Parse<string>(dt.Rows[0]["MetaKeywords"], "");
                productDetail.MetaDescription = Utils.Parse<string>(dt.Rows[0]["MetaDescription"], "");
                productDetail.SupplierID = Utils.Parse<int>(dt.Rows[0]["SupplierID"], 0);
                productDetail.SupplierName = Utils.Parse<string>(dt.Rows[0]["SupplierName"], "");
                productDetail.UseScore = Utils.Parse<int>(dt.Rows[0]["UseScore"], 0);
                productDetail.ImgFolder = Utils.Parse<string>(dt.Rows[0]["ImgFolder"], "");
                productDetail.IsDlvUnit = Utils.Parse<byte>(dt.Rows[0]["IsDlvUnit"], (byte)0);
                productDetail.DlvUnit = Utils.Parse<int>(dt.Rows[0]["DlvUnit"], 0);
                productDetail.IsOfferInvoice = Utils.Parse<byte>(dt.Rows[0]["IsOfferInvoice"], (byte)0);
                // Review count and scores, which the plain DataTable overload leaves out.
                productDetail.Reviews = Utils.Parse<int>(dt.Rows[0]["Reviews"], 0);
                productDetail.PJ1 = Utils.Parse<decimal>(dt.Rows[0]["PJ1"], 0);
                productDetail.PJ2 = Utils.Parse<decimal>(dt.Rows[0]["PJ2"], 0);
                productDetail.PJ3 = Utils.Parse<decimal>(dt.Rows[0]["PJ3"], 0);
                productDetail.PJ4 = Utils.Parse<decimal>(dt.Rows[0]["PJ4"], 0);
                productDetail.PJ5 = Utils.Parse<decimal>(dt.Rows[0]["PJ5"], 0);
                productDetail.PingFen = Utils.Parse<decimal>(dt.Rows[0]["PingFen"], 0);
                productDetail.IsNeedStorage = Utils.Parse<byte>(dt.Rows[0]["IsNeedStorage"], (byte)1);
                productDetail.SkuMap = Utils.Parse<string>(dt.Rows[0]["SkuMap"], "");
                
                // From here on, Utils.Parse is called without a fallback argument, so its
                // one-argument overload decides what a null column yields.
                productDetail.Address = Utils.Parse<string>(dt.Rows[0]["Address"]);
                // IsPromotion is true only when the column parses to exactly 1. Any other value,
                // such as 0 or 2, reads as false.
                productDetail.IsPromotion = Utils.Parse<int>(dt.Rows[0]["IsPromotion"])==1;
                // PmtPrice falls back to -1 rather than 0, so a missing promotion price reads
                // differently from a price of zero.
                productDetail.PmtPrice = Utils.Parse<decimal>(dt.Rows[0]["PmtPrice"],-1);
                // PmtEndTime is parsed as a DateTime through the one-argument overload.
                productDetail.PmtEndTime = Utils.Parse<DateTime>(dt.Rows[0]["PmtEndTime"]);

                // Hpd, Zpd and Cpd are read as strings with no explicit fallback.
                productDetail.Hpd = Utils.Parse<string>(dt.Rows[0]["Hpd"]);
                productDetail.Zpd = Utils.Parse<string>(dt.Rows[0]["Zpd"]);
                productDetail.Cpd = Utils.Parse<string>(dt.Rows[0]["Cpd"]);
                // Returns the same object that the empty-table path returns, now filled from the
                // first row.
                return productDetail;
            }
            // Reached only for an empty table. The object's fields are all at their initial
            // values.
            return productDetail;
        }
		/// <summary>
		/// 获取全部商品
		/// </summary>
		/// <returns>商品集</returns>
		public static SqlDataReader GetPdtDBs()
		{
			// Selects every column of every Product row, including rows that DeletePdt has marked,
			// ordered by ProductID.
			string sqlstr = "SELECT * FROM Product ORDER BY ProductID ";
			// The open SqlDataReader is handed to the caller, which must read and close it; this
			// method never closes it.
			return MeltaRoDB.ExecuteReader(CommandType.Text, sqlstr);
		}

		/// <summary>
		/// 添加新商品
		/// </summary>
		/// <param name="product">商品信息</param>
		/// <param name="addPic1">添加的图片</param>
		/// <param name="addPic2">添加的图片</param>
		/// <param name="addPic3">中图</param>
		/// <param name="addPic4">中图</param>
		/// <param name="addPic5">大图</param>
		/// <param name="addPic6">大图</param>
		/// <param name="gprices">商品规格组合</param>
		/// <param name="gstocks">商品规格组合</param>
		/// <param name="gcodes">商品规格组合</param>
		/// <param name="props">商品属性</param>
		/// <param name="propsdesc">商品属性</param>
		/// <param name="propsname">商品属性</param>
		/// <param name="addFit">添加的配件</param>
		/// <param name="delFit">删除的配件</param>
		/// <param name="addRlt">添加的关联商品</param>
		/// <param name="delRlt">删除的关联商品</param>
		/// <param name="imgFolder">图片目录</param>
		/// <param name="errorFlag">错误标识</param>
		/// <param name="errorMsg">错误信息</param>
		/// <param name="pid">商品ID</param>
		public static void AddPdt(ProductDetail product,
			string addPic1,
			string addPic2,
			string addPic3,
			string addPic4,
			string addPic5,
			string addPic6,
			string gprices, string gstocks, string gcodes,
			string props, string propsdesc, string propsname,
			string addFit, string delFit,
			string addRlt, string delRlt,
			ref string imgFolder, ref int errorFlag, ref string errorMsg, ref int pid)
		{
			// The four outputs come first, so prams[0] to prams[3] map to errorFlag, errorMsg,
			// productid and imgfolder after the call; reordering the array changes what each ref
			// argument receives. The product's CategoryID is not sent, only CategoryNo and
			// SubCategoryID. @addTime is taken from DateTime.Now.ToString() rather than from
			// product.AddTime, so its text follows the current culture.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddOutParam("@productid", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@imgfolder", SqlDbType.VarChar, 20),
					
					MeltaRoDB.AddInParam("@productName", SqlDbType.NVarChar, 255, product.ProductName),
					MeltaRoDB.AddInParam("@categoryNo", SqlDbType.NVarChar, 20, product.CategoryNo),
					MeltaRoDB.AddInParam("@subCategoryID", SqlDbType.NVarChar, 20, product.SubCategoryID),
					MeltaRoDB.AddInParam("@productNo", SqlDbType.NVarChar, 50, product.ProductNo),
					MeltaRoDB.AddInParam("@brandID", SqlDbType.Int, 4, product.BrandID),
					MeltaRoDB.AddInParam("@brandName", SqlDbType.NVarChar, 50, product.BrandName),
					MeltaRoDB.AddInParam("@shortDesc", SqlDbType.NVarChar, 255, product.ShortDesc),
					MeltaRoDB.AddInParam("@unit", SqlDbType.NVarChar, 10, product.Unit),
					MeltaRoDB.AddInParam("@weight", SqlDbType.Decimal, 9, product.Weight),
					MeltaRoDB.AddInParam("@marketPrice", SqlDbType.Decimal, 9, product.MarketPrice),
					MeltaRoDB.AddInParam("@memberPrice", SqlDbType.Decimal, 9, product.MemberPrice),
					MeltaRoDB.AddInParam("@score", SqlDbType.Int, 4, product.Score),
					MeltaRoDB.AddInParam("@description", SqlDbType.NText, 0, product.Description),
					MeltaRoDB.AddInParam("@packingList", SqlDbType.VarChar, 500, product.PackingList),
					MeltaRoDB.AddInParam("@afterService", SqlDbType.VarChar, 1000, product.AfterService),
					MeltaRoDB.AddInParam("@storage", SqlDbType.Int, 4, product.Storage),
					MeltaRoDB.AddInParam("@aarnNum", SqlDbType.Int, 4, product.AarnNum),
					MeltaRoDB.AddInParam("@isForSale", SqlDbType.TinyInt, 1, product.IsForSale),
					MeltaRoDB.AddInParam("@isBuyLimited", SqlDbType.TinyInt, 1, product.IsBuyLimited),
					MeltaRoDB.AddInParam("@isPackaged", SqlDbType.TinyInt, 1, product.IsPackaged),
					MeltaRoDB.AddInParam("@packageInfo", SqlDbType.NVarChar, 1500, product.PackageInfo),
					MeltaRoDB.AddInParam("@addTime", SqlDbType.VarChar, 20, DateTime.Now.ToString()),
					MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, product.Status),
					MeltaRoDB.AddInParam("@sort", SqlDbType.Int, 4, product.Sort),
					MeltaRoDB.AddInParam("@isVirtual", SqlDbType.TinyInt, 1, product.IsVirtual),
					MeltaRoDB.AddInParam("@canReview", SqlDbType.TinyInt, 1, product.CanReview),
					MeltaRoDB.AddInParam("@isDiscount", SqlDbType.TinyInt, 1, product.IsDiscount),
					
					MeltaRoDB.AddInParam("@spec", SqlDbType.NVarChar, 2000, product.Spec),
					MeltaRoDB.AddInParam("@specDesc", SqlDbType.NVarChar, 2000, product.SpecDesc),
					MeltaRoDB.AddInParam("@properties", SqlDbType.NText, 0, product.Properties),
					MeltaRoDB.AddInParam("@title", SqlDbType.NVarChar, 200, product.Title),
					MeltaRoDB.AddInParam("@metaKeywords", SqlDbType.NVarChar, 200, product.MetaKeywords),
					MeltaRoDB.AddInParam("@metaDescription", SqlDbType.NVarChar, 200, product.MetaDescription),
					MeltaRoDB.AddInParam("@keyword", SqlDbType.NVarChar, 200, product.Keyword),
					MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, product.SupplierID),
					MeltaRoDB.AddInParam("@useScore", SqlDbType.Int, 4, product.UseScore),
					MeltaRoDB.AddInParam("@p1", SqlDbType.TinyInt, 1, product.P1),
					MeltaRoDB.AddInParam("@p2", SqlDbType.TinyInt, 1, product.P2),
					MeltaRoDB.AddInParam("@p3", SqlDbType.TinyInt, 1, product.P3),
					MeltaRoDB.AddInParam("@p4", SqlDbType.TinyInt, 1, product.P4),
					MeltaRoDB.AddInParam("@p5", SqlDbType.TinyInt, 1, product.P5),
					MeltaRoDB.AddInParam("@p6", SqlDbType.TinyInt, 1, product.P6),
					MeltaRoDB.AddInParam("@p7", SqlDbType.TinyInt, 1, product.P7),
					MeltaRoDB.AddInParam("@p8", SqlDbType.TinyInt, 1, product.P8),
					MeltaRoDB.AddInParam("@p9", SqlDbType.TinyInt, 1, product.P9),
					MeltaRoDB.AddInParam("@p10", SqlDbType.TinyInt, 1, product.P10),

					MeltaRoDB.AddInParam("@isDlvUnit", SqlDbType.Int, 4, product.IsDlvUnit),
					MeltaRoDB.AddInParam("@dlvUnit", SqlDbType.Int, 4, product.DlvUnit),
					MeltaRoDB.AddInParam("@isOfferInvoice", SqlDbType.Int, 4, product.IsOfferInvoice),
					MeltaRoDB.AddInParam("@isNeedStorage", SqlDbType.Int, 4, product.IsNeedStorage),
					
					MeltaRoDB.AddInParam("@addPic1", SqlDbType.VarChar, 200, addPic1),
					MeltaRoDB.AddInParam("@addPic2", SqlDbType.VarChar, 200, addPic2),
					MeltaRoDB.AddInParam("@addPic3", SqlDbType.VarChar, 200, addPic3),
					MeltaRoDB.AddInParam("@addPic4", SqlDbType.VarChar, 200, addPic4),
					MeltaRoDB.AddInParam("@addPic5", SqlDbType.VarChar, 200, addPic5),
					MeltaRoDB.AddInParam("@addPic6", SqlDbType.VarChar, 200, addPic6),

					MeltaRoDB.AddInParam("@gprices", SqlDbType.VarChar, 500, gprices),
					MeltaRoDB.AddInParam("@gstocks", SqlDbType.VarChar, 500, gstocks),
					MeltaRoDB.AddInParam("@gcodes", SqlDbType.VarChar, 500, gcodes),

					MeltaRoDB.AddInParam("@props", SqlDbType.VarChar, 500, props),
					MeltaRoDB.AddInParam("@propsDesc", SqlDbType.VarChar, 8000, propsdesc),
					MeltaRoDB.AddInParam("@propsname", SqlDbType.VarChar, 8000, propsname),
					MeltaRoDB.AddInParam("@addFit", SqlDbType.VarChar, 1000, addFit),
					MeltaRoDB.AddInParam("@delFit", SqlDbType.VarChar, 1000, delFit),
					MeltaRoDB.AddInParam("@addRlt", SqlDbType.VarChar, 1000, addRlt),
					MeltaRoDB.AddInParam("@delRlt", SqlDbType.VarChar, 1000, delRlt)

				};

			// Runs XpProc_Pdt_Insert and discards the affected-row count, so the outcome reaches
			// the caller only through errorFlag, errorMsg and pid.
			MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Pdt_Insert", prams);

			// errorFlag falls back to 0 when the procedure leaves it unset.
			errorFlag = Utils.Parse<int>(prams[0].Value, 0);
			// errorMsg falls back to the empty string.
			errorMsg = Utils.Parse<string>(prams[1].Value, "");
			// pid receives the value of @productid, with 0 as the fallback when none is set.
			pid = Utils.Parse<int>(prams[2].Value, 0);
			// imgFolder receives the folder value the procedure sets, declared as at most 20
			// characters.
			imgFolder = Utils.Parse<string>(prams[3].Value, "");
		}

		/// <summary>
		/// 修改商品
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <param name="product">商品信息</param>
		/// <param name="addPic1">添加的图片</param>
		/// <param name="addPic2">添加的图片</param>
		/// <param name="addPic3">添加的图片</param>
		/// <param name="addPic4">添加的图片</param>
		/// <param name="addPic5">添加的图片</param>
		/// <param name="addPic6">添加的图片</param>
		/// <param name="addPos">添加图片的位置</param>
		/// <param name="delPic">删除的图片</param>
		/// <param name="updatePic">更新的图片</param>
		/// <param name="updatePos">更新图片的位置</param>
		/// <param name="gids">商品规格组合</param>
		/// <param name="gprices">商品规格组合</param>
		/// <param name="gstocks">商品规格组合</param>
		/// <param name="gcodes">商品规格组合</param>
		/// <param name="props">商品属性</param>
		/// <param name="propsdesc">商品属性</param>
		/// <param name="propsname">商品属性</param>
		/// <param name="addFit">添加的配件</param>
		/// <param name="delFit">删除的配件</param>
		/// <param name="addRlt">添加的关联商品</param>
		/// <param name="delRlt">删除的关联商品</param>
		/// <param name="imgFolder">图片目录</param>
		/// <param name="errorFlag">错误标识</param>
		/// <param name="errorMsg">错误信息</param>
		/// <returns>影响行数</returns>
		public static int UpdatePdt(int productID, ProductDetail product,
			string addPic1,
			string addPic2,
			string addPic3,
			string addPic4,
			string addPic5,
			string addPic6,
			string addPos,
			string delPic,
			string updatePic,
			string updatePos,
			
			string gids, string gprices, string gstocks, string gcodes,
			
			string props, string propsdesc, string propsname,
			
			string addFit, string delFit,
			string addRlt, string delRlt,
			ref string imgFolder, ref int errorFlag, ref string errorMsg)
		{
			// There are three outputs here, so imgfolder sits at prams[2], not at prams[3] as in
			// AddPdt. @ProductID identifies the row to change. Unlike AddPdt, this method sends
			// CategoryID and product.UpdateTime and does not send Sort; @addPos, @delPic,
			// @updatePic and @updatePos describe image changes, alongside the six addPic slots.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddOutParam("@imgfolder", SqlDbType.VarChar, 20),
					MeltaRoDB.AddInParam("@ProductID", SqlDbType.Int, 4, productID),
					MeltaRoDB.AddInParam("@productName", SqlDbType.NVarChar, 255, product.ProductName),
					MeltaRoDB.AddInParam("@categoryID", SqlDbType.Int, 4, product.CategoryID),
					MeltaRoDB.AddInParam("@categoryNo", SqlDbType.NVarChar, 20, product.CategoryNo),
					MeltaRoDB.AddInParam("@subCategoryID", SqlDbType.NVarChar, 20, product.SubCategoryID),
					MeltaRoDB.AddInParam("@productNo", SqlDbType.NVarChar, 50, product.ProductNo),
					MeltaRoDB.AddInParam("@brandID", SqlDbType.Int, 4, product.BrandID),
					MeltaRoDB.AddInParam("@brandName", SqlDbType.NVarChar, 50, product.BrandName),
					MeltaRoDB.AddInParam("@shortDesc", SqlDbType.NVarChar, 255, product.ShortDesc),
					MeltaRoDB.AddInParam("@unit", SqlDbType.NVarChar, 10, product.Unit),

					MeltaRoDB.AddInParam("@weight", SqlDbType.Decimal, 9, product.Weight),
					MeltaRoDB.AddInParam("@marketPrice", SqlDbType.Decimal, 9, product.MarketPrice),
					MeltaRoDB.AddInParam("@memberPrice", SqlDbType.Decimal, 9, product.MemberPrice),
					MeltaRoDB.AddInParam("@score", SqlDbType.Int, 4, product.Score),
					MeltaRoDB.AddInParam("@description", SqlDbType.NText, 0, product.Description),

					MeltaRoDB.AddInParam("@packingList", SqlDbType.VarChar, 500, product.PackingList),
					MeltaRoDB.AddInParam("@afterService", SqlDbType.VarChar, 1000, product.AfterService),
					MeltaRoDB.AddInParam("@storage", SqlDbType.Int, 4, product.Storage),
					MeltaRoDB.AddInParam("@aarnNum", SqlDbType.Int, 4, product.AarnNum),
					MeltaRoDB.AddInParam("@isForSale", SqlDbType.TinyInt, 1, product.IsForSale),
					MeltaRoDB.AddInParam("@isBuyLimited", SqlDbType.TinyInt, 1, product.IsBuyLimited),
					MeltaRoDB.AddInParam("@isPackaged", SqlDbType.TinyInt, 1, product.IsPackaged),
					MeltaRoDB.AddInParam("@packageInfo", SqlDbType.NVarChar, 1500, product.PackageInfo),
					MeltaRoDB.AddInParam("@updateTime", SqlDbType.VarChar, 20, product.UpdateTime),
					MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, product.Status),
					MeltaRoDB.AddInParam("@isVirtual", SqlDbType.TinyInt, 1, product.IsVirtual),
					MeltaRoDB.AddInParam("@canReview", SqlDbType.TinyInt, 1, product.CanReview),
					MeltaRoDB.AddInParam("@isDiscount", SqlDbType.TinyInt, 1, product.IsDiscount),
					MeltaRoDB.AddInParam("@spec", SqlDbType.NVarChar, 2000, product.Spec),
					MeltaRoDB.AddInParam("@specDesc", SqlDbType.NVarChar, 2000, product.SpecDesc),
					MeltaRoDB.AddInParam("@properties", SqlDbType.NText, 0, product.Properties),
					MeltaRoDB.AddInParam("@title", SqlDbType.NVarChar, 200, product.Title),
					MeltaRoDB.AddInParam("@metaKeywords", SqlDbType.NVarChar, 200, product.MetaKeywords),
					MeltaRoDB.AddInParam("@metaDescription", SqlDbType.NVarChar, 200, product.MetaDescription),
					MeltaRoDB.AddInParam("@keyword", SqlDbType.NVarChar, 200, product.Keyword),
					MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, product.SupplierID),
					MeltaRoDB.AddInParam("@useScore", SqlDbType.Int, 4, product.UseScore),
					MeltaRoDB.AddInParam("@p1", SqlDbType.TinyInt, 1, product.P1),
					MeltaRoDB.AddInParam("@p2", SqlDbType.TinyInt, 1, product.P2),
					MeltaRoDB.AddInParam("@p3", SqlDbType.TinyInt, 1, product.P3),
					MeltaRoDB.AddInParam("@p4", SqlDbType.TinyInt, 1, product.P4),
					MeltaRoDB.AddInParam("@p5", SqlDbType.TinyInt, 1, product.P5),
					MeltaRoDB.AddInParam("@p6", SqlDbType.TinyInt, 1, product.P6),
					MeltaRoDB.AddInParam("@p7", SqlDbType.TinyInt, 1, product.P7),
					MeltaRoDB.AddInParam("@p8", SqlDbType.TinyInt, 1, product.P8),
					MeltaRoDB.AddInParam("@p9", SqlDbType.TinyInt, 1, product.P9),
					MeltaRoDB.AddInParam("@p10", SqlDbType.TinyInt, 1, product.P10),
					MeltaRoDB.AddInParam("@isDlvUnit", SqlDbType.Int, 4, product.IsDlvUnit),
					MeltaRoDB.AddInParam("@dlvUnit", SqlDbType.Int, 4, product.DlvUnit),
					MeltaRoDB.AddInParam("@isOfferInvoice", SqlDbType.Int, 4, product.IsOfferInvoice),
					MeltaRoDB.AddInParam("@isNeedStorage", SqlDbType.Int, 4, product.IsNeedStorage),
					MeltaRoDB.AddInParam("@addPic1", SqlDbType.VarChar, 200, addPic1),
					MeltaRoDB.AddInParam("@addPic2", SqlDbType.VarChar, 200, addPic2),
					MeltaRoDB.AddInParam("@addPic3", SqlDbType.VarChar, 200, addPic3),
					MeltaRoDB.AddInParam("@addPic4", SqlDbType.VarChar, 200, addPic4),
					MeltaRoDB.AddInParam("@addPic5", SqlDbType.VarChar, 200, addPic5),
					MeltaRoDB.AddInParam("@addPic6", SqlDbType.VarChar, 200, addPic6),
					
					MeltaRoDB.AddInParam("@addPos", SqlDbType.VarChar, 20, addPos),
					MeltaRoDB.AddInParam("@delPic", SqlDbType.VarChar, 200, delPic),
					MeltaRoDB.AddInParam("@updatePic", SqlDbType.VarChar, 200, updatePic),
					MeltaRoDB.AddInParam("@updatePos", SqlDbType.VarChar, 20, updatePos),
					MeltaRoDB.AddInParam("@gids", SqlDbType.VarChar, 500, gids),
					MeltaRoDB.AddInParam("@gprices", SqlDbType.VarChar, 500, gprices),
					MeltaRoDB.AddInParam("@gstocks", SqlDbType.VarChar, 500, gstocks),
					MeltaRoDB.AddInParam("@gcodes", SqlDbType.VarChar, 500, gcodes),
					MeltaRoDB.AddInParam("@props", SqlDbType.VarChar, 500, props),
					MeltaRoDB.AddInParam("@propsDesc", SqlDbType.VarChar, 8000, propsdesc),
					MeltaRoDB.AddInParam("@propsname", SqlDbType.VarChar, 8000, propsname),
					MeltaRoDB.AddInParam("@addFit", SqlDbType.VarChar, 1000, addFit),
					MeltaRoDB.AddInParam("@delFit", SqlDbType.VarChar, 1000, delFit),
					MeltaRoDB.AddInParam("@addRlt", SqlDbType.VarChar, 1000, addRlt),
					MeltaRoDB.AddInParam("@delRlt", SqlDbType.VarChar, 1000, delRlt)
				};

			// Unlike AddPdt, this method returns the affected-row count from ExecuteNonQuery. The
			// count depends on the procedure's statements, and it is -1 if the procedure turns
			// counts off with SET NOCOUNT ON.
			int result = MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Pdt_Update", prams);
			// Outputs are read only after execution, using the same indexes as their places in the
			// array.
			errorFlag = Utils.Parse<int>(prams[0].Value, 0);
			errorMsg = Utils.Parse<string>(prams[1].Value, "");
			// imgFolder falls back to the empty string when the procedure does not set it.
			imgFolder = Utils.Parse<string>(prams[2].Value, "");
			return result;
		}

		/// <summary>
		/// 删除商品
		/// </summary>
		/// <param name="productID">商品ID</param>
		/// <returns>影响行数</returns>
		public static int DeletePdt(int productID)
		{
			// The only input is the product ID, bound as a parameter.
			SqlParameter[] prams = 
				{
					MeltaRoDB.AddInParam("@productID", SqlDbType.Int, 4, productID)
				};
            // Soft delete: the row stays in Product with isdel set to 1 and status and isforsale
            // set to 0. Listing filters that require Status = 1 and IsForSale = 1, such as
            // GetPdtTable's, therefore drop it, while GetPdtDetail and GetPdtDBs still return it.
            string sqlstr = "update Product set isdel=1 ,status=0,isforsale=0 where ProductID= @productID";

            // Returns the number of rows updated, which is 0 when no product has that ID.
            return MeltaRoDB.ExecuteNonQuery(CommandType.Text, sqlstr, prams);
		}

		/// <summary>
		/// 判断字符串是否全为数字
		/// </summary>
		/// <param name="value">字符串</param>
		/// <returns>全为数字时为true</returns>
		private static bool IsDigits(string value)
		{
			// Null and empty both return false, so an empty catID or brandID never adds a filter
			// in GetPdtTable.
			if (string.IsNullOrEmpty(value))
			{
				return false;
			}
			foreach (char c in value)
			{
				// Only the ASCII characters 0 to 9 pass. For example, "12" returns true, while
				// "-1", "1.5" and "1 2" return false at their first non-digit.
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			// Reached only when every character was a digit.
			return true;
		}

		/// <summary>
		/// 获取商品集
		/// </summary>
		/// <param name="catID">商品所在类</param>
		/// <param name="brandID">商品所属品牌</param>
		/// <param name="CurPage">当前页</param>
		/// <param name="PageSize">每页大小</param>
		/// <param name="orderSort">排序方式</param>
		/// <param name="paras">自定义条件</param>
		/// <param name="supplierID">供应商ID</param>
		/// <param name="Products">商品总数</param>
		/// <returns>商品集Table</returns>
		public static DataTable GetPdtTable(string catID, string brandID, int CurPage, int PageSize, string orderSort, string paras, int supplierID, ref int Products)
		{
            // Starts the filter text that listpagetext receives as @total. The text has no WHERE
            // keyword, and every later piece is appended with a leading " and ". Products with
            // IsPackaged equal to 1 are always excluded, along with those not on sale.
            string sqlstr = " Status =1 and IsForSale = 1 and IsPackaged <> 1";
			// A two-digit, all-digit catID matches every subcategoryId whose first two characters
			// equal it; for example, "12" keeps "1201" and "1205". The value is appended without
			// quotes, and IsDigits limits it to digit strings.
			if (catID != "0" && catID.Length == 2 && IsDigits(catID))
			{
				sqlstr += " and left(subcategoryId,2)=" + catID;
			}
			else if (catID != "0" && catID.Length == 4 && IsDigits(catID))
			{
				sqlstr += " and  subcategoryId=" + catID;
			}
			// A brandID of "0", an empty string, or one containing any non-digit adds no brand
			// filter.
			if (brandID != "0" && IsDigits(brandID))
			{
				sqlstr += " and BrandID = " + brandID;
			}
			// -1 means all suppliers; any other number, including 0, filters to that SupplierID.
			if (supplierID != -1)
			{
				sqlstr += " and SupplierID = " + supplierID;
			}
			// paras is appended unconditionally after " and ", so callers must pass a complete
			// condition. Example: catID "12", brandID "5", supplierID 3 and paras "1=1" give "
			// Status =1 and IsForSale = 1 and IsPackaged <> 1 and left(subcategoryId,2)=12 and
			// BrandID = 5 and SupplierID = 3 and 1=1".
			sqlstr += " and " + paras;

			// The system configuration is loaded from the database on every call.
			ConfigDB config = new ConfigDB();
			ConfigDetails configDetails = config.GetSystemConfig();
			// When StorageAlert equals 3, only products for which the database function
			// f_getstorage returns more than 0 are kept. Utils.dbo is prepended to the function
			// name.
			if (configDetails.StorageAlert == 3)
			{
                sqlstr +=" and " + Utils.dbo + "f_getstorage(productid) > 0";
			}

			// These are the inputs for the generic paging procedure listpagetext: page size and
			// index, the table and its key column, the filter text, the sort expression, the
			// column list in @kid and "*" in @tt. @rows is the only output and is the ninth
			// element, index 8.
			SqlParameter[] parameters = new SqlParameter[9] {
					MeltaRoDB.AddInParam("@pagerows", SqlDbType.Int, 4, PageSize),
					MeltaRoDB.AddInParam("@pageindex", SqlDbType.Int, 4, CurPage),
                    MeltaRoDB.AddInParam("@tab", SqlDbType.NVarChar, 50, "Product"),
                    MeltaRoDB.AddInParam("@keyid",     SqlDbType.NVarChar, 50, "ProductID"),
                    MeltaRoDB.AddInParam("@total",     SqlDbType.NVarChar, 4000, sqlstr),
                    MeltaRoDB.AddInParam("@sort",      SqlDbType.NVarChar, 50, orderSort),
                    MeltaRoDB.AddInParam("@kid",       SqlDbType.NVarChar, 200, "ProductID,ProductName,ProductNo,BrandName,MarketPrice,MemberPrice,ThumbnailImg,CategoryNo,ShortDesc,ImgFolder,ProductImg"),
                    MeltaRoDB.AddInParam("@tt",        SqlDbType.NVarChar, 50, "*"),
                    MeltaRoDB.AddOutParam("@rows",      SqlDbType.Int, 4)
			};
			// This call passes MeltaRoDB.ConnectionString explicitly, while the other calls in
			// this class use overloads without it.
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.StoredProcedure, "listpagetext", parameters);
			// Convert.ToInt32 has no fallback: a DBNull in @rows makes it throw
			// InvalidCastException, unlike the Utils.Parse reads elsewhere.
			Products = Convert.ToInt32(parameters[8].Value);

			// Only the first result table is returned, and Products carries the total row count
			// for the pager.
			return ds.Tables[0];
		}

        /// <summary>
        /// 获取相关信息,该方法在购买成功后调用，用来确定上一个购买商品的相关商品
        /// </summary>
        /// <param name="pid">货品ID</param>
        /// <param name="mid">会员ID</param>
        /// <param name="recent">最近浏览商品</param>
        /// <returns></returns>
        public static DataSet GetPdtRelateInfo(int pid, int mid, string recent)
        {
            // pid, mid and recent are passed through unchanged, with recent limited to 200
            // characters as declared.
            SqlParameter[] prams =
				{
					MeltaRoDB.AddInParam("@pid", SqlDbType.Int, 4, pid),
                    MeltaRoDB.AddInParam("@mid", SqlDbType.Int, 4, mid),
					MeltaRoDB.AddInParam("@recent", SqlDbType.VarChar, 200, recent)
				};

            // The DataSet holds whatever result sets the procedure returns. No outputs are read
            // back.
            return MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtRelateInfo_Get", prams);
        }

        /// <summary>
        /// 获取单品统计
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="pid"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="sid"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public static DataSet GetProductStatistics(int pageIndex, int pageSize, string pid, DateTime start, DateTime end, int sid, ref int totalCount)
        {
            // @totalCount comes first so it can be read back as prams[0]. @pid is sent as text of
            // up to 8000 characters rather than as an int, and the two dates as DateTime.
            SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalCount", SqlDbType.Int, 4),
				    MeltaRoDB.AddInParam("@pageIndex", SqlDbType.Int, 4, pageIndex),
					MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pid", SqlDbType.VarChar, 8000, pid),
					MeltaRoDB.AddInParam("@start", SqlDbType.DateTime, 8, start),
					MeltaRoDB.AddInParam("@end", SqlDbType.DateTime, 8, end),
                    MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)
				};

            // Runs the statistics procedure for the given page, date range and sid.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ProductStatistics_Select", prams);

            // As in GetPdtTable, Convert.ToInt32 throws on DBNull instead of falling back, so the
            // procedure must always set @totalCount.
            totalCount = Convert.ToInt32(prams[0].Value);
            return ds;
        }

        /// <summary>
        /// 检索商品列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="strWhere"></param>
        /// <param name="sid"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public static DataSet GetProductList(int pageIndex, int pageSize, string strWhere, int sid, ref int totalCount)
        {
            // @totalCount is again first and read back as prams[0]. strWhere is passed to the
            // procedure as text of up to 4000 characters, exactly as given.
            SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalCount", SqlDbType.Int, 4),
				    MeltaRoDB.AddInParam("@pageIndex", SqlDbType.Int, 4, pageIndex),
					MeltaRoDB.AddInParam("@pageSize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@strWhere", SqlDbType.VarChar, 4000, strWhere),
                    MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid)
				};

            // Same calling pattern as GetProductStatistics, with a condition string instead of IDs
            // and dates.
            DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_ProductList_Select", prams);

            // Same no-fallback Convert.ToInt32 read as the other paged methods.
            totalCount = Convert.ToInt32(prams[0].Value);
            return ds;
        }

       /// <summary>
        /// 获取最近浏览的商品
       /// </summary>
       /// <param name="recent"></param>
       /// <returns></returns>
        public static DataTable GetRecentViewPdt(string recent)
        {
            // recent is passed through unchanged, up to 200 characters.
            SqlParameter[] prams =
				{
					MeltaRoDB.AddInParam("@recent", SqlDbType.VarChar, 200, recent)
				};

            // Returns the first result table of the procedure.
            return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtRecentView_Get", prams);
        }
		/// <summary>
		/// 规则搜索商品
		/// </summary>
		/// <param name="ruleBeginTime">开始制定规则时间</param>
		/// <param name="ruleEndTime">结束制定规则时间</param>
		/// <param name="keyword">关键词</param>
		/// <param name="cid">一级分类</param>
		/// <param name="subCat">二级分类</param>
		/// <param name="bid">品牌ID</param>
		/// <param name="pids">商品ID串</param>
		/// <param name="productNo">商家编码</param>
		/// <param name="status">上架状态:为-1时是查询所有</param>
		/// <param name="lowPrice">最小商品价格</param>
		/// <param name="highPrice">最大商品价格</param>
		/// <param name="lowStock">最小商品库存</param>
		/// <param name="highStock">最大商品库存</param>
		/// <param name="startTime">上架开始时间</param>
		/// <param name="endTime">上架结束时间</param>
		/// <param name="tag">商品标成ID串,以逗号分隔</param>
		/// <param name="pageSize">每页数量</param>
		/// <param name="pageNo">页数</param>
		/// <param name="supplierID">供货商ID</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总共数</param>
		/// <param name="errorFlag">错误标识,0正常,1不正常</param>
		/// <param name="errorMsg">错误消息</param>
		/// <returns>商品列表</returns>
		public static DataTable SearchProducts(string ruleBeginTime, string ruleEndTime, string keyword, string cid, string subCat, string bid, string pids, string productNo, int status, decimal lowPrice, decimal highPrice, decimal lowStock, decimal highStock, string startTime, string endTime, string tag, int pageSize, int pageNo, int supplierID,
			ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// The four outputs come first, so prams[0] to prams[3] are totalpage, totalcount,
			// errorflag and errormsg. This overload differs from the next one only by @pbegintime
			// and @pendtime and by the procedure it calls.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					
					//规则需要
					MeltaRoDB.AddInParam("@pbegintime", SqlDbType.VarChar, 50, ruleBeginTime),
					MeltaRoDB.AddInParam("@pendtime", SqlDbType.VarChar, 50, ruleEndTime),

					MeltaRoDB.AddInParam("@key", SqlDbType.VarChar, 100, keyword),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@subcat", SqlDbType.VarChar, 20, subCat),
					MeltaRoDB.AddInParam("@bid", SqlDbType.VarChar, 20, bid),
					MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 2000, pids),
					MeltaRoDB.AddInParam("@productno", SqlDbType.VarChar, 20, productNo),
					MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
					MeltaRoDB.AddInParam("@lowprice", SqlDbType.Decimal, 18, 2, lowPrice),
					MeltaRoDB.AddInParam("@highprice", SqlDbType.Decimal, 18, 2, highPrice),
					MeltaRoDB.AddInParam("@lowstock", SqlDbType.Int, 8, lowStock),
					MeltaRoDB.AddInParam("@highstock", SqlDbType.Int, 20, highStock),
					MeltaRoDB.AddInParam("@starttime", SqlDbType.VarChar, 50, startTime),
					MeltaRoDB.AddInParam("@endtime", SqlDbType.VarChar, 50, endTime),
					MeltaRoDB.AddInParam("@tag", SqlDbType.VarChar, 100, tag),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo),
					MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, supplierID)
				};

			// The table is filled before the outputs are read, because output values exist only
			// after execution.
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtSearchForRule_Get", prams);

			// The outputs are read with the one-argument Utils.Parse, so no explicit fallback is
			// given for them.
			totalPage = Utils.Parse<int>(prams[0].Value);
			totalCount = Utils.Parse<int>(prams[1].Value);
			errorFlag = Utils.Parse<int>(prams[2].Value);
			// errorMsg carries the procedure's message text, up to 200 characters.
			errorMsg = Utils.Parse<string>(prams[3].Value);

			return dt;
		}

		/// <summary>
		/// 搜索商品
		/// </summary>
		/// <param name="keyword">关键词</param>
		/// <param name="cid">一级分类</param>
		/// <param name="subCat">二级分类</param>
		/// <param name="bid">品牌ID</param>
		/// <param name="pids">商品ID串</param>
		/// <param name="productNo">商家编码</param>
		/// <param name="status">上架状态:为-1时是查询所有</param>
		/// <param name="lowPrice">最小商品价格</param>
		/// <param name="highPrice">最大商品价格</param>
		/// <param name="lowStock">最小商品库存</param>
		/// <param name="highStock">最大商品库存</param>
		/// <param name="startTime">上架开始时间</param>
		/// <param name="endTime">上架结束时间</param>
		/// <param name="tag">商品标成ID串,以逗号分隔</param>
		/// <param name="pageSize">每页数量</param>
		/// <param name="pageNo">页数</param>
		/// <param name="supplierID">供货商ID</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总共数</param>
		/// <param name="errorFlag">错误标识,0正常,1不正常</param>
		/// <param name="errorMsg">错误消息</param>
		/// <returns>商品列表</returns>
		public static DataTable SearchProducts(string keyword, string cid, string subCat, string bid, string pids, string productNo, int status, decimal lowPrice, decimal highPrice, decimal lowStock, decimal highStock, string startTime, string endTime, string tag, int pageSize, int pageNo, int supplierID,
			ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// Same layout as the rule overload minus the two rule times, so the output indexes 0
			// to 3 are unchanged.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddInParam("@key", SqlDbType.VarChar, 100, keyword),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@subcat", SqlDbType.VarChar, 20, subCat),
					MeltaRoDB.AddInParam("@bid", SqlDbType.VarChar, 20, bid),
					MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 2000, pids),
					MeltaRoDB.AddInParam("@productno", SqlDbType.VarChar, 20, productNo),
					MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
					MeltaRoDB.AddInParam("@lowprice", SqlDbType.Decimal, 18, 2, lowPrice),
					MeltaRoDB.AddInParam("@highprice", SqlDbType.Decimal, 18, 2, highPrice),
					MeltaRoDB.AddInParam("@lowstock", SqlDbType.Int, 8, lowStock),
					MeltaRoDB.AddInParam("@highstock", SqlDbType.Int, 20, highStock),
					MeltaRoDB.AddInParam("@starttime", SqlDbType.VarChar, 50, startTime),
					MeltaRoDB.AddInParam("@endtime", SqlDbType.VarChar, 50, endTime),
					MeltaRoDB.AddInParam("@tag", SqlDbType.VarChar, 100, tag),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo),
					MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, supplierID)
				};

			// Calls XpProc_PdtSearch_Get instead of the rule procedure.
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtSearch_Get", prams);

			// The same index-to-output mapping as the rule overload.
			totalPage = Utils.Parse<int>(prams[0].Value);
			totalCount = Utils.Parse<int>(prams[1].Value);
			errorFlag = Utils.Parse<int>(prams[2].Value);
			errorMsg = Utils.Parse<string>(prams[3].Value);

			return dt;
		}

		/// <summary>
		/// 商品 SKU 搜索
		/// </summary>
		/// <param name="searchType">搜索种类：0商品;1SKU</param>
		/// <param name="keyword">关键词</param>
		/// <param name="cid">一级分类</param>
		/// <param name="subCat">二级分类</param>
		/// <param name="bids">品牌ID串,以逗号分隔</param>
		/// <param name="pids">商品ID串</param>
		/// <param name="productNo">商家编码</param>
		/// <param name="isdel">是否删除</param>
		/// <param name="status">上架状态:为-1时是查询所有</param>
		/// <param name="isForSale">是否可销售</param>
		/// <param name="lowPrice">最小商品价格</param>
		/// <param name="highPrice">最大商品价格</param>
		/// <param name="lowStock">最小商品库存</param>
		/// <param name="highStock">最大商品库存</param>
		/// <param name="startTime">上架开始时间</param>
		/// <param name="endTime">上架结束时间</param>
		/// <param name="tag">商品标成ID串,以逗号分隔</param>
		/// <param name="pageSize">每页数量</param>
		/// <param name="pageNo">页数</param>
		/// <param name="supplierID">供货商ID</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总共数</param>
		/// <param name="errorFlag">错误标识,0正常,1不正常</param>
		/// <param name="errorMsg">错误消息</param>
		/// <returns>商品列表</returns>
		public static DataTable SearchGoods(int searchType, string keyword, string cid, string subCat, string bids, string pids, string productNo, int isdel, int status, int isForSale, decimal lowPrice, decimal highPrice, decimal lowStock, decimal highStock, string startTime, string endTime, string tag, int pageSize, int pageNo, int supplierID,
			ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// Adds @searchType, @isdel and @isforsale to the search filters, and takes brands in
			// @bids of up to 2000 characters instead of a single @bid. The outputs stay at indexes
			// 0 to 3.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddInParam("@searchType", SqlDbType.Int, 4, searchType),
					MeltaRoDB.AddInParam("@keyword", SqlDbType.VarChar, 100, keyword),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@subcat", SqlDbType.VarChar, 20, subCat),
					MeltaRoDB.AddInParam("@bids", SqlDbType.VarChar, 2000, bids),
					MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 2000, pids),
					MeltaRoDB.AddInParam("@productno", SqlDbType.VarChar, 20, productNo),
					MeltaRoDB.AddInParam("@isdel", SqlDbType.Int, 4, isdel),
					MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, status),
					MeltaRoDB.AddInParam("@isforsale", SqlDbType.Int, 4, isForSale),
					MeltaRoDB.AddInParam("@lowprice", SqlDbType.Decimal, 18, 2, lowPrice),
					MeltaRoDB.AddInParam("@highprice", SqlDbType.Decimal, 18, 2, highPrice),
					MeltaRoDB.AddInParam("@lowstock", SqlDbType.Int, 8, lowStock),
					MeltaRoDB.AddInParam("@highstock", SqlDbType.Int, 20, highStock),
					MeltaRoDB.AddInParam("@starttime", SqlDbType.VarChar, 50, startTime),
					MeltaRoDB.AddInParam("@endtime", SqlDbType.VarChar, 50, endTime),
					MeltaRoDB.AddInParam("@tag", SqlDbType.VarChar, 100, tag),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo),
					MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, supplierID)
				};

			// Calls XpProc_GoodsSearch_Get, the only procedure here that also receives a search
			// type.
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_GoodsSearch_Get", prams);

			// Reads the outputs with the same mapping as the two SearchProducts overloads.
			totalPage = Utils.Parse<int>(prams[0].Value);
			totalCount = Utils.Parse<int>(prams[1].Value);
			errorFlag = Utils.Parse<int>(prams[2].Value);
			errorMsg = Utils.Parse<string>(prams[3].Value);

			return dt;
		}

		/// <summary>
		/// 生成商品编号
		/// </summary>
		/// <returns>商家编码</returns>
		public static string CreatePdtNo()
		{
			// Reads the single rule string from the Config row with ConfigID 1. The query takes no
			// parameters, so null is passed for them.
			string sqlstr = "SELECT ProductNoRule FROM Config WHERE ConfigID=1";//查交易规则设置表，读取商家编码规则串字段 [字段的结构以|分割]
			object result = MeltaRoDB.ExecuteScalar(CommandType.Text, sqlstr, null);

			// A missing row and a NULL column both become "", which still splits into one element,
			// so codes[0] always exists.
			string autoCodeRule = Utils.Parse<string>(result, "");//若没返回值，则显示""空值

			// Element 0 is the template holding {Lead}, {Time} and {Number}; elements 1 to 3 give
			// the lead text, the date format and the digit count.
			string[] codes = autoCodeRule.Split('|');
			string number = "";//编码规则的第1项
			string format = "yymmdd";//编码规则的第2项
			// Three random digits are produced when the rule supplies no usable count.
			int seq = 3;//编码规则的第3项，对应数据库中的nnn

			string time = "";
			// This text is kept only when the rule's format string cannot be applied.
			string code = DateTime.Now.ToString("yyyy-MM-dd");


			// The three reads share one try block, so they stop at the first failure. A rule
			// "T|AB" sets number to "AB" but keeps format yymmdd and seq 3; a non-numeric count
			// throws FormatException and seq stays 3. Every failure is swallowed.
			try
			{
				number = codes[1].Trim();
				format = codes[2].Trim();
				seq = int.Parse(codes[3].Trim());
			}
			catch {}
			// ToString throws FormatException for some invalid format strings; the catch then
			// keeps the yyyy-MM-dd text set above.
			try
			{
				code = DateTime.Now.ToString(format);
			}
			catch {}

			//根据设定的规则制造唯一商家编码
			Random r = new Random();
			// Appends seq digits, one per pass. A seq of 0 or less skips the loop and leaves
			// {Number} empty.
			for (int i = 1; i < seq + 1; i++)
			{
				// Each pass makes a new Random seeded with i times the current tick count,
				// truncated to int by the unchecked cast, so the seed differs per pass even within
				// one tick.
				r = new Random(i * unchecked((int)DateTime.Now.Ticks));
				// Next(0, 9) excludes its upper bound, so each appended digit is between 0 and 8.
				time = time + r.Next(0, 9);
			}

			// Fills the template. With codes[0] "{Lead}{Time}{Number}", lead "XP", format "yyMMdd"
			// and seq 3, the result is "XP" followed by six date digits and three random digits.
			// With an empty rule, codes[0] is "" and the method returns "".
			return codes[0].Replace("{Lead}", number).Replace("{Time}", code).Replace("{Number}", time);
		}

		/// <summary>
		/// 获取商品集
		/// </summary>
		/// <param name="keyword">关键词</param>
		/// <param name="keySql">关键词搜索SQL条件</param>
		/// <param name="cid">分类ID</param>
		/// <param name="subCat">子分类</param>
		/// <param name="bid">品牌ID</param>
		/// <param name="lowPrice">最低价格</param>
		/// <param name="highPrice">最高价格</param>
		/// <param name="paraSql">参数SQL（是define中自定义的属性的定义语句）</param>
		/// <param name="tagID">标签ID</param>
		/// <param name="sort">排序</param>
		/// <param name="sid">供应商ID</param>
		/// <param name="recent">最近浏览商品</param>
		/// <param name="pageSize">每页大小</param>
		/// <param name="pageNo">页码</param>
		/// <param name="position">所在位置</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总数</param>
		/// <param name="errorFlag">错误标识,0正常,1不正常</param>
		/// <param name="errorMsg">错误消息</param>
		/// <returns>商品集DataSet</returns>
		public static DataSet GetProductList(string keyword, string keySql, string cid, string subCat, string bid, decimal lowPrice, decimal highPrice, string paraSql, int tagID, string sort, int sid, string recent, int pageSize, int pageNo,
			ref string position, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// Five outputs lead the array, so position is prams[4]. @keysql and @p carry SQL
			// condition text to the procedure as given, each up to 1000 characters.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddOutParam("@position", SqlDbType.VarChar, 300),
					MeltaRoDB.AddInParam("@keyword", SqlDbType.VarChar, 100, keyword),
					MeltaRoDB.AddInParam("@keysql", SqlDbType.VarChar, 1000, keySql),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@subcat", SqlDbType.VarChar, 20, subCat),
					MeltaRoDB.AddInParam("@bid", SqlDbType.VarChar, 20, bid),
					MeltaRoDB.AddInParam("@lowprice", SqlDbType.Decimal, 18, 2, lowPrice),
					MeltaRoDB.AddInParam("@highprice", SqlDbType.Decimal, 18, 2, highPrice),
					MeltaRoDB.AddInParam("@p", SqlDbType.VarChar, 1000, paraSql),
					MeltaRoDB.AddInParam("@tagid", SqlDbType.Int, 4, tagID),
					MeltaRoDB.AddInParam("@sort", SqlDbType.VarChar, 50, sort),
					MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, sid),
					MeltaRoDB.AddInParam("@recent", SqlDbType.VarChar, 200, recent),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo)
				};

			// Runs XpProc_PdtList_Search, which also receives a tag ID and the recent list.
			DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtList_Search", prams);

			// Like the searches above, these reads use the one-argument Utils.Parse.
			totalPage = Utils.Parse<int>(prams[0].Value);
			totalCount = Utils.Parse<int>(prams[1].Value);
			errorFlag = Utils.Parse<int>(prams[2].Value);
			errorMsg = Utils.Parse<string>(prams[3].Value);
			// position receives @position, text of up to 300 characters.
			position = Utils.Parse<string>(prams[4].Value);

			return ds;
		}

		/// <summary>
		/// 搜索商品
		/// </summary>
		/// <param name="keyword">关键词</param>
		/// <param name="keySql">关键词搜索SQL条件</param>
		/// <param name="cid">分类ID</param>
		/// <param name="subCat">子分类</param>
		/// <param name="bid">品牌ID</param>
		/// <param name="lowPrice">最低价格</param>
		/// <param name="highPrice">最高价格</param>
		/// <param name="paraSql">参数SQL（是define中自定义的属性的定义语句）</param>
		/// <param name="sort">排序</param>
		/// <param name="sid">供应商ID</param>
		/// <param name="pageSize">每页大小</param>
		/// <param name="pageNo">页码</param>
		/// <param name="position">所在位置</param>
		/// <param name="totalPage">总页数</param>
		/// <param name="totalCount">总数</param>
		/// <param name="errorFlag">错误标识,0正常,1不正常</param>
		/// <param name="errorMsg">错误消息</param>
		/// <returns>商品集DataSet</returns>
		public static DataSet SearchPdt(string keyword, string keySql, string cid, string subCat, string bid, decimal lowPrice, decimal highPrice, string paraSql, string sort, int sid, int pageSize, int pageNo,
			ref string position, ref int totalPage, ref int totalCount, ref int errorFlag, ref string errorMsg)
		{
			// Same layout as the GetProductList overload above without @tagid and @recent. The
			// five outputs keep indexes 0 to 4.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@totalpage", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@totalcount", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errorflag", SqlDbType.Int, 4),
					MeltaRoDB.AddOutParam("@errormsg", SqlDbType.VarChar, 200),
					MeltaRoDB.AddOutParam("@position", SqlDbType.VarChar, 300),
					MeltaRoDB.AddInParam("@keyword", SqlDbType.VarChar, 100, keyword),
					MeltaRoDB.AddInParam("@keysql", SqlDbType.VarChar, 1000, keySql),
					MeltaRoDB.AddInParam("@cid", SqlDbType.VarChar, 20, cid),
					MeltaRoDB.AddInParam("@subcat", SqlDbType.VarChar, 20, subCat),
					MeltaRoDB.AddInParam("@bid", SqlDbType.VarChar, 20, bid),
					MeltaRoDB.AddInParam("@lowprice", SqlDbType.Decimal, 18, 2, lowPrice),
					MeltaRoDB.AddInParam("@highprice", SqlDbType.Decimal, 18, 2, highPrice),
					MeltaRoDB.AddInParam("@p", SqlDbType.VarChar, 1000, paraSql),
					MeltaRoDB.AddInParam("@sort", SqlDbType.VarChar, 50, sort),
					MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, sid),
					MeltaRoDB.AddInParam("@pagesize", SqlDbType.Int, 4, pageSize),
					MeltaRoDB.AddInParam("@pageno", SqlDbType.Int, 4, pageNo)
				};

			// Calls XpProc_PdtSearch_Init instead of XpProc_PdtList_Search.
			DataSet ds = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_PdtSearch_Init", prams);

			// Reads the outputs with the same mapping as GetProductList.
			totalPage = Utils.Parse<int>(prams[0].Value);
			totalCount = Utils.Parse<int>(prams[1].Value);
			errorFlag = Utils.Parse<int>(prams[2].Value);
			errorMsg = Utils.Parse<string>(prams[3].Value);
			// position is again the fifth output.
			position = Utils.Parse<string>(prams[4].Value);

			return ds;
		}

		/// <summary>
		/// 获取标签商品列表(商品促销组件)
		/// </summary>
		/// <param name="cids">商品类别串，支持大小类</param>
		/// <param name="tagID">标签ID</param>
		/// <param name="topNum">显示商品数</param>
		/// <param name="isHomeShow">是否为首页专用查询</param>
		/// <returns>标签商品列表</returns>
		public static DataTable GetTagPdt(string cids, int tagID, int topNum, bool isHomeShow)
		{
			// @cids allows up to 8000 characters of category IDs, and isHomeShow is sent as a Bit.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddInParam("@cids", SqlDbType.VarChar, 8000, cids),
					MeltaRoDB.AddInParam("@tagid", SqlDbType.Int, 4, tagID),
					MeltaRoDB.AddInParam("@num", SqlDbType.Int, 4, topNum),
					MeltaRoDB.AddInParam("@ishomeshow", SqlDbType.Bit, 1, isHomeShow)
				};

			// Returns the procedure's first result table; there are no outputs.
			return MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtTag_Get", prams);
		}

		/// <summary>
		/// 获取子分类下销量TOP商品
		/// </summary>
		/// <param name="catID">三级分类ID</param>
		/// <param name="num">显示记录数</param>
		/// <param name="catName">三级分类名称</param>
		/// <returns></returns>
		public static DataTable GetTopSalePdts(int catID, int num, ref string catName)
		{
			// @catname comes first so it can be read back as prams[0] after the call.
			SqlParameter[] prams =
				{
					MeltaRoDB.AddOutParam("@catname", SqlDbType.VarChar, 50),
					MeltaRoDB.AddInParam("@cid", SqlDbType.Int, 4, catID),
					MeltaRoDB.AddInParam("@num", SqlDbType.Int, 4, num)
				};
			// The table is filled before catName is read.
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtTopSale_Get", prams);
			// Read with the one-argument Parse, whether or not the table has rows.
			catName = Utils.Parse<string>(prams[0].Value);
			return dt;
		}

        /// <summary>
        /// Returns a single product's ID, name, prices and the cname of its subcategory, or an
        /// empty table when no product has that ID.
        /// </summary>
        public static DataTable GetProductInfo(int productID)
        {
            // The ID is bound as @productid.
            SqlParameter[] prams = {
								   MeltaRoDB.AddInParam("@productid",SqlDbType.Int,4,productID),
							   };
            // The left join keeps the product even when no subcategory row matches both its
            // subcategoryid (as cid) and its supplierid (as sid), in which case cname is NULL. The
            // NOLOCK hints read without taking shared locks, so uncommitted changes may be seen.
            string sqlstr = "select productid,productname,cname,memberprice,marketprice from product(nolock) left join subcategory(nolock) on product.subcategoryid=subcategory.cid and product.supplierid=subcategory.sid where product.productid=@productid";
            // The table is returned as filled, with no mapping into ProductDetail.
            DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.Text, sqlstr, prams);
            return dt;
        }
    }
}
