/*
 * Reads and changes rows of the CatalogueVersion table with inline SQL text through MeltaRoDB,
 * using instance methods that hold no state. Reads return either an open SqlDataReader or a filled
 * details object. The write methods turn any exception into -1 instead of rethrowing it.
 */
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using System.Data;

namespace MeltaRo.Utility
{
    public class CatalogueVersionDB
    {
        /// <summary>
        /// 获取所有目录版本信息，并以DataReader的方式返回
        /// </summary>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader GetCatalogueVersions()
        {
            // The reader is returned still open, and nothing in this method closes it. The caller
            // must close it.
            string strSql = "SELECT * FROM CatalogueVersion ORDER BY CatalogueVersionID";
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }
        #region  获取单个实体
        /// <summary>
        /// 获取单个目录版本信息
        /// </summary>
        /// <param name="catalogueVersionID">产品目录编号</param>
        /// <returns>CataloguieVersionDetails</returns>
        public CatalogueVersionDetails GetCatalogueVersionDetails(int catalogueVersionID)
        {
            // The ID is an int, so concatenating it into the text yields only digits.
            string strSql = "SELECT CatalogueVersionID,VersionName,Remark FROM CatalogueVersion WHERE\tCatalogueVersionID = " + catalogueVersionID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            CatalogueVersionDetails catalogueVersionDetail = new CatalogueVersionDetails();
            // When no row matches, the method returns an object whose fields were never set rather
            // than null. Callers must inspect the fields to detect a miss.
            if (dr.HasRows)
            {
                dr.Read();
                // The ID is copied from the argument rather than from column 0. GetString requires
                // VersionName and Remark to be non-NULL in the row.
                catalogueVersionDetail.CatalogueVersionID = catalogueVersionID;
                catalogueVersionDetail.VersionName = dr.GetString(1);
                catalogueVersionDetail.Remark = dr.GetString(2);
            }
            dr.Close();
            return catalogueVersionDetail;
        }
        #endregion

        #region 操作数据库
        /// <summary>
        /// 添加目录版本
        /// </summary>
        /// <param name="versionName">版本名称</param>
        /// <param name="remark">备注说明</param>
        /// <returns>新增的目录版本编号</returns>
        public int AddCatalogueVersion(string versionName, string remark)
        {
            // The new ID is the current maximum plus one, for example 8 when the highest is 7.
            string strSql = "SELECT Max(CatalogueVersionID) + 1 FROM CatalogueVersion";
            string objID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null).ToString();
            // On an empty table MAX yields NULL, which comes back as DBNull. DBNull's ToString is
            // an empty string, so the first version gets ID 1.
            int iCatalogueVersionID = int.Parse(objID == "" ? "1" : objID.ToString());
            strSql = "INSERT INTO CatalogueVersion (CatalogueVersionID,VersionName,Remark) VALUES (" + iCatalogueVersionID + ",@VersionName,@Remark)";
            SqlParameter[] arrParas = {
                                          new SqlParameter("@VersionName", versionName),
                                          new SqlParameter("@Remark", remark)};
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, arrParas);
            }
            catch
            {
                // -1 tells the caller the insert threw, and the computed ID is discarded.
                iCatalogueVersionID = -1;
            }
            return iCatalogueVersionID;
        }


        /// <summary>
        /// 更新目录版本
        /// </summary>
        /// <param name="catalogueVersionID">目录版本编号</param>
        /// <param name="versionName">版本名称</param>
        /// <param name="remark">备注说明</param>
        /// <returns>受影响行数</returns>
        public int UpdateCatalogueVersion(int catalogueVersionID, string versionName, string remark)
        {
            string strSql = "UPDATE CatalogueVersion SET\tVersionName = @VersionName,Remark = @Remark WHERE " + "CatalogueVersionID = " + catalogueVersionID;
            SqlParameter[] arrParas = {
                                          new SqlParameter("@VersionName", versionName),
                                          new SqlParameter("@Remark", remark)};
            // Returns the number of rows affected: 0 when no row has the ID, or -1 when the
            // command throws.
            int i = 0;
            try
            {
                i = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, arrParas);
            }
            catch
            {
                i = -1;
            }
            return i;
        }

        /// <summary>
        /// 删除目录版本
        /// </summary>
        /// <param name="catalogueVersionID">目录版本编号</param>
        /// <returns>受影响行数</returns>
        public int DeleteCatalogueVersion(int catalogueVersionID)
        {
            // Like the update, returns the affected row count: 0 for an unknown ID, or -1 when the
            // delete throws.
            string strSql = "DELETE FROM CatalogueVersion WHERE CatalogueVersionID = " + catalogueVersionID;
            int i = 0;
            try
            {
                i = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            }
            catch
            {
                i = -1;
            }
            return i;
        } 
        #endregion
    }
}
