/*
 * Reads and writes rows of the ProductField table through the MeltaRoDB helpers. Each method
 * builds its own command against MeltaRoDB.ConnectionString, so calls share no state and need no
 * set order. Lookups return a scalar, an open SqlDataReader, or a ProductFieldDetails filled from
 * one row. Writes build SQL text from their arguments, except UpdateFieldImgs, which binds its two
 * text values as parameters. Several methods catch exceptions and signal failure through the
 * return value: an empty string for the name and value lookups, and -1 for add, update and delete.
 */
using System;
using System.Data;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
	/// <summary>
	/// ProductFieldDB 的摘要说明。
	/// </summary>
	public class ProductFieldDB
	{
		/// <summary>
		/// 判断产品属性是否存在
		/// </summary>
		/// <param name="pfID">产品属性ID</param>
		public bool IsProductFieldExist(int pfID)
		{
			// COUNT(*) always yields one row, so a count above zero means the ID exists.
			string cmdText = "SELECT COUNT(*) FROM ProductField WHERE ProductFieldID = " + pfID;

			int i = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString());

			return i > 0;
		}

		/// <summary>
		/// 得到产品属性名称
		/// </summary>
		public string GetProductFieldName(int pfID)
		{
			string name = "";
			string cmdText = "SELECT FieldName FROM ProductField WHERE ProductFieldID = " + pfID;

			try
			{
				// Any exception from the query or from converting its result is swallowed, so a
				// failed lookup returns the empty string set above.
				name = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString();
			}
			catch
			{}
			return name;
		}

		/// <summary>
		///  得到产品属性值
		/// </summary>
		public  string GetProductFieldValues(int pfID)
		{
			string fieldValues = "";
			string cmdText = "SELECT FieldValues FROM ProductField WHERE ProductFieldID = " + pfID;

			try
			{
				fieldValues = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString();
			}
			catch
			{}
			return fieldValues;
		}

		/// <summary>
		/// 根据产品属性ID返回 是否存在图文 属性  true:为图文属性 false:非图文属性
		/// </summary>
		/// <param name="fieldID">产品属性ID</param>
		public bool IsUseImg(int fieldID)
		{
			string cmdText = "SELECT IsUseImg FROM ProductField WHERE ProductFieldID = " + fieldID;

			// Any positive stored value counts as an image field. There is no catch here, so a
			// failed query or parse reaches the caller.
			int i = int.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString());
			
			return i > 0;
		}

		/// <summary>
		/// 得到所有产品属性(包括图文属性)
		/// </summary>
		public SqlDataReader GetProductFields()
		{
			string cmdText = "SELECT * FROM ProductField ORDER BY CategoryFieldID";

			// The returned reader is still open; the caller must read it and close it.
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
		}

		public SqlDataReader GetProductFields(int categoryFieldID)
		{
			// This overload keeps only one category's fields and orders them by ProductFieldID,
			// not by CategoryFieldID.
			string cmdText = "SELECT * FROM ProductField Where CategoryFieldID = " + categoryFieldID + " ORDER BY ProductFieldID";

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
		}

		/// <summary>
		/// 得到产品属性详细信息
		/// </summary>
		/// <param name="productFieldID">产品属性ID</param>
		/// <returns>ProductFieldDetails</returns>
		public ProductFieldDetails GetProductFieldDetails(int productFieldID)
		{
			string cmdText = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,CategoryFieldID FROM ProductField WHERE ProductFieldID = " + productFieldID;

			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
			// If no row matches, the caller gets this default object with ProductFieldID 0 and
			// null strings. IsUseImg and ProductFieldImgs are never selected, so they keep their
			// defaults even when a row is found.
			ProductFieldDetails pfDetails = new ProductFieldDetails();
            
			if (dr.HasRows)
			{
				dr.Read();
				
				pfDetails.ProductFieldID = productFieldID;
				// The ordinals follow the SELECT column order above, so both must change together.
				// The two flags become true only when their value's text is exactly "1".
				pfDetails.FieldName = dr.GetString(1);
				pfDetails.FieldValues = dr.GetString(2);
				pfDetails.AddToAdvSearch = (dr.GetValue(3).ToString() == "1")?true:false;
				pfDetails.IsMultiple = (dr.GetValue(4).ToString() == "1")?true:false;
				pfDetails.CategoryFieldID = dr.GetInt32(5);
			}
			dr.Close();

			return pfDetails;
		}

		/// <summary>
		/// 添加产品属性
		/// </summary>
		/// <param name="fieldName">属性名称</param>
		/// <param name="fieldValues">属性可选值</param>
		/// <param name="addToAdvSearch">是否高级搜索</param>
		/// <param name="isMultiple">是否支持多选</param>
		/// <returns>-1-为失败,否则返回刚添加的产品属性ID</returns>
		public int AddProductField(string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple,int categoryFieldID)
		{


			// The new ID is one more than the current maximum; for example, a maximum of 7 gives
			// 8.
			string cmdText = "SELECT Max(ProductFieldID) + 1 FROM ProductField";
			string s = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null).ToString();
			// An empty result string falls back to ID 1.
			int productFieldID = int.Parse(s == ""?"1":s);


			try
			{
				// Single quotes in the text values are doubled, and each flag is written as 1 or
				// 0, matching the "1" test in GetProductFieldDetails.
				cmdText = "INSERT INTO ProductField (ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,CategoryFieldID) VALUES (" + productFieldID + ",'" + fieldName.Replace("'","''") + "','" + fieldValues.Replace("'","''") + "'," + (addToAdvSearch?"1":"0") + "," + (isMultiple?"1":"0") + "," + categoryFieldID + ")";
																						
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
			}
			catch
			{
				// A failed insert returns -1 instead of the computed ID. The ID query above sits
				// outside the try, so its errors still propagate.
				productFieldID = -1;
			}

			return productFieldID;
		}

		/// <summary>
		/// 更新产品属性
		/// </summary>
		/// <param name="productFieldID">产品属性ID</param>
		/// <param name="fieldName">产品属性名称</param>
		/// <param name="fieldValues">产品属性值</param>
		/// <param name="addToAdvSearch">是否高级搜索</param>
		/// <param name="isMultiple">是否支持多选</param>
		public int UpdateProductField(int productFieldID, string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple, int categoryFieldID)
		{
			string cmdText = "UPDATE ProductField SET FieldName = '" + fieldName.Replace("'","''") + "',FieldValues = '" + fieldValues.Replace("'","''") + "',AddToAdvSearch = " + (addToAdvSearch?"1":"0") + ",IsMultiple = " + (isMultiple?"1":"0") + ",CategoryFieldID = " + categoryFieldID +" WHERE ProductFieldID = " + productFieldID;
			int result = 0;

			try
			{
				// Returns the affected row count: 0 when no row has this ID, and -1 after an
				// exception.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
			}
			catch
			{
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// 删除指定产品属性
		/// </summary>
		/// <param name="productFieldID">产品属性ID</param>
		public int DeleteProductField(int productFieldID)
		{
			string cmdText = "DELETE FROM ProductField WHERE ProductFieldID = " + productFieldID;
			int result = 0;

			try
			{
				// Follows the same 0 / count / -1 convention as UpdateProductField.
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,null);
			}
			catch
			{
				result = -1;
			}

			return result;
		}


		/// <summary>
		/// 更新产品属性图片列表
		/// </summary>
		/// <param name="productFieldID">产品属性ID</param>
		/// <param name="imgs">产品属性图片列表</param>
		/// <param name="fieldValues">属性可选值</param>
		public int UpdateFieldImgs(int productFieldID,string imgs, string fieldValues)
		{
			string cmdText = "UPDATE ProductField SET ProductFieldImgs = @ProductFieldImgs,FieldValues = @FieldValues WHERE ProductFieldID=" + productFieldID;
			// Null arguments are stored as empty strings.
			SqlParameter[] parms = new SqlParameter[]
			{
				new SqlParameter("@ProductFieldImgs", (object)imgs ?? ""),
				new SqlParameter("@FieldValues", (object)fieldValues ?? "")
			};
			// There is no catch here, unlike the other writes, so exceptions reach the caller.
			return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,cmdText,parms);
		}


	}
}
