/*
 * Data access for the Product table and the custom-field, tag, top-sale and shopping-cart rows
 * tied to it, written as one partial class. Each method builds a SQL string or a parameter list
 * and passes it to MeltaRoDB to run. Storefront listings go through the listpagetext stored
 * procedure. That procedure takes a WHERE fragment, a sort clause and a column list, returns one
 * page, and reports the total row count in an output parameter. Several listings also read the
 * system config and hide products with no stock when StorageAlert is 3. Category filters match a
 * product's CategoryNo as a prefix of the number returned by f_GetCategoryNo. Custom fields are
 * first created under a cart ID and later moved to the real product by AddProductFields, while the
 * static methods at the end hand search, export, batch edits and deletion to XpProc_* procedures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Collections.Generic;
using MeltaRo.Entity;


namespace MeltaRo.Utility
{
	/// <summary>
	/// 产品维护类
	/// </summary>
	public partial class ProductDB
	{
		/// <summary>
		/// 导出EXCEL格式（只含该供应商的商品）
		/// </summary>
		public DataTable GetExcelProduct(int supplierID, string keyword, string catIDs, string brandIDs, int status, int searchType, string lowprice, string highprice, string lowstorage, string highstorage, string startTime, string endTime, string tag)
		{
			// Builds the export table one column at a time. The read loop below fills cells by
			// position (row[0] to row[25]), not by name, so the columns added here must stay in
			// the same order as those assignments.
			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("ProductName"));
			dt.Columns.Add(new DataColumn("ProductNo"));
			dt.Columns.Add(new DataColumn("CategoryID"));
			dt.Columns.Add(new DataColumn("BrandID"));
			dt.Columns.Add(new DataColumn("BrandName"));
			dt.Columns.Add(new DataColumn("ShortDesc"));
			dt.Columns.Add(new DataColumn("Unit"));
			dt.Columns.Add(new DataColumn("Weight"));
			dt.Columns.Add(new DataColumn("MarketPrice"));
			dt.Columns.Add(new DataColumn("MemberPrice"));
			dt.Columns.Add(new DataColumn("Description"));
			dt.Columns.Add(new DataColumn("PackingList"));
			dt.Columns.Add(new DataColumn("AfterService"));
			dt.Columns.Add(new DataColumn("Storage"));
			dt.Columns.Add(new DataColumn("IsForSale"));
			dt.Columns.Add(new DataColumn("IsDiscount"));
			dt.Columns.Add(new DataColumn("CanReview"));
			dt.Columns.Add(new DataColumn("MiniBuyNum"));
			dt.Columns.Add(new DataColumn("ProductImg"));
			dt.Columns.Add(new DataColumn("ThumbnailImg"));
			dt.Columns.Add(new DataColumn("AarnNum"));
			dt.Columns.Add(new DataColumn("Title"));
			dt.Columns.Add(new DataColumn("MetaKeywords"));
			dt.Columns.Add(new DataColumn("MetaDescription"));
			dt.Columns.Add(new DataColumn("Img5"));
			dt.Columns.Add(new DataColumn("Score"));

			// The base query turns the three bit flags into the text '是' or '否' inside SQL and
			// computes stock per product through f_getstorage. The text ends with "and", so the
			// status condition appended next completes the WHERE clause.
			string strSql = "SELECT ProductName,ProductNo,CategoryID,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Description,PackingList,AfterService," + Utils.dbo + "f_getstorage(productid) As Storage,(case when IsForSale = 1 then '是' else '否' end) as IsForSale,(case when IsDiscount = 1 then '是' else '否' end) as IsDiscount,(case when CanReview = 1 then '是' else '否' end) as CanReview,MiniBuyNum,ProductImg,ThumbnailImg,AarnNum,Title,MetaKeywords,MetaDescription,Img5,Score From Product WHERE IsPackaged = 0  and ";

			// Status mapping: any negative value selects only rows with Status = -1, the value 2
			// selects every row with Status >= 0, and any other value is an exact match. For
			// example, status 1 appends " Status=1".
			if (status < 0)
			{
				strSql += "Status = -1 ";
			}
			else if (status == 2)
			{
				strSql += " Status>=0 ";
			}
			else
			{
				strSql += " Status=" + status;
			}

			// Each comma-separated category ID becomes one prefix LIKE on CategoryNo, and these
			// are ORed inside a single parenthesised group. For catIDs "4,9" the clause is
			// (CategoryNo Like <number of 4>% Or CategoryNo Like <number of 9>%). The first
			// element is parsed before the loop, so an empty catIDs throws FormatException.
			string[] cIDArray = catIDs.Split(',');
			strSql += " AND (CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + int.Parse(cIDArray[0]) + ") As nvarchar(30)) + '%') ";
			for (int i = 1; i < cIDArray.Length; i++)
			{
				strSql += " Or CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + int.Parse(cIDArray[i]) + ") As nvarchar(30)) + '%') ";
			}
			strSql += ")";

			// The brand filter is skipped when brandIDs is empty or "0". Otherwise the list is
			// normalised by ToIdList before it goes into the IN clause.
			if (brandIDs != "" && brandIDs != "0")
				strSql += " AND BrandID IN (" + ToIdList(brandIDs) + ") ";

			// The keyword parameter is always added with % on both sides, even when searchType
			// picks no keyword condition. The supplier condition is always added, so the export
			// only ever contains one supplier's products.
			List<SqlParameter> parms = new List<SqlParameter>();
			parms.Add(new SqlParameter("@keyword", "%" + keyword + "%"));
			strSql += " AND SupplierID = @supplierID ";
			parms.Add(new SqlParameter("@supplierID", supplierID));

			// searchType 0 matches name, number or keyword. 1 matches number only, 2 name only and
			// 3 keyword only. Any other value adds no keyword condition at all.
			switch (searchType)
			{
				case 0:
					strSql += " AND (ProductName Like @keyword or ProductNo Like @keyword or Keyword Like @keyword) ";
					break;
				case 1:
					strSql += " AND ProductNo Like @keyword ";
					break;
				case 2:
					strSql += " AND ProductName Like @keyword";
					break;
				case 3:
					strSql += " AND Keyword Like @keyword ";
					break;

			}

			strSql += " And IsPackaged = 0 ";

			// Price and stock bounds go through decimal.Parse, so a non-numeric bound throws
			// before any query runs. An empty string leaves that bound out.
			if (highprice != "")
				strSql += " and MemberPrice<=" + decimal.Parse(highprice);

			if (lowprice != "")
				strSql += " and MemberPrice>=" + decimal.Parse(lowprice);

			if (lowstorage != "")
				strSql += " and " + Utils.dbo + "f_getstorage(productid)>=" + decimal.Parse(lowstorage);

			if (highstorage != "")
				strSql += " and " + Utils.dbo + "f_getstorage(productid)<=" + decimal.Parse(highstorage);

			// Date bounds are sent as parameters and compared against AddTime. SQL Server converts
			// the text, so it must be in a date format the server accepts.
			if (startTime != "")
			{
				strSql += " and AddTime>=@startTime";
				parms.Add(new SqlParameter("@startTime", startTime ?? ""));
			}

			if (endTime != "")
			{
				strSql += " and AddTime<=@endTime";
				parms.Add(new SqlParameter("@endTime", endTime ?? ""));
			}

			// A tag value other than null, empty or "0" limits the result to products linked in
			// PdtTag to any of the listed tag IDs.
			if (tag != "0" && tag != "" && tag != null)
			{
				strSql += " and ProductID in (select ProductID from PdtTag where TagID IN (" + ToIdList(tag) + "))";
			}

			// Rows are read from a reader and copied into the prebuilt table. The reader is closed
			// once the loop has read every row.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parms.ToArray());
			while (dr.Read())
			{
				DataRow row = dt.NewRow();
				// Every cell is wrapped in double quotes, and in text columns any inner quote is
				// doubled, which is the usual CSV quoting. For example, a name 5" Tube becomes
				// "5"" Tube". Numeric columns are wrapped without the doubling.
				row[0] = "\"" + dr["ProductName"].ToString().Replace("\"", "\"\"") + "\"";
				row[1] = "\"" + dr["ProductNo"].ToString().Replace("\"", "\"\"") + "\"";
				row[2] = "\"" + dr["CategoryID"].ToString() + "\"";
				row[3] = "\"" + dr["BrandID"].ToString() + "\"";
				row[4] = "\"" + dr["BrandName"].ToString().Replace("\"", "\"\"") + "\"";
				row[5] = "\"" + dr["ShortDesc"].ToString().Replace("\"", "\"\"") + "\"";
				row[6] = "\"" + dr["Unit"].ToString().Replace("\"", "\"\"") + "\"";
				row[7] = "\"" + dr["Weight"].ToString() + "\"";
				row[8] = "\"" + dr["MarketPrice"].ToString() + "\"";
				row[9] = "\"" + dr["MemberPrice"].ToString() + "\"";
				row[10] = "\"" + dr["Description"].ToString().Replace("\"", "\"\"") + "\"";
				row[11] = "\"" + dr["PackingList"].ToString().Replace("\"", "\"\"") + "\"";
				row[12] = "\"" + dr["AfterService"].ToString().Replace("\"", "\"\"") + "\"";
				row[13] = "\"" + dr["Storage"].ToString() + "\"";
				// The SQL already returned '是' or '否'. This check turns any other value into '否'
				// before the quotes are added.
				row[14] = "\"" + ((dr["IsForSale"].ToString() == "是") ? "是" : "否") + "\"";
				row[15] = "\"" + ((dr["IsDiscount"].ToString() == "是") ? "是" : "否") + "\"";
				row[16] = "\"" + ((dr["CanReview"].ToString() == "是") ? "是" : "否") + "\"";
				row[17] = "\"" + dr["MiniBuyNum"].ToString() + "\"";
				row[18] = "\"" + dr["ProductImg"].ToString().Replace("\"", "\"\"") + "\"";
				row[19] = "\"" + dr["ThumbnailImg"].ToString().Replace("\"", "\"\"") + "\"";
				row[20] = "\"" + dr["AarnNum"].ToString() + "\"";
				row[21] = "\"" + dr["Title"].ToString().Replace("\"", "\"\"") + "\"";
				row[22] = "\"" + dr["MetaKeywords"].ToString().Replace("\"", "\"\"") + "\"";
				row[23] = "\"" + dr["MetaDescription"].ToString().Replace("\"", "\"\"") + "\"";
				row[24] = "\"" + dr["Img5"].ToString().Replace("\"", "\"\"") + "\"";
				row[25] = "\"" + dr["Score"].ToString() + "\"";

				dt.Rows.Add(row);
			}
			dr.Close();

			return dt;
		}

		/// <summary>
		/// Exports the chosen products by ID, in ProductID order, with the same column set as
		/// GetExcelProduct. The table comes back exactly as the database returns it: no CSV
		/// quoting, and no supplier or IsPackaged filter.
		/// </summary>
		public DataTable GetExcelProductPart(string productids)
		{
			// The ID list passes through ToIdList before it is placed in the IN clause.
			string strSql = "SELECT ProductName,ProductNo,CategoryID,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Description,PackingList,AfterService,"+Utils.dbo+"f_getstorage(productid) As Storage,(case when IsForSale = 1 then '是' else '否' end) As IsForSale,(case when IsDiscount = 1 then '是' else '否' end) As IsDiscount,(case when CanReview = 1 then '是' else '否' end) As CanReview,MiniBuyNum,ProductImg,ThumbnailImg,AarnNum,Title,MetaKeywords,MetaDescription,Img5,Score From Product WHERE ProductID in ("+ToIdList(productids)+") Order by ProductID";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 增加一个产品
		/// </summary>
		public int AddProduct(int productGroup, string productName, int categoryID, string productNo, int brandID, string brandName, string shortDesc, string unit, decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, string packingList, string afterService, int storage, int aarnNum, bool isForSale, bool isBuyLimited, bool isPackaged, string packageInfo, DateTime startTime, DateTime endTime, DateTime addTime, int status, bool isVirtual, bool canReview, bool isDiscount, string Img5, int hits, int miniBuyNum, string spec, string specDesc, string properties, int saleNum, string title, string metaKeywords, string metaDescription, string keyword, int supplierID, int useScore, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14, int p15, int p16, int p17, int p18, int p19, int p20, int p21, int p22, int p23, int p24, int p25, int p26, int p27, int p28, int p29, int p30)
		{
			// The new ProductID is read as MAX + 1 before the insert. On an empty table MAX is
			// NULL, so the scalar is DBNull, whose ToString is "". The next line turns that ""
			// into 1.
			string strProductId = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(ProductID) + 1 FROM Product").ToString();
			int productID = int.Parse((strProductId == "") ? "1" : strProductId.ToString());

			// A productGroup of 0 makes the product lead its own group, with its new ID as
			// ProductGroup. Any other value puts it into that existing group.
			int iGroupID = (productGroup == 0) ? productID : productGroup;

			// When no product number is given, one is built by GetProductNo from number rule 1 in
			// the config, using the new ID and the current time.
			if (productNo == "")
			{
				//按照编号规则
				ConfigDB confDB = new ConfigDB();
				string strNumberRule;
				strNumberRule = confDB.GetProductNoRule(1);
				productNo = GetProductNo(strNumberRule, productID.ToString(), DateTime.Now);
			}


			// The new ID is also written into the Sort column, so by default Sort grows in
			// insertion order.
			int iGoodsID = productID;

			// Text values are wrapped in single quotes with inner quotes doubled. Dates use the
			// "s" format (yyyy-MM-ddTHH:mm:ss) and booleans are written as 1 or 0. The VALUES list
			// must follow the column list exactly, one value per column in the same order.
			string strSql = "INSERT INTO Product (ProductID,ProductGroup,ProductName,CategoryID,ProductNo,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,PackingList,AfterService,Storage,AarnNum,IsForSale,IsBuyLimited,IsPackaged,PackageInfo,StartTime,EndTime,AddTime,Status,Sort,IsVirtual,CanReview,IsDiscount,Img5,Hits,MiniBuyNum,Spec,SpecDesc,Properties,SaleNum,Title,MetaKeywords,MetaDescription,Keyword,SupplierID,UseScore,P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30"
						+ ") VALUES (" + productID + "," + iGroupID + ",'" + productName.Replace("'", "''") + "'," + categoryID + ",'" + productNo.Replace("'", "''")
						+ "'," + brandID + ",'" + brandName.Replace("'", "''") + "','" + shortDesc.Replace("'", "''") + "','" + unit.Replace("'", "''") + "'," + weight + "," + marketPrice + "," + memberPrice + "," + score
						+ ",'" + thumbnailImg.Replace("'", "''") + "','" + productImg.Replace("'", "''") + "','" + description.Replace("'", "''") + "','" + packingList.Replace("'", "''") + "','" + afterService.Replace("'", "''") + "'," + storage + "," + aarnNum + "," + (isForSale ? 1 : 0) + "," + (isBuyLimited ? 1 : 0) + "," + (isPackaged ? 1 : 0) + ",'" + packageInfo.Replace("'", "''")
						+ "','" + startTime.ToString("s") + "','" + endTime.ToString("s") + "','" + addTime.ToString("s") + "'," + status + "," + iGoodsID + "," + (isVirtual ? 1 : 0) + "," + (canReview ? 1 : 0) + "," + (isDiscount ? 1 : 0) + ",'" + Img5.Replace("'", "''") + "'" + "," + hits
						+ "," + miniBuyNum + ",'" + spec.Replace("'", "''") + "','" + specDesc.Replace("'", "''") + "','" + properties.Replace("'", "''") + "'" + "," + saleNum + ",'" + title.Replace("'", "''") + "','" + metaKeywords.Replace("'", "''")
						+ "','" + metaDescription.Replace("'", "''") + "','" + keyword.Replace("'", "''") + "'," + supplierID + "," + useScore + "," + p1 + "," + p2 + "," + p3 + "," + p4 + "," + p5 + "," + p6 + "," + p7 + "," + p8 + "," + p9 + "," + p10 + "," + p11 + "," + p12 + "," + p13 + "," + p14
						+ "," + p15 + "," + p16 + "," + p17 + "," + p18 + "," + p19 + "," + p20 + "," + p21 + "," + p22 + "," + p23 + "," + p24 + "," + p25 + "," + p26 + "," + p27 + "," + p28 + "," + p29 + "," + p30 + ")";
			// If the insert throws, the error is swallowed and the method returns -1 instead of
			// the new ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				productID = -1;
			}
			return productID;

		}

		/// <summary>
		/// 根据产品ID 获取产品属性数据
		/// </summary>
		public string GetProperties(int productID)
		{
			// Returns the Properties text, or the empty structure {"props":[],"paras":[]} when the
			// column is empty. A NULL column arrives as DBNull, whose ToString is "", so it also
			// gets the default.
			string strSql = "SELECT Properties FROM Product WHERE ProductID = " + productID;

			object strResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			return (strResult == null || strResult.ToString() == "") ? "{\"props\":[],\"paras\":[]}" : strResult.ToString();
		}


		public DataTable GetThumbnailImg(string pid)
		{
			// pid is parsed as an int before it goes into the query, so a non-numeric pid throws
			// FormatException.
			string strSql = "SELECT ProductID,ProductName,ThumbnailImg,CategoryID,CategoryNo FROM Product WHERE ProductID = " + int.Parse(pid);

			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据产品ID 获取产品规格ID
		/// </summary>
		public string GetProductSpec(int productID)
		{
			// Returns the Spec column as text. A NULL value comes back as "" through DBNull's
			// ToString.
			string strSql = "SELECT Spec FROM Product WHERE ProductID = " + productID;
			return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
		}

		/// <summary>
		/// 获取产品规格描述(附带商品数据)
		/// </summary>
		public string GetProductSpecDesc(int productID)
		{
			// Rebuilds the SpecDesc text so that each goods entry also carries current values from
			// GoodsDB. The text is handled purely by string positions, not parsed as structured
			// data.
			GoodsDB goodsDB = new GoodsDB();
			string strSql = "SELECT SpecDesc FROM Product WHERE ProductID = " + productID;
			string strResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();

			// Separators between goods objects change from },{ to }^{. This lets the goods list be
			// split on ^ without breaking at commas inside an object. The text keeps its length,
			// which the strEnd length below relies on, since that length is computed from
			// strResult.
			string strReplace = strResult.Replace("},{", "}^{");

			// The text is cut into three pieces around the 'Goods' and 'DescL' keys. strBegin runs
			// from the start to two characters past 'Goods'. strGoods runs from there to two
			// characters before 'DescL'. strEnd runs from those two characters to the end. Both
			// keys must be present in that order, or Substring throws.
			string strBegin = strReplace.Substring(0, strReplace.IndexOf("'Goods'") + 9);
			string strGoods = strReplace.Substring(strReplace.IndexOf("'Goods'") + 9, strReplace.IndexOf("'DescL'") - strReplace.IndexOf("'Goods'") - 11);
			string strEnd = strReplace.Substring(strReplace.IndexOf("'DescL'") - 2, strResult.Length - strReplace.IndexOf("'DescL'") + 2);

			// x counts only the entries actually appended, so a comma is written between kept
			// entries but never before the first one.
			string[] goodsArry = strGoods.Split('^');
			int x = 0;
			for (int i = 0; i < goodsArry.Length; i++)
			{
				string g = goodsArry[i];
				// The goods ID is read from character 8 up to the ','Desc' marker. Each entry must
				// therefore begin with a fixed eight-character prefix before the ID.
				string p = g.Substring(8, g.IndexOf("','Desc'") - 8);
				// If a goods ID returns no row, its whole entry is dropped from the result.
				DataTable dt = goodsDB.GetGoodss(int.Parse(p));
				if (dt.Rows.Count > 0)
				{
					// Current number, both prices, weight, score, the three pictures and stock are
					// written as single-quoted key/value pairs, in the same style as the
					// surrounding text.
					string getGoods = "'GoodsNo':'" + dt.Rows[0]["GoodsNo"] + "','MarketPrice':'" + dt.Rows[0]["MarketPrice"] + "','MemberPrice':'" + dt.Rows[0]["MemberPrice"] + "','Weight':'" + dt.Rows[0]["Weight"] + "','Score':'" + dt.Rows[0]["Score"] + "','MPicture':'" + dt.Rows[0]["MPicture"] + "','SPicture':'" + dt.Rows[0]["SPicture"] + "','BPicture':'" + dt.Rows[0]["BPicture"] + "','Storage':'" + dt.Rows[0]["Storage"] + "'";
					// The extra pairs are inserted before every "'}" in the entry, which sits just
					// before its closing brace.
					g = g.Replace("'}", "'," + getGoods + "}");
					strBegin = strBegin + ((x == 0) ? "" : ",") + g;
					x++;
				}
			}
			// The unchanged tail that follows the goods list is put back on the end.
			strBegin = strBegin + strEnd;

			return strBegin;
		}

		/// <summary>
		/// 根据产品ID 获取产品货号、库存、价格
		/// </summary>
		public SqlDataReader GetProductNSP(int productID)
		{
			// Returns an open reader with number, computed stock and both prices. The caller must
			// read it and close it.
			string strSql = "SELECT ProductNo,"+Utils.dbo+"f_getstorage(productid) As Storage,MarketPrice,MemberPrice FROM Product WHERE ProductID = " + productID;
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据产品ID 获取产品多个扩展属性值
		/// </summary>
		public SqlDataReader GetProductParas(int productID)
		{
			// Returns an open reader over the thirty numeric extension columns P1 to P30 of one
			// product.
			string strSql = "SELECT P1,P2,P3,P4,P5,P6,P7,P8,P9,P10,P11,P12,P13,P14,P15,P16,P17,P18,P19,P20,P21,P22,P23,P24,P25,P26,P27,P28,P29,P30 FROM Product WHERE ProductID = " + productID;
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据产品ID 获取产品组的全部商品信息
		/// </summary>
		public DataTable GetProductTable(int productGroup)
		{
			// Lists only the Status = 1 members of the group, in ProductID order.
			string strSql = "Select ProductID,ProductName,ProductImg,ThumbnailImg,Img5,ImgFolder From Product Where ProductGroup = " + productGroup + " And Status = 1 Order By ProductID";
			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dt;
		}

		/// <summary>
		/// 获取小的缩略图Table
		/// </summary>
		public DataTable GetProductTable(int productID, int type, int top, int status)
		{
			// Finds products with tag `type` in the same category as productID, leaving out
			// productID itself, ordered by the tag's Sort. A top of 0 drops the TOP clause and
			// returns every match.
			string strSql = "Select " + ((top == 0) ? "" : "Top " + top) + " Product.ProductID,ProductName,ThumbnailImg,MemberPrice,ImgFolder,Img5 From Product,PdtTag Where TagID = " + type + " And Product.ProductID = PdtTag.ProductID And PdtTag.CategoryID = (Select CategoryID From Product Where ProductID = " + productID
						+ ") And Status = " + status + " And Product.ProductID <> " + productID + " Order By PdtTag.Sort";

			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			// If no tagged product matches, falls back to random products (NEWID order) from the
			// same category with the same status.
			if (dt.Rows.Count == 0)
			{
				strSql = "Select " + ((top == 0) ? "" : "Top " + top) + " ProductID,ProductName,ThumbnailImg,MemberPrice ,ImgFolder,Img5 From Product Where CategoryID = (Select CategoryID From Product Where ProductID = " + productID + ") And Status = " + status + " And ProductID <> " + productID + " Order By NewID()";
				dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			return dt;
		}

		/// <summary>
		/// 购买此商品的人同时购买的其他商品 productIDs 某显示商品的多个GoodsId以逗号分隔
		/// </summary>
		public DataTable GetAlsoPurchasedTable(string productIDs, int top)
		{
			// An empty list becomes "0" so the IN clauses stay valid. Otherwise the IDs are
			// normalised by ToIdList.
			productIDs = productIDs == "" ? "0" : ToIdList(productIDs);
			// Finds co-purchased products: those in any order that contains one of the given
			// products. The given products themselves are excluded, only active unpackaged
			// products count, and the order is shuffled by NEWID.
			string strSql = "Select " + ((top == 0) ? "" : "Top " + top) + " ProductID,ProductName,CategoryID,CategoryNo,ProductNo," + Utils.dbo + "f_getstorage(productid) As Storage,ThumbnailImg,MemberPrice,MarketPrice,ImgFolder From Product Where ProductID In (Select Distinct(ProductID) From OrderProduct Where OrderID In (Select OrderID From OrderProduct Where ProductID in (" + productIDs + ") ) And ProductID not in (" + productIDs + ") ) And Status = 1 and  IsPackaged = 0 Order By NewID()";
			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			//推荐类别
			if (dt.Rows.Count == 0)
			{
				// If nothing was bought together, returns random active products from categories
				// other than those of the given products.
				strSql = "Select " + ((top == 0) ? "" : "Top " + top) + " ProductID,ProductName,CategoryID,CategoryNo,ProductNo," + Utils.dbo + "f_getstorage(productid) As Storage,ThumbnailImg,MemberPrice,MarketPrice,ImgFolder From Product Where CategoryID Not In (Select Distinct(CategoryID) From Product Where ProductID in (" + productIDs + ") ) And ProductID Not in (" + productIDs + ") And Status = 1 and  IsPackaged = 0 Order By NewID()";
				dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			return dt;
		}

		/// <summary>
		/// 更改产品的状态
		/// </summary>
		public int ChangeProductStatus(int productID, int status)
		{
			// Returns the number of rows affected, or -1 when the statement throws.
			string strSql = "UPDATE Product SET Status = " + status + " WHERE ProductID = " + productID;
			try
			{
				return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// 上架或下架
		/// </summary>
		public int ChangeProductIsForSale(int productID, int isForSale)
		{
			// This method has no try/catch, so a database error reaches the caller. When isForSale
			// is 0, the product is also removed from every cart through
			// ShoppingCartDB.ClearProductInCart, after the update has run.
			string strSql = "UPDATE Product SET IsForSale = " + isForSale + " WHERE ProductID = " + productID;
			int rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			if (isForSale == 0)
			{
				ShoppingCartDB cartDB = new ShoppingCartDB();
				cartDB.ClearProductInCart(productID);
			}
			return rowsAffected;
		}

		/// <summary>
		/// 获取分类产品数据
		/// </summary>
		public DataTable GetCategoryProductsTable(int catID)
		{
			// Returns the image columns of every unpackaged product in the category subtree,
			// whatever its status or sale flag.
			string strSql = "Select ProductImg,ThumbnailImg,Img5 ,ImgFolder From Product Where CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') and IsPackaged = 0";
			return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据分类ID 获取产品数据
		/// </summary>
		public DataTable GetCategoryProductsTable(int catID, int CurPage, int PageSize, ref int Products)
		{
			string strSql = "";
			// This WHERE fragment is passed to listpagetext as @total. It selects visible,
			// for-sale, unpackaged products in the category subtree.
			strSql = "CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') and Status > -1 and IsForSale = 1 and IsPackaged = 0";
			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			// When StorageAlert in the system config is 3, products whose computed stock is zero
			// or less are hidden. The same check appears in the other storefront listings below.
			if (csDetail.StorageAlert == 3)
			{
				strSql += " and " + Utils.dbo + "f_getstorage(productid) > 0";
			}
			// Recommended products come first, then the rest by Sort descending.
			string strSort = " ORDER BY IsCommend DESC,Sort DESC";
			// listpagetext takes, in this order: page size, page index, table list, key column,
			// WHERE fragment, ORDER BY text, select list, a fixed "*", and @rows as the output
			// total. The total is read back from parm[8], so the array positions must not change.
			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;

			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;

			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
			parm[2].Value = "Product";

			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
			parm[3].Value = "ProductID";


			parm[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
			parm[4].Value = strSql;

			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			parm[5].Value = strSort;

			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 200);
			parm[6].Value = "ProductID,ProductName,CategoryID,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,CategoryNo";

			parm[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
			parm[7].Value = "*";

			parm[8] = new SqlParameter("@rows", SqlDbType.Int);
			parm[8].Direction = ParameterDirection.Output;

			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

			// The total number of matching rows goes to the caller through the ref argument. The
			// page itself is the first table of the DataSet.
			Products = Convert.ToInt32(parm[8].Value);
			return dstPackage.Tables[0];
		}

		public DataTable GetPackageProductsTable(int CurPage, int PageSize, ref int Products)
		{
			string strSql = "";
			// Packaged products are joined to Goods inside the WHERE fragment, because @tab names
			// both tables. Goods supplies the package prices and the GoodsID.
			strSql = " IsPackaged = 1 And Status > -1 And IsForSale = 1" + " and Product.ProductID = Goods.ProductID";
			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			if (csDetail.StorageAlert == 3)
			{
				// For packages, the stock check reads Goods.Storage directly instead of calling
				// f_getstorage.
				strSql += " and Goods.Storage > 0";
			}
			string strSort = " ORDER BY Sort DESC";
			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;

			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;

			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
			parm[2].Value = "Product,Goods";

			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
			// The key and the select list qualify ProductID with the table name, because both
			// joined tables have that column.
			parm[3].Value = "Product.ProductID";


			parm[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
			parm[4].Value = strSql;

			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			parm[5].Value = strSort;

			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 400);
			parm[6].Value = " Product.ProductID,ProductName,Product.CategoryID,CategoryNo,ProductNo,BrandName,ShortDesc,Goods.MarketPrice,Goods.MemberPrice,ThumbnailImg,ProductImg,PackageInfo,Goods.GoodsID";

			parm[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
			parm[7].Value = "*";

			parm[8] = new SqlParameter("@rows", SqlDbType.Int);
			parm[8].Direction = ParameterDirection.Output;

			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

			Products = Convert.ToInt32(parm[8].Value);
			return dstPackage.Tables[0];
		}

		/// <summary>
		/// 获取下一个和前一个产品ID
		/// </summary>
		public string GetNearProduct(int productID, int catID, string orderSort, string type)
		{
			// Both neighbours start as "0", which the result uses to mean there is no neighbour on
			// that side.
			string preProductID = "0";
			string nextProductID = "0";
			bool isChecked = false;
			string strSql = " Status > -1 and IsForSale = 1 and IsPackaged = 0 And CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";
			string sqlTerm = "";
			// type adds a flag filter for Commend, Hot or Special. For New it replaces the
			// caller's orderSort with newest first. Any other type keeps the caller's order.
			// orderSort is appended as it is, so it must contain its own ORDER BY.
			switch (type)
			{
				case "Commend":
					sqlTerm = " and IsCommend = 1";
					break;
				case "New":
					orderSort = " Order By ProductID desc";
					break;
				case "Hot":
					sqlTerm = " and IsHot = 1";
					break;
				case "Special":
					sqlTerm = " and IsSpecialOffer = 1";
					break;
			}

			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			if (csDetail.StorageAlert == 3)
			{
				strSql += " and " + Utils.dbo + "f_getstorage(productid) > 0";
			}
			// Only ProductIDs are selected, in list order, so the neighbours follow the same order
			// the listing page uses.
			string getSql = "SELECT ProductID FROM Product WHERE " + strSql + sqlTerm + orderSort;
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, getSql);

			// Walks the ordered IDs. Every ID before the current one overwrites preProductID, and
			// the row straight after the match becomes nextProductID. For IDs 5, 8, 12 and
			// productID 8, the result is "5|12". If productID is not in the list, pre ends as the
			// last ID and next stays "0".
			while (dr.Read())
			{
				if (isChecked)
				{
					nextProductID = dr["ProductID"].ToString();
					break;
				}
				if (dr["ProductID"].ToString() == productID.ToString())
				{
					isChecked = true;
				}
				else
				{
					preProductID = dr["ProductID"].ToString();
				}
			}
			dr.Close();

			// The result format is previous|next.
			return preProductID + "|" + nextProductID;
		}


		/// <summary>
		/// 根据分类ID 获取产品数据
		/// </summary>
		public DataTable GetCategoryProductsTable(int catID, string brandID, int CurPage, int PageSize, string orderSort, string paras, int supplierID, ref int Products)
		{
			// Selects active (Status = 1), for-sale, unpackaged products in the category subtree.
			string strSql = " Status = 1 and IsForSale = 1 and IsPackaged <> 1 and CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";

			// A brandID of "0" means any brand; any other value is parsed as a single int. A
			// supplierID of 0 means any supplier.
			if (brandID != "0")
			{
				strSql += " and BrandID = " + int.Parse(brandID);
			}
			if (supplierID != 0)
			{
				strSql += " and SupplierID = " + supplierID;
			}
			// paras is appended exactly as given, so it must start with its own " and" clause or
			// be empty.
			strSql += paras;
			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			if (csDetail.StorageAlert == 3)
			{
				strSql += " and " + Utils.dbo + "f_getstorage(productid) > 0";
			}
			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;

			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;

			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
			parm[2].Value = "Product";

			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
			parm[3].Value = "ProductID";


			parm[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
			parm[4].Value = strSql;

			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			// The caller's sort text is passed straight through as @sort. Unlike the fixed sort in
			// the overload above, the caller controls the order here.
			parm[5].Value = orderSort;

			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 200);
			parm[6].Value = "ProductID,ProductName,CategoryID,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,ImgFolder,CategoryNo";

			parm[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
			parm[7].Value = "*";

			parm[8] = new SqlParameter("@rows", SqlDbType.Int);
			parm[8].Direction = ParameterDirection.Output;

			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

			Products = Convert.ToInt32(parm[8].Value);
			return dstPackage.Tables[0];
		}

		/// <summary>
		/// 取得分类下产品数量
		/// </summary>
		public int GetCategoryProductNum(int catID)
		{
			// Counts visible, for-sale, unpackaged products in the category subtree, with the same
			// stock rule as the listings.
			string strSql = "SELECT COUNT(ProductID) FROM Product WHERE Status > -1 and IsForSale = 1 and IsPackaged = 0 And CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";
			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			if (csDetail.StorageAlert == 3)
			{
				strSql += " and " + Utils.dbo + "f_getstorage(productid) > 0";
			}

			// The (int) cast works because COUNT returns an int scalar.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}


		/// <summary>
		/// 获取指定标签对应的产品
		/// </summary>
		public DataSet GetTagProduct(string cID, int tagID, int CurPage, int PageSize, string orderSort, ref int Products)
		{
			string sqlTerm = "";
			// A cID of "0" leaves out the category condition. Any other value is parsed as an int
			// and added inside the PdtTag subquery.
			if (cID != "0")
			{
				sqlTerm = " And CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + int.Parse(cID) + ") As nvarchar(30)) + '%')";

			}
			// Distinct ProductIDs are taken from PdtTag so that a product linked to the tag more
			// than once appears only once.
			string strSql = " ProductID in (Select Distinct(ProductID) From PdtTag Where TagID = " + tagID + sqlTerm + ") and Status > -1 and IsForSale = 1 and IsPackaged = 0 ";

			ConfigDB config = new ConfigDB();
			ConfigDetails csDetail = config.GetSystemConfig();
			if (csDetail.StorageAlert == 3)
			{
				strSql += " and " + Utils.dbo + "f_getstorage(productid) > 0";
			}
			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;

			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;

			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
			parm[2].Value = "Product";

			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
			parm[3].Value = "Product.ProductID";


			parm[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
			parm[4].Value = strSql;

			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			parm[5].Value = orderSort;

			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 400);
			parm[6].Value = "ProductID,ProductName,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,ProductImg,CategoryID,CategoryNo,ImgFolder ";

			parm[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
			parm[7].Value = "*";

			parm[8] = new SqlParameter("@rows", SqlDbType.Int);
			parm[8].Direction = ParameterDirection.Output;

			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

			Products = Convert.ToInt32(parm[8].Value);
			// Unlike the other paged listings, this returns the whole DataSet rather than only its
			// first table.
			return dstPackage;
		}

		/// <summary>
		/// 根据ProductID取得产品名
		/// </summary>
		public string GetProductName(int productID)
		{
			string strSql = "SELECT ProductName FROM Product WHERE ProductID = " + productID;
			Object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// A product that does not exist gives an empty string.
			string returnValue = result != null ? result.ToString() : "";
			return returnValue;
		}


		/// <summary>
		/// 根据货号ProductID取得产品名
		/// </summary>
		public string GetProductName(string productNo)
		{
			string strSql = "SELECT ProductName FROM Product WHERE ProductNo = @ProductNo";
			// The lookup by number is parameterised. A null number is sent as "".
			Object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? ""));
			string returnValue = result != null ? result.ToString() : "";
			return returnValue;
		}

		/// <summary>
		/// 在后台添加订单里返回产品名称
		/// </summary>
		public string GetProductNameByAjax(string productName)
		{
			// Supplies name suggestions: up to 15 names containing the text, highest Sort first,
			// returned as the DataSet's XML.
			string strSql = "SELECT Top 15 ProductName FROM Product WHERE ProductName Like @ProductName ORDER BY Sort DESC";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductName", "%" + productName + "%"));
			return ds.GetXml();
		}
		/// <summary>
		/// 根据ProductID取得产品销售价
		/// </summary>
		public decimal GetProductPrice(int productID)
		{
			string strSql = "SELECT MemberPrice FROM Product WHERE ProductID = " + productID;
			// The scalar's text is parsed as a decimal member price.
			decimal returnValue = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
			return returnValue;
		}

		/// <summary>
		/// 根据分类相关商品
		/// </summary>
		public DataSet SearchProductsRandom(int catID, int topNum, int currentProductID)
		{
			// Returns up to topNum random products from the category subtree with Status >= 0,
			// excluding the current product. Unlike most listings it does not check IsForSale.
			string strSql = "SELECT TOP " + topNum + " ProductID,ProductName,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg FROM Product WHERE Status >= 0 AND ProductID <> " + currentProductID + " AND CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') ORDER BY newid()";
			DataSet dstResult = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dstResult;
		}

		/// <summary>
		/// 统计所有上架产品总数
		/// </summary>
		public int GetProductsSum()
		{
			string strSql = "SELECT count(ProductID) FROM Product where Status > -1 and IsForSale = 1 and IsPackaged = 0 ";
			// Counts visible, for-sale, unpackaged products. The scalar's text is parsed as an
			// int.
			int returnValue = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
			return returnValue;
		}

		/// <summary>
		/// 取得指定范围内的上架产品ID(非打包商品)
		/// </summary>
		public DataTable GetProducts(int startID, int endID)
		{
			string strSql = "";
			// Returns the IDs at positions startID to endID (counting from 1) of the on-sale list
			// in ProductID order. Starting at 1 is a plain TOP endID. Otherwise the first
			// startID-1 IDs are skipped with NOT IN, and endID-startID+1 IDs are taken. For 11 to
			// 20: ss = 10 and ee = 10.
			if (startID == 1)
			{
				strSql = "select top " + endID + " ProductID from Product where Status > -1 and IsPackaged <> 1 and IsForSale = 1 order by ProductID";
			}
			else
			{
				int ss = startID - 1;
				int ee = endID - startID + 1;
				strSql = "select top " + ee + " ProductID from Product where Status > -1 and IsPackaged <> 1 and IsForSale = 1 and ProductID not in (select top " + ss + " ProductID from Product where Status > -1 and IsForSale = 1 and IsPackaged = 0 order by ProductID) order by ProductID";
			}

			DataSet dstResult = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dstResult.Tables[0];
		}


		/// <summary>
		/// 通过ProductID获取详细
		/// </summary>
		public ProductDetails GetProductDetails(int productID)
		{
			// If the product does not exist, a default ProductDetails comes back with its fields
			// at their initial values.
			ProductDetails productDetails = new ProductDetails();
			string strSql = "SELECT ProductID,ProductGroup,ProductName,CategoryID,CategoryNo,ProductNo,BrandID,BrandName,ShortDesc,Unit,Weight,MarketPrice,MemberPrice,Score,ThumbnailImg,ProductImg,Description,PackingList,AfterService," + Utils.dbo + "f_getstorage(productid) As Storage,AarnNum,IsForSale,IsBuyLimited,IsPackaged,PackageInfo,StartTime,EndTime,AddTime,Status,Sort,IsVirtual,CanReview,IsDiscount,Img5,Hits,MiniBuyNum,Spec,SpecDesc,Properties,SaleNum,Title,MetaKeywords,MetaDescription,SupplierID,Keyword,UseScore FROM Product WHERE	ProductID =" + productID;

			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// Reads the single row. Numeric columns are parsed from their text, so a NULL in any
			// of them throws. Only StartTime and EndTime are checked for DBNull.
			if (dr.HasRows)
			{
				dr.Read();
				productDetails.ProductID = productID;
				productDetails.ProductGroup = int.Parse(dr["ProductGroup"].ToString());
				productDetails.ProductName = dr["ProductName"].ToString();
				productDetails.CategoryID = int.Parse(dr["CategoryID"].ToString());
				productDetails.CategoryNo = decimal.Parse(dr["CategoryNo"].ToString());
				productDetails.ProductNo = dr["ProductNo"].ToString();
				productDetails.BrandID = int.Parse(dr["BrandID"].ToString());
				productDetails.BrandName = dr["BrandName"].ToString();
				productDetails.ShortDesc = dr["ShortDesc"].ToString();
				productDetails.Unit = dr["Unit"].ToString();
				productDetails.Weight = decimal.Parse(dr["Weight"].ToString());
				productDetails.MarketPrice = decimal.Parse(dr["MarketPrice"].ToString());
				productDetails.MemberPrice = decimal.Parse(dr["MemberPrice"].ToString());
				productDetails.Score = int.Parse(dr["Score"].ToString());

				productDetails.ThumbnailImg = dr["ThumbnailImg"].ToString();
				productDetails.ProductImg = dr["ProductImg"].ToString();
				productDetails.Description = dr["Description"].ToString();
				productDetails.PackingList = dr["PackingList"].ToString();
				productDetails.AfterService = dr["AfterService"].ToString();
				// Storage is the value computed by f_getstorage, not the stored Storage column.
				productDetails.Storage = int.Parse(dr["Storage"].ToString());
				productDetails.AarnNum = int.Parse(dr["AarnNum"].ToString());
				// Each flag is true only when the column's text is exactly "1".
				productDetails.IsForSale = (dr["IsForSale"].ToString() == "1") ? true : false;
				productDetails.IsBuyLimited = (dr["IsBuyLimited"].ToString() == "1") ? true : false;
				productDetails.IsPackaged = (dr["IsPackaged"].ToString() == "1") ? true : false;
				productDetails.PackageInfo = dr["PackageInfo"].ToString();
				if (!(dr["StartTime"] is System.DBNull))
					productDetails.StartTime = DateTime.Parse(dr["StartTime"].ToString());
				if (!(dr["EndTime"] is System.DBNull))
					productDetails.EndTime = DateTime.Parse(dr["EndTime"].ToString());
				productDetails.AddTime = DateTime.Parse(dr["AddTime"].ToString());

				productDetails.Status = int.Parse(dr["Status"].ToString());
				productDetails.Sort = int.Parse(dr["Sort"].ToString());
				productDetails.IsVirtual = (dr["IsVirtual"].ToString() == "1") ? true : false;
				productDetails.CanReview = (dr["CanReview"].ToString() == "1") ? true : false;
				productDetails.IsDiscount = (dr["IsDiscount"].ToString() == "1") ? true : false;
				productDetails.Img5 = dr["Img5"].ToString();
				productDetails.Hits = int.Parse(dr["Hits"].ToString());
				productDetails.MiniBuyNum = int.Parse(dr["MiniBuyNum"].ToString());
				productDetails.Spec = dr["Spec"].ToString();
				productDetails.SpecDesc = dr["SpecDesc"].ToString();
				productDetails.Properties = dr["Properties"].ToString();
				productDetails.SaleNum = int.Parse(dr["SaleNum"].ToString());
				productDetails.Title = dr["Title"].ToString();
				productDetails.MetaKeywords = dr["MetaKeywords"].ToString();
				productDetails.MetaDescription = dr["MetaDescription"].ToString();
				productDetails.SupplierID = int.Parse(dr["SupplierID"].ToString());
				productDetails.keyword = dr["Keyword"].ToString();
				productDetails.UseScore = int.Parse(dr["UseScore"].ToString());
			}
			// The reader is closed whether or not a row was found.
			dr.Close();

			return productDetails;
		}

		/// <summary>
		/// 获取购物车指定用户自定义属性
		/// </summary>
		private DataTable GetProductCustomChoice(string strCustomChoice)
		{
			// Parses a choice string of the form head|id^value|id^value. Element 0 is skipped, and
			// each later element becomes a row whose field name is looked up by ID. For
			// "x|3^Red|7^L" the rows are (3, name of 3, Red, 0) and (7, name of 7, L, 1).
			DataTable dt = new DataTable();
			ProductFieldDB fieldDB = new ProductFieldDB();
			int index = 0;
			string[] fieldArray = strCustomChoice.Split('|');
			// When the string contains no '|', the table is returned with no columns at all.
			if (fieldArray.Length > 1)
			{
				dt.Columns.Add(new DataColumn("FieldID", typeof(int)));
				dt.Columns.Add(new DataColumn("FieldName", typeof(string)));
				dt.Columns.Add(new DataColumn("FieldValue", typeof(string)));
				dt.Columns.Add(new DataColumn("CustomIndex", typeof(int)));
				for (int i = 1; i < fieldArray.Length; i++)
				{
					if (fieldArray[i] != null && fieldArray[i] != "")
					{
						// Items that fail to parse (a non-numeric ID or no ^) are skipped
						// silently. index only advances for rows that were added, so CustomIndex
						// stays consecutive.
						try
						{
							int cID = int.Parse(fieldArray[i].ToString().Split('^')[0]);
							string cName = fieldDB.GetProductFieldName(cID);
							string cValue = fieldArray[i].ToString().Split('^')[1];
							DataRow dr = dt.NewRow();
							dr[0] = cID;
							dr[1] = cName;
							dr[2] = cValue;
							dr[3] = index;

							dt.Rows.Add(dr);
							index++;
						}
						catch
						{

						}
					}
				}
				return dt;
			}
			else
			{
				return dt;
			}
		}

		public string GetAlreadyCustomChoice(int pID)
		{
			// Returns the CustomChoice text of the product. A NULL value comes back as "".
			return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT CustomChoice FROM Product WHERE ProductID =" + pID).ToString();
		}

		/// <summary>
		/// 根据产品的ID,制订规则名时间和货号长度,生成产品货号
		/// </summary>
		public string GetProductNo(string numberRule, string productID, DateTime times)
		{
			// The rule has the form pattern|lead|dateFormat|length. The pattern uses {Lead},
			// {Time} and {Number} placeholders.
			string[] NoDesign = numberRule.Split('|');

			// Defaults: the number length is the length of the ID, the date format is "yymmdd",
			// and there is no lead text.
			int NumberLength = productID.Length;
			string DateDesign = "yymmdd";
			string LeadString = "";

			#region 货号生成规则
			// {Lead}前置字符     默认为空
			// {Time}编号包括的时间
			// {Number}编号包括的编号      默认为产品ID长度 超出则截取 不足则补0
			string timeString = times.ToString("yyyy-MM-dd");
			string numberString = "";
			// Rule parts are read in order. A missing part throws, which stops the reading at that
			// point. That part and every later one keep their defaults, while earlier parts keep
			// the values already read.
			try
			{
				LeadString = NoDesign[1].Trim();
				DateDesign = NoDesign[2].Trim();
				NumberLength = int.Parse(NoDesign[3].Trim());

			}
			catch { }
			// The number keeps the last NumberLength digits of the ID, or is padded on the left
			// with zeros. ID "42" at length 6 gives "000042". ID "1234567" at length 6 gives
			// "234567".
			if (productID.Length > NumberLength)
			{
				numberString = productID.Remove(0, productID.Length - NumberLength);
			}
			else
			{
				for (int i = 0; i < NumberLength - productID.Length; i++)
				{
					numberString += "0";
				}
				numberString += productID;
			}

			// An invalid date format throws FormatException here, and the yyyy-MM-dd text set
			// above stays in place.
			try
			{
				timeString = times.ToString(DateDesign);
			}
			catch { }
			#endregion

			// Example: rule "{Lead}{Number}|AB|yyMMdd|4" with ID "42" gives "AB0042". The pattern
			// is always element 0, so a rule with no '|' is used as the pattern with every
			// default.
			string _productNo = NoDesign[0].Replace("{Lead}", LeadString).Replace("{Time}", timeString).Replace("{Number}", numberString);
			return _productNo;
		}

		/// <summary>
		/// 更新当前产品
		/// </summary>
		public int UpdateProduct(int productID, string productName, decimal categoryID, string productNo, int brandID, string brandName, string shortDesc, string unit, decimal weight, decimal marketPrice, decimal memberPrice, int score, string thumbnailImg, string productImg, string description, string packingList, string afterService, int storage, int aarnNum, bool isForSale, DateTime startTime, DateTime endTime, bool isVirtual, bool canReview, bool isDiscount, string Img5, int miniBuyNum, string spec, string specDesc, string properties, string title, string metaKeywords, string metaDescription, string keyword, int useScore, int p1, int p2, int p3, int p4, int p5, int p6, int p7, int p8, int p9, int p10, int p11, int p12, int p13, int p14, int p15, int p16, int p17, int p18, int p19, int p20, int p21, int p22, int p23, int p24, int p25, int p26, int p27, int p28, int p29, int p30)
		{
			// Rewrites every editable column of the row. ProductGroup, Status, Sort, SupplierID,
			// Hits, SaleNum, IsBuyLimited, IsPackaged, PackageInfo and AddTime are not changed.
			// Text is quoted with inner single quotes doubled, and dates use the "s" format.
			string strSql = "UPDATE Product SET ProductName = '" + productName.Replace("'", "''") + "',CategoryID = " + categoryID + ",ProductNo = '" + productNo.Replace("'", "''") + "',BrandID = " + brandID + ",BrandName = '" + brandName.Replace("'", "''") + "',ShortDesc = '" + shortDesc.Replace("'", "''") + "',Unit = '" + unit.Replace("'", "''") + "',Weight = " + weight + ",MarketPrice = " + marketPrice + ",MemberPrice = " + memberPrice + ",Score = " + score + ",ThumbnailImg = '" + thumbnailImg.Replace("'", "''") + "',ProductImg = '" + productImg.Replace("'", "''") + "',Description = '" + description.Replace("'", "''") + "',PackingList = '" + packingList.Replace("'", "''") + "',AfterService = '" + afterService.Replace("'", "''") + "',Storage = " + storage + ",AarnNum = " + aarnNum + ",IsForSale = " + (isForSale ? "1" : "0") + ",StartTime = '" + startTime.ToString("s") + "',endTime = '" + endTime.ToString("s") + "',IsVirtual = " + (isVirtual ? "1" : "0") + ",CanReview = " + (canReview ? "1" : "0") + ",IsDiscount = " + (isDiscount ? "1" : "0") + ",Img5 = '" + Img5.Replace("'", "''") + "',[MiniBuyNum]=" + miniBuyNum + ",Spec = '" + spec.Replace("'", "''") + "',SpecDesc = '" + specDesc.Replace("'", "''") + "',Properties = '" + properties.Replace("'", "''") + "',Title = '" + title.Replace("'", "''") + "',MetaKeywords = '" + metaKeywords.Replace("'", "''") + "',MetaDescription = '" + metaDescription.Replace("'", "''") + "',Keyword = '" + keyword.Replace("'", "''") + "',UseScore = " + useScore + ",p1 = " + p1 + ",p2 = " + p2 + ",p3 = " + p3 + ",p4 = " + p4 + ",p5 = " + p5 + ",p6 = " + p6 + ",p7 = " + p7 + ",p8 = " + p8 + ",p9 = " + p9 + ",p10 = " + p10 + ",p11 = " + p11 + ",p12 = " + p12 + ",p13 = " + p13 + ",p14 = " + p14 + ",p15 = " + p15 + ",p16 = " + p16 + ",p17 = " + p17 + ",p18 = " + p18 + ",p19 = " + p19 + ",p20 = " + p20 + ",p21 = " + p21 + ",p22 = " + p22 + ",p23 = " + p23 + ",p24 = " + p24 + ",p25 = " + p25 + ",p26 = " + p26 + ",p27 = " + p27 + ",p28 = " + p28 + ",p29 = " + p29 + ",p30 = " + p30 + " WHERE ProductID = " + productID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			// The "Product"+ID entry is removed from the ASP.NET cache even when the update
			// failed, so the next read reloads it. HttpContext.Current must be set, so this only
			// works during a web request.
			System.Web.HttpContext.Current.Cache.Remove("Product" + productID);
			return rowsAffected;
		}

		/// <summary>
		/// 更新当前产品更新调用)
		/// </summary>
		public int UpdatePackageProduct(int productID, string name, decimal weight, decimal marketPrice, decimal memberPrice, int storage, bool isForSale, int useScore, string packageInfo)
		{
			// Edits a package product. A null packageInfo is stored as empty text.
			string strSql = "UPDATE Product SET ProductName = '" + name.Replace("'", "''") + "',Weight = " + weight + ",MarketPrice = " + marketPrice + ",MemberPrice = " + memberPrice + ",Storage = " + storage + ",IsForSale = " + (isForSale ? "1" : "0") + ",PackageInfo = '" + (packageInfo ?? "").Replace("'", "''") + "',useScore=" + useScore + " WHERE ProductID = " + productID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
				// The package's Goods row gets the same prices and stock. This runs after the
				// Product update and as a separate statement, so an exception here reports -1 even
				// though the Product row has already changed.
				GoodsDB gdb = new GoodsDB();
				gdb.UpdatePackageGoods(productID, marketPrice, memberPrice, storage);
			}
			catch
			{
				rowsAffected = -1;
			}
			System.Web.HttpContext.Current.Cache.Remove("Product" + productID);
			return rowsAffected;
		}

		/// <summary>
		/// 删除指定产品
		/// </summary>
		public int DeleteProduct(string productIDs)
		{
			int rowsAffected = 0;
			try
			{
				// The ID list is normalised inside the try, so a malformed ID is also reported as
				// -1.
				string strSql = "DELETE FROM Product WHERE ProductID IN (" + ToIdList(productIDs) + ")";
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除指定组的产品
		/// </summary>
		public int DeleteProductByGroup(int groupID)
		{
			// Deletes every product of the group, including the group's leading product, whose ID
			// equals the group ID.
			string strSql = "DELETE FROM Product WHERE ProductGroup = " + groupID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}


		/// <summary>
		/// 搜索产品
		/// </summary>
		public DataSet GetProducts(string keyword, string highprice, string lowprice, string categoryID, string brandID, string productType, string paras, int CurPage, int PageSize, string orderSort, ref int Products)
		{
			// The keyword is embedded as text with single quotes doubled. A null keyword becomes
			// empty, which matches every row through %%.
			string safeKeyword = (keyword ?? "").Replace("'", "''");
			// paras follows the fixed conditions directly. The brand clause added next starts with
			// "and" and no leading space, so paras must be empty or end with a space.
			string strSql = "(ProductName Like '%" + safeKeyword + "%' or ProductNo Like '%" + safeKeyword + "%' or Keyword LIKE '%" + safeKeyword + "%') and Status = 1 and IsPackaged <> 1 and IsForSale = 1 " + paras;
			if (brandID != "0")
			{
				strSql += "and BrandID in (" + ToIdList(brandID) + ")";
			}
			// categoryID is parsed as an int, so a non-numeric value throws before the query is
			// built.
			strSql += " and CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + int.Parse(categoryID) + ") As nvarchar(30)) + '%')";
			if (highprice != "")
			{
				strSql += " and MemberPrice <= " + decimal.Parse(highprice);
			}
			if (lowprice != "")
			{
				strSql += " and MemberPrice >= " + decimal.Parse(lowprice);
			}
			// commend, hot and specialoffer add flag filters. new and hits add nothing here and
			// depend on the caller's orderSort for ordering.
			switch (productType.Trim().ToLower())
			{
				case "commend":
					strSql += " and IsCommend = 1 ";
					break;
				case "hot":
					strSql += " and IsHot = 1 ";
					break;
				case "specialoffer":
					strSql += " and IsSpecialOffer = 1 ";
					break;
				case "new":
					break;
				case "hits":
					break;
			}
			SqlParameter[] parm = new SqlParameter[9];
			parm[0] = new SqlParameter("@pagerows", SqlDbType.Int);
			parm[0].Value = PageSize;

			parm[1] = new SqlParameter("@pageindex", SqlDbType.Int);
			parm[1].Value = CurPage;

			parm[2] = new SqlParameter("@tab", SqlDbType.NVarChar, 50);
			parm[2].Value = "Product";

			parm[3] = new SqlParameter("@keyid", SqlDbType.NVarChar, 50);
			parm[3].Value = "ProductID";


			parm[4] = new SqlParameter("@total", SqlDbType.NVarChar, 4000);
			parm[4].Value = strSql;

			parm[5] = new SqlParameter("@sort", SqlDbType.NVarChar, 50);
			parm[5].Value = orderSort;

			parm[6] = new SqlParameter("@kid", SqlDbType.NVarChar, 200);
			parm[6].Value = "ProductID,ProductName,CategoryID,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,CategoryNo,ImgFolder";

			parm[7] = new SqlParameter("@tt", SqlDbType.NVarChar, 50);
			parm[7].Value = "*";

			parm[8] = new SqlParameter("@rows", SqlDbType.Int);
			parm[8].Direction = ParameterDirection.Output;

			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parm);

			Products = Convert.ToInt32(parm[8].Value);
			return dstPackage;

		}
		/// <summary>
		/// A non-paged search that returns every match. strFieldValues is appended exactly as given
		/// after the fixed conditions, and the keyword goes in as a parameter.
		/// </summary>
		public DataSet GetProducts(string keyword, string highprice, string lowprice, string categoryID, string productType, string strFieldValues)
		{
			string orderBy = "";
			string strSql = "SELECT * FROM Product where (ProductName Like @keyword or ProductNo Like @keyword) and Status > -1 and IsPackaged <> 1 and IsForSale = 1 " + strFieldValues;
			strSql += " and CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + int.Parse(categoryID) + ") As nvarchar(30)) + '%')";

			if (highprice != "")
			{
				strSql += " and MemberPrice <= " + decimal.Parse(highprice);
			}
			if (lowprice != "")
			{
				strSql += " and MemberPrice >= " + decimal.Parse(lowprice);
			}
			// Flag types carry their own ORDER BY Sort desc. new and hits set orderBy to newest or
			// most viewed. Any other type leaves the result unordered.
			switch (productType.Trim().ToLower())
			{
				case "commend":
					strSql += " and IsCommend = 1 Order By Sort desc";
					break;
				case "hot":
					strSql += " and IsHot = 1 Order By Sort desc";
					break;
				case "specialoffer":
					strSql += " and IsSpecialOffer = 1 Order By Sort desc";
					break;
				case "new":
					orderBy = " Order By ProductID DESC";
					break;
				case "hits":
					orderBy = " Order By Hits DESC";
					break;
			}
			strSql += orderBy;
			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@keyword", "%" + keyword + "%"));

			return dstPackage;
		}
		/// <summary>
		/// 更新排序
		/// </summary>
		public int UpdateSort(int productID, int sort)
		{
			// Sets the product's Sort value directly; the listings above order by this column
			// descending.
			string strSql = "UPDATE Product SET Sort = " + sort + " WHERE ProductID=" + productID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 更新产品的价格
		/// </summary>
		public int UpdatePrice(int productID, decimal marketPrice, decimal memberPrice)
		{
			// Returns the number of rows changed. Errors reach the caller.
			string strSql = "UPDATE Product SET MarketPrice = " + marketPrice + ",MemberPrice = " + memberPrice + " WHERE ProductID=" + productID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 批更改商品价格(ShowPrice)
		/// </summary>
		public int UpdatePrice(int catID, string t1, string t2, decimal market, decimal member)
		{
			// Changes prices in bulk for a category subtree. t1 and t2 are operators placed
			// between the column and the amount. For example, t1 "*" with market 0.9 gives
			// MarketPrice = MarketPrice *0.9. This query uses the literal dbo. prefix instead of
			// Utils.dbo.
			string strSql = "UPDATE Product SET MarketPrice = MarketPrice " + t1 + market + ",MemberPrice = MemberPrice " + t2 + member + " WHERE dbo.f_GetCategoryNo(CategoryID) Like (cast(dbo.f_GetCategoryNo(" + catID + ") as nvarchar(30)) + '%')";

			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 更新库存
		/// </summary>
		public void UpdateStorage(int goodsID, int number)
		{
			// Adjusts stock on the Goods row by a signed amount. A decrease is applied only while
			// the current stock is above zero.
			string strSql = "UPDATE Goods SET Storage = Storage + " + number + " WHERE GoodsID=" + goodsID;
			if (number < 0)
			{
				strSql += " AND Storage > 0";
			}
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 返回指定产品的库存
		/// </summary>
		public int GetStorage(string productNo)
		{
			string strSql = "Select " + Utils.dbo + "f_getstorage(productid) As Storage From Product Where ProductNo = @ProductNo";
			// Reads stock by product number through f_getstorage and parses the scalar's text as
			// an int.
			return int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? "")).ToString());
		}

		/// <summary>
		/// 返回是否到达报警线
		/// </summary>
		public bool IsStorageAlert(string productNo)
		{
			string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo And AarnNum >= " + Utils.dbo + "f_getstorage(productid)";
			// True only when the count is exactly 1, meaning the number matches one product whose
			// alarm level AarnNum is at or above its computed stock.
			return (MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? "")).ToString() == "1" ? true : false);
		}

		/// <summary>
		/// 更新销售量
		/// </summary>
		public void UpdateSaleNum(int productID, int number)
		{
			// Adds number to SaleNum. A negative number lowers it.
			string strSql = "UPDATE Product SET SaleNum = SaleNum + " + number + " WHERE ProductID=" + productID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取关联商品
		/// </summary>
		public DataSet GetRelatedProducts(string aboutID)
		{
			// An empty list becomes -1, so the IN clause stays valid and matches no row.
			string strSql = "SELECT ProductID,ProductName,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg FROM Product where ProductID in (" + ((aboutID == "") ? "-1" : ToIdList(aboutID)) + ")";
			DataSet dstPackage = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dstPackage;
		}

		/// <summary>
		/// 更新相册图片列表
		/// </summary>
		public int UpdateRelatedImgs(int productID, string imgs)
		{
			// The image list is sent as a parameter. Null is stored as "".
			string strSql = "UPDATE Product SET Img5 = @Img5 WHERE ProductID=" + productID;
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@Img5", imgs ?? ""));
		}

		/// <summary>
		/// 更新产品浏览次数
		/// </summary>
		public int UpdateProductHits(int productID, int hits)
		{
			// Adds hits to the view counter. Returns -1 when the statement throws.
			string strSql = "UPDATE Product SET	Hits = Hits + " + hits + " WHERE ProductID = " + productID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 根据productIDs获取产品数据集
		/// </summary>
		public DataSet GetProductByProductIDs(string productsIDs)
		{
			// The left join to PmtGoodsList supplies pmtprice, falling back to memberprice when no
			// row joins. NOLOCK hints read without waiting for locks, so uncommitted data may be
			// seen.
			string strSql = "SELECT p.ProductID,p.ProductName,p.ProductNo,p.BrandName,p.ShortDesc,p.MarketPrice,p.MemberPrice,p.ThumbnailImg,p.SaleNum,p.ProductImg,p.ImgFolder,p.Img5,isnull(l.pmtprice,p.memberprice) as pmtprice From Product p(nolock) left join PmtGoodsList l(nolock) on p.productid=l.productid Where p.IsForSale = 1 and p.productid in(" + ToIdList(productsIDs) + ")";
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据productIDs获取比较产品数据集
		/// </summary>
		public DataSet GetCompareProducts(string productsIDs)
		{
			DataSet ds = new DataSet();
			string strSql = "SELECT ProductID,ProductName,CategoryID,CategoryNo,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,Unit,Weight,Score,IsDiscount,ImgFolder,Img5 From Product Where Status >= 0 and IsForSale = 1 and IsPackaged = 0 and (";
			// Builds "ProductID = a or ProductID = b …" and then removes the final "or". For "3,9"
			// the condition is ( ProductID = 3 or ProductID = 9 ). Every element must parse as an
			// int, so an empty or trailing-comma list throws.
			for (int i = 0; i < productsIDs.Split(',').Length; i++)
			{
				strSql += " ProductID = " + int.Parse(productsIDs.Split(',')[i]) + " or";
			}
			strSql = strSql.Remove(strSql.Length - 2, 2);
			strSql += ")";

			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 根据productIDs获取比较产品数据集
		/// </summary>
		public SqlDataReader GetCompareProductsDr(string productsIDs)
		{
			// Same query as GetCompareProducts but without the IsPackaged filter. It returns an
			// open reader, which the caller must close.
			string strSql = "SELECT ProductID,ProductName,CategoryID,CategoryNo,ProductNo,BrandName,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,Unit,Weight,Score,IsDiscount,ImgFolder ,Img5 From Product Where Status >= 0 and IsForSale = 1 and (";
			for (int i = 0; i < productsIDs.Split(',').Length; i++)
			{
				strSql += " ProductID = " + int.Parse(productsIDs.Split(',')[i]) + " or";
			}
			strSql = strSql.Remove(strSql.Length - 2, 2);
			strSql += ")";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 判定是否允许一个字段有多种选择
		/// </summary>
		public bool IsFieldMultiple(int fieldID)
		{
			string strSql = "SELECT Multiple FROM ProductCustomField WHERE ProductCustomFieldID = " + fieldID;
			// True only when the Multiple column's text is "1".
			string multiple = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			return (multiple == "1") ? true : false;
		}

		/// <summary>
		/// 获取一个自定义选项下属的选择项
		/// </summary>
		public SqlDataReader GetProductFieldItems(string items)
		{
			// The item IDs are normalised by ToIdList. Items come back in ID order as an open
			// reader.
			string strSql = "SELECT * FROM CustomFieldItem WHERE CustomFieldItemID IN (" + ToIdList(items) + ") ORDER BY CustomFieldItemID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获取指定产品自定义扩展属性
		/// </summary>
		public SqlDataReader GetProductCustomFields(string productID)
		{
			// ProductID is compared as text because a field can belong to a cart ID until
			// AddProductFields moves it to the real product.
			string strSql = "SELECT * FROM ProductCustomField WHERE ProductID = @ProductID ORDER BY ProductCustomFieldID";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductID", productID ?? ""));
		}

		/// <summary>
		/// 获取已存在的自定义选项
		/// </summary>
		public DataTable GetExistFieldItems()
		{
			// Returns the distinct name and price pairs already in use across all fields.
			DataSet item = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "select DISTINCT ItemName,Price FROM CustomFieldItem");
			return item.Tables[0];
		}

		/// <summary>
		/// 获取一个自定义选项下属的选择项
		/// </summary>
		public DataTable GetFieldItems(int fieldID)
		{
			// Returns every item of one field in ID order.
			string strSql = "SELECT * FROM CustomFieldItem WHERE FieldID = " + fieldID + " ORDER BY CustomFieldItemID";
			DataSet item = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return item.Tables[0];
		}

		/// <summary>
		/// 添加购物车时的临时产品价格和产品属性(添加到商品表时调用)
		/// </summary>
		public void AddProductFields(int productID)
		{
			// Moves the custom fields and their items from the current cart ID to the saved
			// product ID. Both tables are updated with the same cart ID, so fields and items stay
			// together.
			ShoppingCartDB shopDB = new ShoppingCartDB();
			string cartID = shopDB.GetShoppingCartId();
			string strSql = "UPDATE ProductCustomField SET	ProductID = '" + productID + "' WHERE ProductID = @CartID";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID ?? ""));
			strSql = "UPDATE CustomFieldItem SET	ProductID = '" + productID + "' WHERE ProductID = @CartID";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@CartID", cartID ?? ""));
		}

		/// <summary>
		/// 添加产品自定义字段
		/// </summary>
		public int AddProductCustomField(string productID, string fieldName, bool multiple, bool countable, int itemNum, int shopProductID)
		{
			// The new field ID is MAX + 1. An empty table yields DBNull, whose text "" is turned
			// into 1.
			string strSql = "SELECT Max(ProductCustomFieldID) + 1 FROM ProductCustomField";
			string strResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			int productCustomFieldID = int.Parse((strResult == "") ? "1" : strResult.ToString());
			try
			{
				// If the insert throws, the method returns -1 in place of the ID.
				strSql = "INSERT INTO ProductCustomField (ProductCustomFieldID,ProductID,FieldName,Multiple,Countable,ItemNum) VALUES (" + productCustomFieldID + ",'" + productID.Replace("'", "''") + "','" + fieldName.Replace("'", "''") + "'," + (multiple ? "1" : "0") + "," + (countable ? "1" : "0") + "," + itemNum + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				productCustomFieldID = -1;
			}
			return productCustomFieldID;
		}

		/// <summary>
		/// 添加产品自定义字段
		/// </summary>
		public int AddProductCustomField(string productID, string fieldName, bool multiple, bool countable, int itemNum, int shopProductID, string itemName, decimal price, bool selected)
		{
			string strSql = "SELECT Max(ProductCustomFieldID) + 1 FROM ProductCustomField";
			string strResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			int productCustomFieldID = int.Parse((strResult == "") ? "1" : strResult.ToString());
			// The field and its first item are created together. AddCustomFieldItem catches its
			// own insert errors, so an item failure there does not change the field ID returned
			// here.
			strSql = "INSERT INTO ProductCustomField (ProductCustomFieldID,ProductID,FieldName,Multiple,Countable,ItemNum) VALUES (" + productCustomFieldID + ",'" + productID.Replace("'", "''") + "','" + fieldName.Replace("'", "''") + "'," + (multiple ? "1" : "0") + "," + (countable ? "1" : "0") + "," + itemNum + ")";
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
				AddCustomFieldItem(shopProductID, productID, productCustomFieldID, itemName, price, selected);
			}
			catch
			{
				productCustomFieldID = -1;
			}
			return productCustomFieldID;
		}

		/// <summary>
		/// 添加自定义产品的选择项
		/// </summary>
		public int AddCustomFieldItem(int shopProductID, string productID, int fieldID, string itemName, decimal price, bool selected)
		{
			// The new item ID is MAX + 1, with 1 for an empty table, in the same way as field IDs.
			string strSql = "SELECT Max(CustomFieldItemID) + 1 FROM CustomFieldItem";
			string strResult = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
			int customFieldItemID = int.Parse((strResult == "") ? "1" : strResult.ToString());
			try
			{
				strSql = "INSERT INTO CustomFieldItem (CustomFieldItemID,ShopProductID,ProductID,FieldID,ItemName,Price,Selected) VALUES (" + customFieldItemID + "," + shopProductID + ",'" + productID.Replace("'", "''") + "'," + fieldID + ",'" + itemName.Replace("'", "''") + "'," + price + "," + (selected ? "1" : "0") + ")";
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
				// After each insert, the field's ItemNum is recounted.
				UpdateFieldNum(fieldID);
			}
			catch
			{
				customFieldItemID = -1;
			}
			return customFieldItemID;
		}

		/// <summary>
		/// 更新自定义字段选择项
		/// </summary>
		private void UpdateFieldNum(int fieldID)
		{
			// Counts the items actually stored and writes that count to ItemNum, instead of adding
			// one to the old value.
			string strSql = "SELECT COUNT(CustomFieldItemID) FROM CustomFieldItem WHERE FieldID = " + fieldID;
			int itemNum = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());
			strSql = "UPDATE ProductCustomField SET ItemNum = " + itemNum + " WHERE ProductCustomFieldID = " + fieldID;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 更新自定义产品的选择项
		/// </summary>
		public int UpdateCustomFieldItem(int customFieldItemID, int shopProductID, string productID, int fieldID, string itemName, decimal price, bool selected)
		{
			// Rewrites every column of the item, including which field and product it belongs to.
			// Returns -1 on error.
			string strSql = "UPDATE CustomFieldItem SET	ShopProductID = " + shopProductID + ",ProductID = '" + productID.Replace("'", "''") + "',FieldID = " + fieldID + ",ItemName = '" + itemName.Replace("'", "''") + "',Price = " + price + ",Selected = " + (selected ? "1" : "0") + " WHERE CustomFieldItemID = " + customFieldItemID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 删除自定义产品的选择项
		/// </summary>
		public int DeleteCustomFieldItem(int customFieldItemID)
		{
			// Cart records that use this item are removed before the item itself is deleted.
			RemoveCartProductAndFieldItems(customFieldItemID);
			string strSql = "DELETE FROM CustomFieldItem WHERE CustomFieldItemID = " + customFieldItemID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 更新自定义产品属性
		/// </summary>
		public int UpdateProductCustomField(int productCustomFieldID, string fieldName, bool multiple, bool countable)
		{
			// Changes only the name and the two flags. ItemNum is left as it is.
			string strSql = "UPDATE ProductCustomField SET FieldName = '" + fieldName.Replace("'", "''") + "',Multiple = " + (multiple ? "1" : "0") + ",Countable = " + (countable ? "1" : "0") + " WHERE ProductCustomFieldID = " + productCustomFieldID;
			int rowsAffected = 0;
			try
			{
				rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				rowsAffected = -1;
			}
			return rowsAffected;
		}

		/// <summary>
		/// 清理临时自定义属性
		/// </summary>
		public void ClearTempCustomField(string tempID)
		{
			// Deletes each field stored under the temporary ID. GetInt32(0) assumes that the first
			// column of SELECT * is ProductCustomFieldID.
			SqlDataReader tempField = GetProductCustomFields(tempID);
			while (tempField.Read())
			{
				DeleteProductCustomField(tempField.GetInt32(0));
			}
			tempField.Close();
		}

		/// <summary>
		/// 删除自定义产品属性
		/// </summary>
		public void DeleteProductCustomField(int productCustomFieldID)
		{
			// Cart entries are cleared for every item of the field before the field row is
			// deleted.
			DataTable ci = GetFieldItems(productCustomFieldID);
			for (int j = 0; j < ci.Rows.Count; j++)
			{
				RemoveCartProductAndFieldItems(int.Parse(ci.Rows[j]["CustomFieldItemID"].ToString()));
			}
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM ProductCustomField WHERE ProductCustomFieldID = " + productCustomFieldID);
		}

		/// <summary>
		/// 查询并删除购物车中相关记录
		/// </summary>
		private void RemoveCartProductAndFieldItems(int fieldItemID)
		{
			// The order matters: ShoppingCart rows are found through ShoppingCartProductItems, so
			// they must be deleted before the link rows. The second statement removes every item
			// row of those records, not only the rows for this item.
			string strSql = "DELETE FROM ShoppingCart WHERE RecordID IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + fieldItemID + ")";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			strSql = "DELETE FROM ShoppingCartProductItems WHERE RecordID  IN (SELECT RecordID FROM ShoppingCartProductItems WHERE FieldItemID = " + fieldItemID + ")";
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 返回指定货号产品的状态
		/// </summary>
		public SqlDataReader GetProductStatusByNo(string productNo)
		{
			// Returns an open reader with status, computed stock and sale flag for a product
			// number.
			string strSql = "SELECT Status," + Utils.dbo + "f_getstorage(productid) As Storage,IsForSale FROM Product WHERE ProductNo = @ProductNo";
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? ""));
		}

		/// <summary>
		/// 返回指定产品的状态
		/// </summary>
		public SqlDataReader GetProductStatusByID(int goodsID)
		{
			// Looks up the product's status and sale flag through the Goods row, together with the
			// stock stored on Goods.
			string strSql = "select Status,IsForSale,Goods.Storage from Product,Goods where Product.ProductID = Goods.ProductID and GoodsID = " + goodsID;
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 返回指定货号产品的ProductID
		/// </summary>
		public int GetProductIDByNo(string productNo)
		{
			string strSql = "SELECT ProductID FROM Product WHERE ProductNo = @ProductNo";
			Object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? ""));
			// Returns 0 when no product has that number.
			int returnValue = result != null ? int.Parse(result.ToString()) : 0;
			return returnValue;
		}

		/// <summary>
		/// 返回指定ProductID产品的货号
		/// </summary>
		public string GetProductNoByID(int productID)
		{
			string strSql = "SELECT ProductNo FROM Product WHERE ProductID = " + productID;
			Object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// Returns "" when the product does not exist.
			string returnValue = result != null ? result.ToString() : "";
			return returnValue;
		}

		/// <summary>
		/// 删除品牌的时候，如果有产品属于该品牌，则产品的品牌默认为“无品牌”
		/// </summary>
		public int DeleteProductBrandID(string brandID)
		{
			// Products of the deleted brand are moved to BrandID 0.
			string strSql = "UPDATE Product SET BrandID = 0 WHERE BrandID = @Brand";
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@Brand", brandID ?? ""));
		}

		/// <summary>
		/// 判断产品货号是否重复
		/// </summary>
		public bool IsExistProductNo(string productNo)
		{
			string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo";
			// True when at least one product already uses the number.
			int ExistCount = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? ""));
			return (ExistCount > 0) ? true : false;
		}

		/// <summary>
		/// 判断产品货号是否重复
		/// </summary>
		public bool IsExistProductNo(string productNo, int productID)
		{
			// Used when editing: the product's own row is ignored, so keeping its current number
			// is not counted as a duplicate.
			string strSql = "Select Count(ProductNo) From Product Where ProductNo = @ProductNo And ProductID <>" + productID;
			int ExistCount = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, new SqlParameter("@ProductNo", productNo ?? ""));
			return (ExistCount > 0) ? true : false;
		}

		/// <summary>
		/// 取得在架商品数量
		/// </summary>
		public int GetCatProductNum(decimal catNo)
		{
			// Counts products with Status > -1 whose CategoryNo starts with the text of catNo.
			// IsForSale is not checked.
			string strSql = "SELECT COUNT(ProductID) FROM Product WHERE Status > -1";
			string temp = strSql;
			strSql = temp + " And CategoryNo Like ('" + catNo + "%')";
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 返回指定ProductID的产品所属分类ID
		/// </summary>
		public int GetCatIDByProductID(int productID)
		{
			string strSql = "select CategoryID from Product where ProductID = " + productID;
			Object result = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			// Returns 1 when the product does not exist.
			return (result != null) ? int.Parse(result.ToString()) : 1;
		}

		/// <summary>
		/// 更新规格列表
		/// </summary>
		public void UpdateSpecDesc(int pid, string specDesc)
		{
			// Writes the spec list text with single quotes doubled.
			string strSql = "update Product set SpecDesc = '" + specDesc.Replace("'", "''") + "' where ProductID = " + pid;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 打包商品数据更新
		/// </summary>
		public void UpdateSpec(int pid, string spec)
		{
			// Writes Spec to every product in group pid, not to one row only.
			string strSql = "update Product set Spec = '" + spec.Replace("'", "''") + "' where ProductGroup = " + pid;
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 获得指定产品的指定属性值,供前台显示(EXT调用)
		/// </summary>
		public object GetProductValues(int productID, string args)
		{
			// args is placed verbatim as the select list. Only the first column of the first row
			// is returned.
			string strSql = "Select " + args + " From Product Where ProductID = " + productID;
			return MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
		}

		/// <summary>
		/// 更改产品ID
		/// </summary>
		public int UpdateProductID(int productID, int newproductID)
		{
			// Changes the row's key. The cache entry under the old ID is removed afterwards.
			string strSql = "UPDATE Product SET ProductID = " + newproductID + " WHERE ProductID = " + productID;
			int rowsAffected = 0;

			rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			System.Web.HttpContext.Current.Cache.Remove("Product" + productID);
			return rowsAffected;
		}

		/// <summary>
		/// 是否购买限制
		/// </summary>
		public int UpdateProduct(int productID, bool isBuyLimited)
		{

			// Sets only the IsBuyLimited flag and removes the cached product.
			string strSql = "UPDATE Product SET IsBuyLimited = " + (isBuyLimited ? "1" : "0") + " WHERE ProductID = " + productID;
			int rowsAffected = 0;

			rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			System.Web.HttpContext.Current.Cache.Remove("Product" + productID);
			return rowsAffected;
		}

		/// <summary>
		/// 设置每个分类下的热销商品
		/// </summary>
		/// <param name="catid">分类ID</param>
		/// <param name="sql">查询热销商品语句</param>
		public int AddTopSalePdts(string catid, string sql)
		{
			// Clears the category's TopSale rows and then runs the SQL built by the caller. The
			// two statements run as separate commands, and the return value is the second one's
			// row count.
			string sql1 = "delete from TopSale where CategoryID = " + int.Parse(catid);
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql1);
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		/// <summary>
		/// 取表TopSale中指定产品分类下已存在的ProductID
		/// </summary>
		public string GetExistTopSalePIDs(int catID)
		{
			string returnString = "";
			// Joins the non-empty ProductIDs lists from every TopSale row in the subtree. For
			// example, "1,2" and "5" give "1,2,5"; the trailing comma is trimmed.
			string strSql = "select ProductIDs from TopSale(nolock) where " + Utils.dbo + "f_GetCategoryNo(CategoryID) Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";
			SqlDataReader sdr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			while (sdr.Read())
			{
				if (sdr[0].ToString() != "")
				{
					returnString += sdr[0] + ",";
				}
			}
			sdr.Close();
			returnString = returnString.TrimEnd(',');
			return returnString;
		}

		/// <summary>
		/// 取表TopSale中指定产品分类下的产品详细
		/// </summary>
		public DataTable GetExistTopSalePdts(int catID)
		{
			// Uses the exact category only, in TopSale sort order, joined to Product for the
			// details.
			string strSql = "SELECT p.ProductID,ProductName,ProductNo,p.CategoryID,CategoryNo,MarketPrice,MemberPrice,ThumbnailImg,t.Sort from TopSale t(nolock),product p(nolock) where t.ProductID = p.ProductID and t.CategoryID = " + catID + " order by t.sort";
			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dt;
		}

		/// <summary>
		/// 获得指定分类下指定数目的最热销的产品数据
		/// </summary>
		public DataTable GetMaxSaleProduct(int topNumber, int catID)
		{
			// Returns the best sellers by SaleNum. A catID of 0 searches every category.
			string strSql = "select top " + topNumber + " ProductID,ProductName,ProductNo,CategoryID,CategoryNo,MarketPrice,MemberPrice,ThumbnailImg,Img5, ImgFolder from product as Product where Status = 1 and IsForSale =1 and IsPackaged = 0";
			if (catID != 0)
			{
				strSql += " and CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";
			}
			strSql += " order by SaleNum desc";
			DataSet dstResult = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dstResult.Tables[0];

		}

		/// <summary>
		/// 获得指定分类下指定数目的最热销的产品数据
		/// </summary>
		public DataTable GetMaxSaleProduct(int topNumber, int catID, string existPIDs)
		{
			// Same as the overload above, but leaves out products already listed in existPIDs. An
			// empty existPIDs adds no condition.
			string strSql = "select top " + topNumber + " ProductID,ProductName,MarketPrice,MemberPrice,ThumbnailImg,ProductNo,SaleNum,Img5,ImgFolder from Product where Status = 1 and IsForSale =1 and IsPackaged = 0 " + ((existPIDs != "") ? "and ProductID not in (" + ToIdList(existPIDs) + ")" : "");
			if (catID != 0)
			{
				strSql += " and CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%')";
			}
			strSql += " order by SaleNum desc";
			DataSet dstResult = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dstResult.Tables[0];
		}

		/// <summary>
		/// 在全部商品中取得商品名称相同并且商品数大于1的产品列表
		/// </summary>
		public DataTable GetSameProductName(string pIDs)
		{
			// For each given ID whose name is shared by more than one product in the whole table,
			// returns GroupID as the lowest ProductID with that name and Count as how many
			// products share it. An empty list becomes 0.
			string strSql = "Select ProductID,ProductName,ThumbnailImg,'' As Spec,'' As SpecDesc,(Select Min(ProductID) From Product Where ProductName = MyProduct.ProductName) As GroupID,(Select Count(ProductID) From Product Where ProductName = MyProduct.ProductName) As Count From Product As MyProduct Where ProductID In(" + ((pIDs == "") ? "0" : ToIdList(pIDs)) + ") And (Select Count(ProductID) From Product Where ProductName = MyProduct.ProductName) > 1 Order By ProductName";
			DataTable dt = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			return dt;
		}

		/// <summary>
		/// Normalises a comma-separated ID list. Blank parts are dropped, and every other part must
		/// parse as an int and is written back in plain form. " 3, 5,,7" becomes "3,5,7". Any
		/// non-numeric part throws FormatException, and an input with only blank parts returns an
		/// empty string.
		/// </summary>
		private static string ToIdList(string ids)
		{
			List<string> list = new List<string>();
			foreach (string part in ids.Split(','))
			{
				if (part.Trim() != "")
					list.Add(int.Parse(part).ToString());
			}
			return string.Join(",", list.ToArray());
		}

		public DataTable GetProductsByCatID(int catID, int topNum)
		{
			// Returns up to topNum visible, for-sale, unpackaged products in the subtree, highest
			// Sort first.
			string strSql = "SELECT TOP " + topNum + "ProductID,ProductName,ThumbnailImg,ProductNo,MemberPrice FROM Product WHERE Status >= 0 AND IsForSale = 1 and IsPackaged = 0 AND CategoryNo Like (Cast(" + Utils.dbo + "f_GetCategoryNo(" + catID + ") As nvarchar(30)) + '%') ORDER BY Sort DESC";
			return MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql).Tables[0];
		}

		/// <summary>
		/// 根据productID取得打包方案的GoodsID
		/// </summary>
		public int GetPackagePdtGID(int productID)
		{
			// Returns the first GoodsID for the product, or 0 when there is none. The cast
			// requires the scalar to be an int.
			Object o = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select GoodsID from Goods where ProductID = " + productID);
			return (o != null) ? (int)o : 0;

		}

		/// <summary>
		/// Reads image rows through XpProc_PdtImg_Get. The procedure's status code comes back in
		/// errorFlag.
		/// </summary>
		public static DataTable GetPdtImg(string pdtIDs, ref int errorFlag)
		{
			SqlParameter[] parms ={
									 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									 MeltaRoDB.AddInParam("@pdtIDs",SqlDbType.VarChar,8000,pdtIDs),
			};
			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtImg_Get", parms);

			errorFlag = Convert.ToInt32(parms[0].Value);

			return dt;
		}

		public static void DeleteProuduct(string pdtIDs, int memberID, string memberName, string ip, int flag, ref int errorFlag)
		{
			// Output parameters go first in the array, so errorFlag is read from parms[0] after
			// the call.
			SqlParameter[] parms ={
									 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									 MeltaRoDB.AddInParam("@pdtIDs",SqlDbType.VarChar,8000,pdtIDs),
									 MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
									 MeltaRoDB.AddInParam("@memberName",SqlDbType.NVarChar,100,memberName),
									 MeltaRoDB.AddInParam("@ip",SqlDbType.NVarChar,40,ip),
									 MeltaRoDB.AddInParam("@flag",SqlDbType.Int,4,flag),
			};
			// The returned table is not used; only errorFlag reports the outcome.
			MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_Product_Delete", parms);

			errorFlag = Convert.ToInt32(parms[0].Value);
		}

		/// <summary>
		/// Returns the procedure's errorFlag. pid is sent as VarChar(10).
		/// </summary>
		public static int UpdatePdtStatus(int pid, string name, int value, int memberID, string memberName, string ip)
		{
			SqlParameter[] parms ={
									 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									 MeltaRoDB.AddInParam("@pid",SqlDbType.VarChar,10,pid),
									 MeltaRoDB.AddInParam("@name",SqlDbType.VarChar,100,name),
									 MeltaRoDB.AddInParam("@value",SqlDbType.Int,4,value),
									 MeltaRoDB.AddInParam("@memberID",SqlDbType.Int,4,memberID),
									 MeltaRoDB.AddInParam("@memberName",SqlDbType.NVarChar,100,memberName),
									 MeltaRoDB.AddInParam("@ip",SqlDbType.NVarChar,40,ip),
			};
			MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtStatus_Update", parms);

			return Convert.ToInt32(parms[0].Value);
		}

		public static DataTable SearchProducts(string keyword, string catIDs, string brandIDs, int pageNo, int pageSize, int status, int isForSale, int isDel, int searchType, bool ispackaged, int supplierID, string sortType,string lowprice,string highprice,string lowstorage,string highstorage,string startTime,string endTime,string tag, ref int totalCount)
		{

			// The filters pass to XpProc_PdtList_Get as text or int, and the procedure does both
			// the filtering and the paging.
			SqlParameter[] parms ={
									 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									 MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
									 MeltaRoDB.AddOutParam("@totalcount",SqlDbType.Int,4),

									 MeltaRoDB.AddInParam("@keyword",SqlDbType.VarChar,50,keyword),
									 MeltaRoDB.AddInParam("@catIDs",SqlDbType.VarChar,50,catIDs),
									 MeltaRoDB.AddInParam("@brandIDs",SqlDbType.VarChar,50,brandIDs),
									 MeltaRoDB.AddInParam("@pageNo",SqlDbType.Int,4,pageNo),
									 MeltaRoDB.AddInParam("@PageSize",SqlDbType.Int,4,pageSize),
									 MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
									 MeltaRoDB.AddInParam("@isDel",SqlDbType.Int,4,isDel),
									 MeltaRoDB.AddInParam("@isForSale",SqlDbType.Int,4,isForSale),
									 MeltaRoDB.AddInParam("@searchType",SqlDbType.Int,4,searchType),
									 MeltaRoDB.AddInParam("@ispackaged",SqlDbType.Bit,1,ispackaged),
									 MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,supplierID),
									 MeltaRoDB.AddInParam("@sortType",SqlDbType.VarChar,50,sortType),
									 MeltaRoDB.AddInParam("@lowprice",SqlDbType.VarChar,50,lowprice),
									 MeltaRoDB.AddInParam("@highprice",SqlDbType.VarChar,50,highprice),
									 MeltaRoDB.AddInParam("@lowstorage",SqlDbType.VarChar,50,lowstorage),
									 MeltaRoDB.AddInParam("@highstorage",SqlDbType.VarChar,50,highstorage),
									 MeltaRoDB.AddInParam("@startTime",SqlDbType.VarChar,50,startTime),
									 MeltaRoDB.AddInParam("@endTime",SqlDbType.VarChar,50,endTime),
									 MeltaRoDB.AddInParam("@tag",SqlDbType.VarChar,50,tag),
			};

			DataTable dt = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtList_Get", parms);

			// @totalcount is the third entry, so it is read from parms[2], with 0 as the fallback.
			totalCount = Utils.Parse<int>(parms[2].Value, 0);

			return dt;
		}

		/// <summary>
		/// Batch-edits ShortDesc on the products matched by the filter parameters. shortDescType,
		/// find/replace and shortDesc describe the change, and the procedure applies it. Returns
		/// the ExecuteNonQuery count.
		/// </summary>
		public static int BatchUpdateShortDesc(int shortDescType, string find, string replace,
			string shortDesc, int productID, string productName,string productNo,string keyword,
			int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice,
			int startStorage, int endStorage, string startAddTime,
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
									MeltaRoDB.AddInParam("@ShortDescType",SqlDbType.Int,4,shortDescType),
									MeltaRoDB.AddInParam("@find",SqlDbType.VarChar,50,find),
									MeltaRoDB.AddInParam("@replace",SqlDbType.VarChar,50,replace),
									 
									MeltaRoDB.AddInParam("@ShortDesc",SqlDbType.NVarChar,255,shortDesc),
                                     MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                                     MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
									 MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
									  MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                                     MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                                     MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                                     MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                                     MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                                     MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                                     MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                                     MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                                     MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                                     MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
									 MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),
									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdateShortDesc", parms);
		}

		/// <summary>
		/// Batch-changes the brand of the filtered products through a procedure. brandName is sent
		/// as VarChar(10).
		/// </summary>
		public static int BatchUpdateBrand(int modifiBrandID, string brandName,
			int productID, string productName, string productNo,
			string keyword, int categoryID, int brandID,
			decimal startMemberPrice, decimal endMemberPrice,
			int startStorage, int endStorage, string startAddTime,
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
									MeltaRoDB.AddInParam("@ModifiBrandID",SqlDbType.Int,4,modifiBrandID),
								MeltaRoDB.AddInParam("@BrandName",SqlDbType.VarChar,10,brandName),
                               MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                               MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
							    MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
							     MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                               MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                               MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                               MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                               MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                               MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                               MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                               MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                               MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                               MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
							   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),

									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdateBrand", parms);
		}
		/// <summary>
		/// Batch-changes weight. weightType and weightFlag go to the procedure along with the same
		/// filter set.
		/// </summary>
		public static int BatchUpdateWeight(int weightType, string weightFlag,
			decimal weight, int productID, string productName,
			string productNo, string keyword, int categoryID,
			int brandID, decimal startMemberPrice, decimal endMemberPrice,
			int startStorage, int endStorage, string startAddTime,
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
								 
								  MeltaRoDB.AddInParam("@weightType",SqlDbType.Int,4,weightType),
								MeltaRoDB.AddInParam("@WeightFlag",SqlDbType.VarChar,10,weightFlag),
                               MeltaRoDB.AddInParam("@Weight",SqlDbType.Decimal,20,weight),
                               MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                               MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
							    MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
							     MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                               MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                               MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                               MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                               MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                               MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                               MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                               MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                               MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                               MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
							   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),

									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdateWeight", parms);
		}
		/// <summary>
		/// Batch-renames products with nameType, find/replace and valueName over the same filter
		/// set.
		/// </summary>
		public static int BatchUpdateName(int nameType, string find, string replace,
			string valueName, int productID, string productName,
			string productNo, string keyword, int categoryID,
			int brandID, decimal startMemberPrice, decimal endMemberPrice,
			int startStorage, int endStorage, string startAddTime,
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
								 
								  MeltaRoDB.AddInParam("@nameType",SqlDbType.Int,4,nameType),
								MeltaRoDB.AddInParam("@find",SqlDbType.VarChar,50,find),
								MeltaRoDB.AddInParam("@replace",SqlDbType.VarChar,50,replace),
								 
								MeltaRoDB.AddInParam("@ValueName",SqlDbType.NVarChar,255,valueName),
								MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                               MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
							    MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
							     MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                               MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                               MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                               MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                               MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                               MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                               MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                               MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                               MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                               MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
							   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),

									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdateName", parms);
		}

		/// <summary>
		/// Batch-changes the sale flag, with type passed to the procedure over the same filter set.
		/// </summary>
		public static int BatchUpdateIsforsale(int type, 
			int productID, string productName,
			string productNo, string keyword, int categoryID,
			int brandID, decimal startMemberPrice, decimal endMemberPrice,
			int startStorage, int endStorage, string startAddTime,
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
                               MeltaRoDB.AddInParam("@type",SqlDbType.Int,4,type),
                               MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                               MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
							    MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
							     MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                               MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                               MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                               MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                               MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                               MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                               MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                               MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                               MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                               MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
							   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),

									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdateIsforsale", parms);
		}

		/// <summary>
		/// Batch-changes prices with pricType and pricFlag and the two amounts, over the same
		/// filter set.
		/// </summary>
		public static int UpdateSiftPdtPrice(int productID,
			int pricType, string pricFlag,
			decimal marketPrice, decimal memberPrice,
			string productName, string productNo, string keyword, 
			int categoryID, int brandID, decimal startMemberPrice, decimal endMemberPrice, 
			int startStorage, int endStorage, string startAddTime, 
			string endAddTime, int isForSale, int status)
		{
			SqlParameter[] parms ={
			                   MeltaRoDB.AddInParam("@ProductID",SqlDbType.Int,4,productID),
                               MeltaRoDB.AddInParam("@PricType",SqlDbType.Int,4,pricType),
								MeltaRoDB.AddInParam("@PricFlag",SqlDbType.VarChar,10,pricFlag),
								MeltaRoDB.AddInParam("@MarketPrice",SqlDbType.Decimal,20,marketPrice),
								MeltaRoDB.AddInParam("@MemberPrice",SqlDbType.Decimal,20,memberPrice),
								 
								
                                 MeltaRoDB.AddInParam("@ProductName",SqlDbType.NVarChar,255,productName),
                                MeltaRoDB.AddInParam("@Keyword",SqlDbType.NVarChar,200,keyword),
                                MeltaRoDB.AddInParam("@CategoryID",SqlDbType.Int,4,categoryID),
                               MeltaRoDB.AddInParam("@BrandID",SqlDbType.Int,4,brandID),
                               MeltaRoDB.AddInParam("@StartMemberPrice",SqlDbType.Decimal,20,startMemberPrice),
                               MeltaRoDB.AddInParam("@EndMemberPrice",SqlDbType.Decimal,20,endMemberPrice),
                               MeltaRoDB.AddInParam("@StartStorage",SqlDbType.Int,4,startStorage),
                               MeltaRoDB.AddInParam("@EndStorage",SqlDbType.Int,4,endStorage),
                               MeltaRoDB.AddInParam("@StartAddTime",SqlDbType.VarChar,20,startAddTime),
                               MeltaRoDB.AddInParam("@EndAddTime",SqlDbType.VarChar,20,endAddTime),
                               MeltaRoDB.AddInParam("@IsForSale",SqlDbType.TinyInt,4,isForSale),
                               MeltaRoDB.AddInParam("@Status",SqlDbType.Int,4,status),
							   MeltaRoDB.AddInParam("@ProductNo",SqlDbType.NVarChar,50,productNo),

									};
			return MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Proc_BatchUpdatePrice", parms);

		}

		public static DataTable ExportPdtsGet(string pids, string keyword, string catIDs, string brandIDs, int status, int isForSale, int isDel, int searchType, int supplierID, string lowprice, string highprice, string lowstorage, string highstorage, string startTime, string endTime, string tag)
		{
			SqlParameter[] parms ={
									 MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
									 MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),

									 MeltaRoDB.AddInParam("@pids",SqlDbType.VarChar,8000,pids),
									 MeltaRoDB.AddInParam("@keyword",SqlDbType.VarChar,50,keyword),
									 MeltaRoDB.AddInParam("@catIDs",SqlDbType.VarChar,50,catIDs),
									 MeltaRoDB.AddInParam("@brandIDs",SqlDbType.VarChar,50,brandIDs),
									 MeltaRoDB.AddInParam("@status",SqlDbType.Int,4,status),
									 MeltaRoDB.AddInParam("@isDel",SqlDbType.Int,4,isDel),
									 MeltaRoDB.AddInParam("@isForSale",SqlDbType.Int,4,isForSale),
									 MeltaRoDB.AddInParam("@searchType",SqlDbType.Int,4,searchType),
									 MeltaRoDB.AddInParam("@supplierid",SqlDbType.Int,4,supplierID),
										MeltaRoDB.AddInParam("@lowprice",SqlDbType.VarChar,50,lowprice),
									 MeltaRoDB.AddInParam("@highprice",SqlDbType.VarChar,50,highprice),
									 MeltaRoDB.AddInParam("@lowstorage",SqlDbType.VarChar,50,lowstorage),
									 MeltaRoDB.AddInParam("@highstorage",SqlDbType.VarChar,50,highstorage),
									 MeltaRoDB.AddInParam("@startTime",SqlDbType.VarChar,50,startTime),
									 MeltaRoDB.AddInParam("@endTime",SqlDbType.VarChar,50,endTime),
									 MeltaRoDB.AddInParam("@tag",SqlDbType.VarChar,50,tag),
			};

			// Rows come from XpProc_PdtExport_Get and are copied into a fixed 13-column text
			// table.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(CommandType.StoredProcedure, "XpProc_PdtExport_Get", parms);

			DataTable dt = new DataTable();
			dt.Columns.Add(new DataColumn("ProductName", typeof(string)));
			dt.Columns.Add(new DataColumn("ProductNo", typeof(string)));
			dt.Columns.Add(new DataColumn("CategoryID", typeof(string)));
			dt.Columns.Add(new DataColumn("BrandID", typeof(string)));
			dt.Columns.Add(new DataColumn("BrandName", typeof(string)));
			dt.Columns.Add(new DataColumn("Weight", typeof(string)));
			dt.Columns.Add(new DataColumn("Unit", typeof(string)));
			dt.Columns.Add(new DataColumn("MarketPrice", typeof(string)));
			dt.Columns.Add(new DataColumn("MemberPrice", typeof(string)));
			dt.Columns.Add(new DataColumn("Storage", typeof(string)));
			dt.Columns.Add(new DataColumn("Score", typeof(string)));
			dt.Columns.Add(new DataColumn("IsForSale", typeof(string)));
			dt.Columns.Add(new DataColumn("Status", typeof(string)));

			while (dr.Read())
			{
				DataRow dataRow = dt.NewRow();
				// Each field goes through Utils.Parse and is then stored as text, so numeric
				// values come out in their ToString form.
				dataRow["ProductName"] = Utils.Parse<string>(dr["ProductName"]);
				dataRow["ProductNo"] = Utils.Parse<string>(dr["ProductNo"]);
				dataRow["CategoryID"] = Utils.Parse<int>(dr["CategoryID"]).ToString();
				dataRow["BrandID"] = Utils.Parse<int>(dr["BrandID"]).ToString();
				dataRow["BrandName"] = Utils.Parse<string>(dr["BrandName"]);
				dataRow["Weight"] = Utils.Parse<decimal>(dr["Weight"]).ToString();
				dataRow["Unit"] = Utils.Parse<string>(dr["Unit"]);
				dataRow["MarketPrice"] = Utils.Parse<decimal>(dr["MarketPrice"]).ToString();
				dataRow["MemberPrice"] = Utils.Parse<decimal>(dr["MemberPrice"]).ToString();
				dataRow["Storage"] = Utils.Parse<int>(dr["Storage"]).ToString();
				dataRow["Score"] = Utils.Parse<int>(dr["Score"]).ToString();
				dataRow["IsForSale"] = Utils.Parse<byte>(dr["IsForSale"]).ToString();
				// Status is assigned as the parsed value, not its text. The string column converts
				// it when it is stored.
				dataRow["Status"] = Utils.Parse<int>(dr["Status"]);
				dt.Rows.Add(dataRow);
			}

			// The reader is closed once every row has been copied.
			dr.Close();

			return dt;

		}
	}
}
