/*
 * Reads and writes rows of the PdtType table, carried by PdtTypeDetails, and looks up a category's
 * type through the Category table's TypeID. The methods are instance methods, so callers create a
 * PdtTypeDB first, though it holds no fields. GetTypes hands its open reader to the caller to
 * close, while GetPdtTypeDetails closes its own. Inserts and updates go through the private
 * ExecuteText, and a new TypeID is the current maximum plus one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    #region 虚拟类别Details
    /// <summary>
    /// 虚拟类别Details类。
    /// </summary>
    public class PdtTypeDetails
    {
        public int TypeID;
        public string TypeName;
        public string Props;
        public string Paras;
		/// <summary>
		/// Prop1 and Prop2 hold 0 when the stored column is NULL, so once loaded a stored 0 cannot
		/// be told apart from a NULL.
		/// </summary>
		public int Prop1;
		public int Prop2;
    }
    #endregion

    #region 虚拟类别信息操作类PdtTypeDB
    /// <summary>
    /// 虚拟类别信息操作类
    /// </summary>
    public class PdtTypeDB
    {
        #region 获取所有PdtType信息GetTypes()
        /// <summary>
        /// 获取所有PdtType信息
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetTypes()
        {
            string commandText = "SELECT * FROM PdtType ORDER BY TypeID";
            // The open reader goes back to the caller, who must close it; rows come in TypeID
            // order.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }
        #endregion

        #region 根据虚拟类别ID获取虚拟类别信息GetPdtTypeDetails(int typeID)

        public PdtTypeDetails GetPdtTypeDetails(int typeID)
        {
            string commandText = "SELECT TypeID,TypeName,Props,Paras,Prop1,Prop2 FROM PdtType WHERE TypeID = " + typeID;
            SqlDataReader myReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
            PdtTypeDetails myPdtTypeDetails = new PdtTypeDetails();
            // With no row the result is a PdtTypeDetails with TypeID 0, null strings and zero
            // props, not null.
            if (myReader.HasRows)
            {
                myReader.Read();
                myPdtTypeDetails.TypeID = typeID;
                // GetString throws on NULL, so TypeName, Props and Paras must be non-NULL in any
                // row read here.
                myPdtTypeDetails.TypeName = myReader.GetString(1);
                myPdtTypeDetails.Props = myReader.GetString(2);
                myPdtTypeDetails.Paras = myReader.GetString(3);
                // A database NULL in Prop1 or Prop2 is read as 0.
                myPdtTypeDetails.Prop1 = myReader.IsDBNull(4) ? 0 : int.Parse(myReader.GetValue(4).ToString());
                // The value is parsed from its text, so any column type whose text is an integer
                // works, while text such as "1.5" makes int.Parse throw.
                myPdtTypeDetails.Prop2 = myReader.IsDBNull(5) ? 0 : int.Parse(myReader.GetValue(5).ToString());
            }
            myReader.Close();
            return myPdtTypeDetails;
        }

        public DataTable GetPdtTypeByCat(int cid)
        {
            // Joins Category to PdtType on TypeID and returns the Props and Paras of the type
            // assigned to category cid; the table is empty when the category does not exist or its
            // TypeID has no PdtType row.
            string commandText = "Select PdtType.Props,PdtType.Paras from Category,PdtType where Category.CategoryID = " + cid + " and Category.TypeID = PdtType.TypeID";
            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
        }

		/// <summary>
		/// 根据类别ID获取Props
		/// </summary>
		/// <param name="cid"></param>
		/// <returns></returns>
		public string GetPropsByCat(int cid)
		{
			string commandText = "Select PdtType.Props from Category,PdtType where Category.CategoryID = " + cid + " and Category.TypeID = PdtType.TypeID";
			object props = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText);
			// A null scalar (no matching row), a NULL Props (DBNull.Value.ToString() gives "") and
			// an empty Props all return the default text {"props":[]}, so callers always receive a
			// non-empty string.
			return (props != null && props.ToString() != "") ? props.ToString() : "{\"props\":[]}";
		}
		#endregion

		#region 添加虚拟类别AddPdtType(string typeName, string props, string paras, int prop1, int prop2)
		/// <summary>
		/// 添加虚拟类别
		/// </summary>
		/// <param name="typeName">虚拟类别名称</param>
		/// <param name="paras">参数</param>
		/// <param name="props">规格</param>
		/// <param name="prop1">属性1</param>
		/// <param name="prop2">属性2</param>
		/// <returns></returns>
        public int AddPdtType(string typeName, string props, string paras, int prop1, int prop2)
        {
            string commandText = "SELECT Max(TypeID) + 1 FROM PdtType";
            string typeID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, commandText).ToString();
            // DBNull.Value.ToString() gives "" for the NULL Max of an empty table, so the first
            // type gets id 1 and later ones get max + 1, e.g. 12 gives 13.
            int id = int.Parse(typeID == "" ? "1" : typeID);
            string addSql = "INSERT INTO PdtType (TypeID,TypeName,Props,Paras,Prop1,Prop2) VALUES (@TypeID,@TypeName,@Props,@Paras,@Prop1,@Prop2)";
            try
            {
                ExecuteText(addSql,
                    new SqlParameter("@TypeID", id),
                    new SqlParameter("@TypeName", typeName),
                    new SqlParameter("@Props", props),
                    new SqlParameter("@Paras", paras),
                    new SqlParameter("@Prop1", prop1),
                    new SqlParameter("@Prop2", prop2));
            }
            catch
            {
                // Only the insert is inside the try; an exception there returns -1, while a
                // failing id lookup above still throws.
                id = -1;
            }
            return id;
        }
        #endregion
        #region 更新虚拟类别UpdatePdtType(int typeID, string typeName, string props, string paras, int prop1, int prop2)
        /// <summary>
        /// 更新虚拟类别
        /// </summary>
        /// <param name="typeID">虚拟类别ID</param>
        /// <param name="typeName">虚拟类别名称</param>
		/// <param name="paras">参数</param>
		/// <param name="props">规格</param>
		/// <param name="prop1">属性1</param>
		/// <param name="prop2">属性2</param>
        /// <returns>更新成功，返回>0的整数，出错返回-1</returns>
        public int UpdatePdtType(int typeID, string typeName, string props, string paras, int prop1, int prop2)
        {
            int rowsAffected = 0;
            // All five data columns are overwritten, so callers must pass the current values for
            // any they do not mean to change.
            string updateSql = "UPDATE PdtType SET TypeName = @TypeName,Props = @Props,Paras = @Paras,Prop1=@Prop1,Prop2=@Prop2 WHERE TypeID = @TypeID";
            try
            {
                rowsAffected = ExecuteText(updateSql,
                    new SqlParameter("@TypeName", typeName),
                    new SqlParameter("@Props", props),
                    new SqlParameter("@Paras", paras),
                    new SqlParameter("@Prop1", prop1),
                    new SqlParameter("@Prop2", prop2),
                    new SqlParameter("@TypeID", typeID));
            }
            catch
            {
                // A positive count means rows were updated, 0 that no row has this TypeID, and -1
                // that the command threw.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion
        #region 删除虚拟类别DeletePdtType(int typeID)
        /// <summary>
        /// 删除虚拟类别
        /// </summary>
        /// <param name="typeID">虚拟类别ID</param>
        /// <returns>删除成功，返回>0的整数，出错返回-1</returns>
        public int DeletePdtType(int typeID)
        {
            int rowsAffected = 0;
            string sql = "DELETE FROM PdtType WHERE TypeID = " + typeID;
            try
            {
                rowsAffected = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                // Same reporting as the update: 0 when no row matched, -1 on an exception.
                rowsAffected = -1;
            }
            return rowsAffected;
        }
        #endregion

        /// <summary>
        /// Same as NavBarDB's private helper: one connection per call, disposed by the using blocks
        /// even on error, returning the affected row count.
        /// </summary>
        private static int ExecuteText(string commandText, params SqlParameter[] parameters)
        {
            using (SqlConnection conn = new SqlConnection(MeltaRoDB.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(commandText, conn))
            {
                cmd.Parameters.AddRange(parameters);
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }
    }
    #endregion
}
