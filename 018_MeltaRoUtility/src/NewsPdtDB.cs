/*
 * Instance methods for the NewsPdt table, which links a news item to a product by id. All SQL is
 * built by concatenating integer ids, and product id lists are filtered through ToIdList first.
 * Reads return a reader, a detail object or a DataTable joined to Product, while writes catch
 * every exception and report -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// NewsPdtDB 的摘要说明。
	/// </summary>
	public class NewsPdtDB
	{

        public SqlDataReader GetNewsPdts()
        {
            string sql = "SELECT * FROM NewsPdt ORDER BY NewsPdtID";
            // The caller receives the open reader and must close it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,sql);
        }

        /// <summary>
        ///  获取相关产品
        /// </summary>
        /// <param name="newsPdtID"></param>
        /// <returns></returns>
        public NewsPdtDetails GetNewsPdtDetails(int newsPdtID)
        {
            string sql = "SELECT NewsPdtID,NewsID,ProductID FROM NewsPdt WHERE NewsPdtID = "+ newsPdtID;
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,sql);
            NewsPdtDetails details = new NewsPdtDetails();
            
            // When no row matches, the returned object keeps zero ids instead of being null.
            if(dr.HasRows)
            {
                dr.Read();

                details.NewsPdtID = newsPdtID;
                // Columns are read by ordinal in SELECT order: 1 is NewsID, 2 is ProductID.
                details.NewsID = dr.GetInt32(1);
                details.ProductID = dr.GetInt32(2);
            }

            dr.Close();

            return details;
        }

        /// <summary>
        /// 添加新闻相关产品
        /// </summary>
        /// <param name="newsID"></param>
        /// <param name="productID"></param>
        /// <returns></returns>
        public int AddNewsPdt(int newsID, int productID)
        {
            // The new id is the current maximum plus one, e.g. 9 gives 10; an empty table yields
            // NULL, seen as empty text, so numbering starts at 1.
            string tempVal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(NewsPdtID) + 1 FROM NewsPdt").ToString();
            int newsPdtID = int.Parse(tempVal == "" ? "1" : tempVal.ToString());
            
            // 插入新闻相关产品
            string sql = "INSERT INTO NewsPdt (NewsPdtID,NewsID,ProductID) VALUES (" + newsPdtID + "," + newsID + "," + productID + ")";
            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
                // The new id is returned only after the insert ran; any exception gives -1
                // instead.
                return newsPdtID;
            }
            catch
            {
                return -1;
            }            
        }
        
        /// <summary>
        /// 更新新闻相关产品
        /// </summary>
        /// <param name="newsPdtID"></param>
        /// <param name="newsID"></param>
        /// <param name="productID"></param>
        /// <returns></returns>
        public int UpdateNewsPdt(int newsPdtID, int newsID, int productID)
        {
            int row = 0;
            string sql = "UPDATE NewsPdt Set NewsID = " + newsID + ",ProductID = " + productID + " Where NewsPdtID = " + newsPdtID;
                
            try
            {   
                row = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
               // -1 marks an exception, otherwise the affected-row count is returned.
               row = -1;
            }

            return row;
        }
        
        /// <summary>
        /// 删除相关新闻产品
        /// </summary>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public int DeleteNewsPdt(int newsID)
        {
            int row = 0;
            // This overload removes every product link of the news item at once.
            string sql = "DELETE FROM NewsPdt Where NewsID = " + newsID;
            try
            {
                row = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                row = -1;
            }
            return row;
        }

        /// <summary>
        /// 批量删除新闻产品
        /// </summary>
        /// <param name="newsID"></param>
        /// <param name="productIDs"></param>
        /// <returns></returns>
        public int DeleteNewsPdt(int newsID, string productIDs)
        {
            int row = 0;
            // Only integer ids from productIDs reach the IN list, and only links of this news item
            // are removed.
            string sql = "DELETE FROM NewsPdt Where NewsID = " + newsID + " and ProductID IN (" + ToIdList(productIDs) + ")";
            try
            {
                row = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
            }
            catch
            {
                row = -1;
            }
            return row;
        }

        /// <summary>
        /// 获取相关产品
        /// </summary>
        /// <param name="newsID"></param>
        /// <returns></returns>
        public DataTable GetRltPdts(int newsID)
        {
            // Joins Product through NewsPdt so only products linked to the given news item come
            // back, with listing columns such as prices and image fields.
            string sql = "select Product.ProductID,Product.ProductName,CategoryID,CategoryNo,ProductNo,ShortDesc,MarketPrice,MemberPrice,ThumbnailImg,Img5,ImgFolder " +
                         "from Product,NewsPdt where Product.ProductID = NewsPdt.ProductID and NewsPdt.NewsID = " + newsID;

            return MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数ID
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return "";
            }
            List<string> list = new List<string>();
            // Splits on commas, trims each part and keeps only parts that parse as int, e.g. "12,
            // b ,4" gives "12,4".
            foreach (string part in ids.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }
}
