/*
 * Reads and writes rows of the ProductField table and maps one row into ProductFieldDetails. Each
 * row describes a custom product field: a comma-separated value list, display flags and an image
 * list. Every method builds a text SQL command by concatenation, doubling single quotes in string
 * inputs, and runs it through MeltaRoDB on its shared connection string. The cho argument picks
 * rows whose IsChoice is not 1 (cho 0), is 1 (cho 1), or either (any other value). For a given
 * product, values can come from that product's own field string, read through ProductDB, instead
 * of the table's default FieldValues.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 产品自订栏目实体
	/// </summary>
	public class ProductFieldDetails
	{
        /// <summary>
        /// 产品自订栏目编号
        /// </summary>
        public int ProductFieldID;
        /// <summary>
        /// 栏目名称
        /// </summary>
        public string FieldName;
        /// <summary>
        /// 栏目值，多个值之间用“,”分隔
        /// </summary>
        public string FieldValues;
        /// <summary>
        /// 是否在高级搜索使用
        /// </summary>
        public bool AddToAdvSearch;
        /// <summary>
        /// 是否可多选
        /// </summary>
        public bool IsMultiple;
        /// <summary>
        /// 是否集中显示
        /// </summary>
        public bool IsChoice;
        /// <summary>
        /// 产品分类自定义栏目编号
        /// </summary>
        public int CategoryFieldID;
        /// <summary>
        /// 是否使用图片
        /// </summary>
        public bool IsUseImg;
        /// <summary>
        /// 栏目图片，多个图片用“,”分割
        /// </summary>
        public string ProductFieldImgs;
	}

	/// <summary>
	/// 产品自订栏目管理
	/// </summary>
    public class ProductFieldDB
    {
        #region IsExist

        /// <summary>
        /// 判断给定编号的产品自订栏目是否存在
        /// </summary>
        /// <param name="pfID">ProductFieldID</param>
        /// <returns>存在则返回true,反之返回false</returns>
        public bool IsProductFieldExist(int pfID,int cho)
        {
            string strSql = "";
            if (cho == 0)
                strSql = "SELECT COUNT(*) FROM ProductField WHERE IsChoice <> 1 and ProductFieldID = " + pfID;
            else if (cho == 1)
                strSql = "SELECT COUNT(*) FROM ProductField WHERE IsChoice = 1 and ProductFieldID = " + pfID;
            else
                strSql = "SELECT COUNT(*) FROM ProductField WHERE ProductFieldID = " + pfID;

            // The count comes back as a scalar and is parsed from its string form. No exception is
            // caught here, so a failing query or conversion reaches the caller.
            int i = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());

            return (i > 0);
        }

        /// <summary>
        /// 取得产品自订栏目名称
        /// </summary>
        /// <param name="pfID">ProductFieldID</param>
        /// <returns>返回栏目名称，失败则返回空字符串</returns>
        public String GetProductFieldName(int pfID)
        {
            // Starts empty so that any exception from the query or from converting its result
            // leaves an empty name as the return value.
            string name = "";
            string strSql = "SELECT FieldName FROM ProductField WHERE ProductFieldID = " + pfID;
            try
            {
                name = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            }
            catch
            {
            }
            return name;
        }
        
        /// <summary>
        /// 取得产品自订栏目值列表
        /// </summary>
        /// <param name="pfID">栏目编号</param>
        /// <param name="productID">产品编号</param>
        /// <returns>返回产品自订栏目值列表（用逗号分隔多个值）</returns>
        public string GetProductFieldValues(int pfID, int productID)
        {
            string vals = "";
            // Without a product (productID 0), the field's default value list is read straight
            // from the table.
            string strSql = "SELECT FieldValues FROM ProductField WHERE ProductFieldID = " + pfID;
            if (productID != 0)
            {
                // The product's field string is read as pairs after a leading element: index 1
                // holds a field ID, index 2 its values, index 3 the next ID, and so on.
                string productFields = new ProductDB().GetProductFields(productID);
                if (productFields != "")
                {
                    string[] re = productFields.Split('|');
                    strSql = "";
                    // Example: "x|3|red,blue|5|big" with pfID 3 splits into five parts. At i=1,
                    // "3" matches and "red,blue" is appended; at i=3, "5" is skipped; the result
                    // is "red,blue". Several matches for the same ID are joined with no separator.
                    for (int i = 1; i < re.Length; i += 2)
                    {
                        if (re[i] == pfID.ToString())
                        {
                            strSql += re[i + 1];
                        }
                    }
                    // The collected text goes back through the database as a literal column, with
                    // quotes doubled to keep the literal intact. So an existing field that the
                    // product has no entry for yields an empty string rather than the table's
                    // default values.
                    strSql = "SELECT '" + strSql.Replace("'", "''") + "' As FieldValues FROM ProductField WHERE ProductFieldID = " + pfID;
                }
            }
            try
            {
                // Any exception, from the query or from calling ToString on its result, is
                // swallowed and leaves vals empty.
                vals = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            }
            catch
            {
            }
            return vals;
        }

 
        
        /// <summary>
        /// 取得产品自订栏目是否使用图片
        /// </summary>
        /// <param name="fieldID">栏目编号</param>
        /// <returns>使用则返回true，反之则返回false</returns>
        public bool IsUseImg(int fieldID)
        {
            string strSql = "";
            strSql = "SELECT IsUseImg FROM ProductField WHERE ProductFieldID = " + fieldID;

            // A parsed value greater than zero counts as using images. Nothing is caught, so a
            // failing query or a result that does not parse as an integer throws to the caller.
            int i = Int32.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString());

            return (i > 0);
        }
        #endregion

        /// <summary>
        /// 取得产品自订栏目信息列表
        /// </summary>
        /// <returns>返回产品自订栏目信息列表</returns>
        public SqlDataReader GetProductFields()
        {
            // Ordered by CategoryFieldID so fields belonging to the same category field group come
            // out next to each other. The reader is returned open, and the caller must close it.
            string strSql = "SELECT * FROM ProductField ORDER BY CategoryFieldID";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得产品自订栏目信息列表
        /// </summary>
        /// <returns>返回产品自订栏目信息列表</returns>
        public SqlDataReader GetProductFields(int categoryFieldID)
        {
            // Only one group's fields, sorted by IsChoice ascending, so rows stored with 0 come
            // before rows stored with 1.
            string strSql = "SELECT * FROM ProductField Where CategoryFieldID = " + categoryFieldID + " ORDER BY IsChoice";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得高级搜索用的产品自订栏目信息
        /// </summary>
        /// <param name="categoryID">产品分类编号</param>
        /// <returns>返回产品自订栏目信息列表</returns>
        public SqlDataReader GetProductFieldsForAdvSearch(int categoryID)
        {
            string strSql = "";
            // A category of 0 means no category filter: every field marked for advanced search is
            // returned, highest ID first.
            if (categoryID != 0)
            {
                CategoryDB categoryDB = new CategoryDB();
                CategoryDetails category = categoryDB.GetCategoryDetails(categoryID);
                // The category's CustomField holds field IDs separated by '|'. They are rejoined
                // with a comma after each one, so "3|5" becomes "3,5,".
                string[] customFields = category.CustomField.Split('|');
                string cusFieldIDs = "";
                for (int i = 0; i < customFields.Length; i++)
                    cusFieldIDs = cusFieldIDs + customFields[i].ToString() + ",";
                if (cusFieldIDs != "")
                {
                    // Remove(0, Length - 1) keeps only the last character. When that character is
                    // a comma it is trimmed, so "3,5," becomes "3,5" for the IN list.
                    if (cusFieldIDs.Remove(0, cusFieldIDs.Length - 1) == ",")
                        cusFieldIDs = cusFieldIDs.Remove(cusFieldIDs.Length - 1, 1);
                    // An empty CustomField gives "," and then "", so the IN list becomes (-1) and
                    // only a field with ID -1 could match.
                    if (cusFieldIDs != "")
                        strSql = "SELECT * FROM ProductField WHERE AddToAdvSearch = 1 and  " +
                            " ProductFieldID in (" + cusFieldIDs + ")";
                    else
                        strSql = "SELECT * FROM ProductField WHERE AddToAdvSearch = 1 and  " +
                            " ProductFieldID in (-1)";
                }
                else
                    strSql = "SELECT * FROM ProductField WHERE AddToAdvSearch = 1 order by ProductFieldID desc";
            }
            else
                strSql = "SELECT * FROM ProductField WHERE AddToAdvSearch = 1 order by ProductFieldID desc";

            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }

        /// <summary>
        /// 取得产品自订栏目信息
        /// </summary>
        /// <param name="productFieldID">栏目编号</param>
        /// <param name="productID">产品编号</param>
        /// <returns>返回产品自订栏目实体</returns>
        public ProductFieldDetails GetProductFieldDetails(int productFieldID, int cho, int productID)
        {
            string strSql = "";
            if (cho == 0)
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE IsChoice<>1 and ProductFieldID = " + productFieldID;
                // Only for non-choice lookups (cho 0) with a product given, the default
                // FieldValues is replaced by the product's own entry for this field. That entry is
                // found in the same ID/value pairs that GetProductFieldValues scans.
                if (productID != 0)
                {
                    string productFields = new ProductDB().GetProductFields(productID);
                    if (productFields != "")
                    {
                        string[] re = productFields.Split('|');
                        for (int i = 1; i < re.Length; i += 2)
                        {
                            // Each match rebuilds the whole query, so with duplicate IDs the last
                            // pair's value wins. With no match the table default stays in the
                            // query.
                            if (re[i] == productFieldID.ToString())
                            {
                                strSql = "SELECT ProductFieldID,FieldName,'" + re[i + 1].Replace("'", "''") + "' As FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                                "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE IsChoice<>1 and ProductFieldID = " + productFieldID;
                            }
                        }
                    }
                }
            }
            else if (cho == 1)
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE IsChoice=1 and ProductFieldID = " + productFieldID;
            }
            else
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE ProductFieldID = " + productFieldID;
            }
            
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            // If no row matches, the returned object keeps default values: ProductFieldID 0, null
            // strings and false flags.
            ProductFieldDetails ProductFieldDetails = new ProductFieldDetails();
            if (dr.HasRows)
            {
                dr.Read();
                // The ID is taken from the argument rather than column 0, which holds the same
                // value because of the WHERE clause.
                ProductFieldDetails.ProductFieldID = productFieldID;
                // Columns are read by ordinal, so their order must follow the SELECT list.
                // GetString throws on NULL, so FieldName, FieldValues and ProductFieldImgs must
                // hold values.
                ProductFieldDetails.FieldName = dr.GetString(1);
                ProductFieldDetails.FieldValues = dr.GetString(2);
                // A flag is true only when the column's string form is exactly "1".
                ProductFieldDetails.AddToAdvSearch = (dr.GetValue(3).ToString() == "1") ? true : false;
                ProductFieldDetails.IsMultiple = (dr.GetValue(4).ToString() == "1") ? true : false;
                ProductFieldDetails.IsChoice = (dr.GetValue(5).ToString() == "1") ? true : false;
                ProductFieldDetails.CategoryFieldID = dr.GetInt32(6);
                // IsUseImg is read with GetInt32, which requires an int column, and is then
                // compared as text with "1".
                ProductFieldDetails.IsUseImg = (dr.GetInt32(7).ToString() == "1") ? true : false;
                ProductFieldDetails.ProductFieldImgs = dr.GetString(8);
            }
            dr.Close();

            return ProductFieldDetails;
        }
        /// <summary>
        /// Same lookup and mapping as the three-argument overload, but it always returns the
        /// table's default FieldValues with no product substitution.
        /// </summary>
        public ProductFieldDetails GetProductFieldDetails(int productFieldID, int cho)
        {
            string strSql = "";
            if (cho == 0)
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE IsChoice<>1 and ProductFieldID = " + productFieldID;
            }
            else if (cho == 1)
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE IsChoice=1 and ProductFieldID = " + productFieldID;
            }
            else
            {
                strSql = "SELECT ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice," +
                    "CategoryFieldID,IsUseImg,ProductFieldImgs FROM ProductField WHERE ProductFieldID = " + productFieldID;
            }

            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            ProductFieldDetails ProductFieldDetails = new ProductFieldDetails();
            // The mapping matches the other overload: ordinal reads, "1" text for flags, and a
            // default object when no row is found.
            if (dr.HasRows)
            {
                dr.Read();
                ProductFieldDetails.ProductFieldID = productFieldID;
                ProductFieldDetails.FieldName = dr.GetString(1);
                ProductFieldDetails.FieldValues = dr.GetString(2);
                ProductFieldDetails.AddToAdvSearch = (dr.GetValue(3).ToString() == "1") ? true : false;
                ProductFieldDetails.IsMultiple = (dr.GetValue(4).ToString() == "1") ? true : false;
                ProductFieldDetails.IsChoice = (dr.GetValue(5).ToString() == "1") ? true : false;
                ProductFieldDetails.CategoryFieldID = dr.GetInt32(6);
                ProductFieldDetails.IsUseImg = (dr.GetInt32(7).ToString() == "1") ? true : false;
                ProductFieldDetails.ProductFieldImgs = dr.GetString(8);
            }
            dr.Close();

            return ProductFieldDetails;
        }

        #region Add Update Delete
        /// <summary>
        /// 添加产品自订栏目
        /// </summary>
        /// <param name="fieldName">栏目名称</param>
        /// <param name="fieldValues">栏目值</param>
        /// <param name="addToAdvSearch">是否在高级搜索使用</param>
        /// <param name="isMultiple">是否可多选</param>
        /// <returns>成功则返回新加记录的编号，失败则返回-1</returns>
        public int AddProductField(string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple, bool isChoice,int categoryFieldID,int isUseImg,string productFieldImgs)
        {
            // The new ID is the current maximum plus one. When the scalar's string form is empty,
            // as a NULL maximum on an empty table would give, the ID starts at 1.
            string strSql = "SELECT Max(ProductFieldID) + 1 FROM ProductField";
            string maxProductFieldID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql).ToString();
            int productFieldID = Int32.Parse(maxProductFieldID == "" ? "1" : maxProductFieldID.ToString());

            // Only the INSERT is guarded, and its failure turns the returned ID into -1. The ID
            // lookup above is not caught and throws to the caller.
            try
            {
                // Booleans are written as 1 or 0 and isUseImg as the given integer. Text values go
                // inside quotes, with embedded quotes doubled.
                strSql = "INSERT INTO ProductField (ProductFieldID,FieldName,FieldValues,AddToAdvSearch,IsMultiple,IsChoice,CategoryFieldID,IsUseImg,ProductFieldImgs) VALUES (" + productFieldID
                    + ",'" + fieldName.Replace("'", "''") + "','" + fieldValues.Replace("'", "''")+ "',"
                    + (addToAdvSearch ? "1" : "0") + "," + (isMultiple ? "1" : "0") +
                    "," + (isChoice ? "1" : "0") + "," +categoryFieldID + "," + isUseImg + ",'" + productFieldImgs.Replace("'", "''") + "')";

                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                productFieldID = -1;
            }
            return productFieldID;
        }

        /// <summary>
        /// 修改产品自订栏目
        /// </summary>
        /// <param name="productFieldID">栏目编号</param>
        /// <param name="fieldName">栏目名称</param>
        /// <param name="fieldValues">栏目值</param>
        /// <param name="addToAdvSearch">是否在高级搜索使用</param>
        /// <param name="isMultiple">是否可多选</param>
        /// <returns>成功则返回1，失败则返回-1，0表示没有执行修改</returns>
        public int UpdateProductField(int productFieldID, string fieldName, string fieldValues, bool addToAdvSearch, bool isMultiple, bool isChoice,int categoryFieldID,int isUseImg,string productFieldImgs)
        {
            // Every column except the ID is rewritten, so callers must pass the full current state
            // of the field, not just the changed values.
            string strSql = "UPDATE ProductField SET FieldName = '" + fieldName.Replace("'", "''") + "',FieldValues = '"
                + fieldValues.Replace("'", "''") + "',AddToAdvSearch = " + ((addToAdvSearch) ? "1" : "0")
                +",IsMultiple = " + ((isMultiple) ? "1" : "0")
                +",IsChoice = " + ((isChoice) ? "1" : "0")
                + ",CategoryFieldID = " + categoryFieldID + ",IsUseImg = " + isUseImg + ",ProductFieldImgs = '" + productFieldImgs.Replace("'", "''") + "' WHERE ProductFieldID = "
                + productFieldID;

            int ret = 0;

            try
            {
                // Gives the affected row count: 1 for an existing ID, 0 when none matches. Any
                // exception becomes -1.
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                ret = -1;
            }

            return ret;
        }

        /// <summary>
        /// 删除产品自订栏目
        /// </summary>
        /// <param name="productFieldID">栏目编号</param>
        /// <returns>成功则返回1，失败则返回-1，0表示没有可删除的记录</returns>
        public int DeleteProductField(int productFieldID)
        {
            // Only the field's own row is deleted. This method does not touch product field
            // strings or category CustomField lists that mention the ID.
            string strSql = "DELETE FROM ProductField WHERE ProductFieldID = " + productFieldID;
            int ret = 0;
            try
            {
                // Gives the number of rows deleted (0 when the ID is absent), or -1 on any
                // exception.
                ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
            }
            catch
            {
                ret = -1;
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// 更新栏目图片和栏目值列表
        /// </summary>
        /// <param name="productFieldID">栏目编号</param>
        /// <param name="imgs">栏目图片，多个图片用“，”分割</param>
        /// <returns>受影响的行数</returns>
        public int UpdateFieldImgs(int productFieldID, string imgs, string fieldValues)
        {
            // Sets the image list and the value list together in one statement. Unlike the other
            // writes, exceptions are not caught here and reach the caller.
            string strSql = "UPDATE ProductField SET ProductFieldImgs = '" + imgs.Replace("'", "''") + "',FieldValues = '" + fieldValues.Replace("'", "''") + "' WHERE ProductFieldID=" + productFieldID;

            // Gives the number of affected rows, 0 when the ID does not exist.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
        }
    }
}
