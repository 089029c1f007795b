/*
 * Holds gift records in GiftDetails and runs their reads and writes against the Gift table through
 * the MeltaRoDB static helpers with concatenated SQL. Single reads fill a GiftDetails by column
 * ordinal. Inserts take the current maximum GiftID plus one. Writes report a new ID, a row count,
 * or -1 when the statement throws. A second GetDSGifts overload filters by a comma-separated list
 * of IDs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Collections.Generic;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
    /// <summary>
    /// 礼品详细
    /// </summary>
    public class GiftDetails
    {
		public int GiftID;								// 礼品ID
		public string GiftName;							// 礼品名称
		public string GiftDesc;							// 礼品描述
		public string ThumbnailImg;						// 缩略图
		public string GiftPic;							// 礼品图片
		public int Integral;							// 兑换积分
    }
    /// <summary>
    /// 礼品处理数据库类
    /// </summary>
    public class GiftDB
	{

		/// <summary>
		/// 获得礼品列表
		/// </summary>
		public SqlDataReader GetGifts()
		{
			// The reader is returned unclosed; the caller reads and closes it.
			string strSql = "SELECT * FROM Gift ORDER BY GiftID";
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
			return r;
		}

        /// <summary>
        /// 获得一个数据集合
        /// </summary>
        public DataSet GetDSGifts()
        {
            string strSql = "SELECT * FROM Gift ORDER BY GiftID";
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            return ds;
        }

		/// <summary>
		/// 得到礼品的详细信息
		/// </summary>
		/// <param name="giftID">礼品ID</param>
		/// <returns>GiftDetails</returns>
        public GiftDetails GetGiftDetails(int giftID)
		{
			// Columns are read by ordinal 1 to 5, so their order here must match the Get calls;
			// GiftID is taken from the argument, not the row.
			string strSql = "SELECT GiftID,GiftName,GiftDesc,ThumbnailImg,GiftPic,Integral FROM Gift WHERE\tGiftID = " + giftID;
			SqlDataReader r = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);

            // Returned unfilled when no gift has giftID.
            GiftDetails gd = new GiftDetails();

			if (r.HasRows)
			{
				// 读取记录
				r.Read();

				gd.GiftID = giftID;
				gd.GiftName = r.GetString(1);
				gd.GiftDesc = r.GetString(2);
				gd.ThumbnailImg =r.GetString(3);
				gd.GiftPic = r.GetString(4);
				gd.Integral = r.GetInt32(5);
                
			}
            r.Close();
			return gd;
		}

		/// <summary>
		/// 添加一个礼品, 若成功则返回大于0的ID, 反之返回-1
		/// </summary>
		public int AddGift(string giftName,string giftDesc,string thumbnailImg,string giftPic,int integral)
		{
			//读出一个新的礼品ID
            string sid=MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(GiftID) + 1 FROM Gift",null).ToString();
			// An empty Gift table gives NULL from Max, which reads as an empty string, so the
			// first ID is 1; a current maximum of 12 gives 13.
			int giftID=int.Parse(sid==""?"1":sid.ToString());

			//构建Insert语句
			string strSql;
			// Integral goes in unquoted as a number; the four text values have single quotes
			// doubled so each stays inside its SQL string literal.
			strSql = "INSERT INTO Gift (GiftID,GiftName,GiftDesc,ThumbnailImg,GiftPic,Integral) VALUES (" 
						+ giftID + ",'" 
						+ giftName.Replace("'", "''") + "','" 
						+ giftDesc.Replace("'", "''") + "','" 
                        + thumbnailImg.Replace("'", "''") + "','" 
						+ giftPic.Replace("'", "''") + "'," 
						+ integral + ")";

			try 
			{
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch 
			{
				giftID = -1;
			}
			
			return giftID;
		}

		/// <summary>
		/// 更新礼品信息
		/// </summary>
		/// <returns>影响的行数</returns>
        public int UpdateGift(int giftID,string giftName, string giftDesc, string thumbnailImg, string giftPic, int integral)
		{
			//构建Update语句
			string strSql;
			// Overwrites every column except GiftID; 0 rows back means no gift had that ID, and -1
			// means the statement threw.
			strSql = "UPDATE Gift SET"
				+"\tGiftName = '"+ giftName.Replace("'", "''") 
				+"',GiftDesc = '" + giftDesc.Replace("'", "''") 
                +"',ThumbnailImg = '"+ thumbnailImg.Replace("'", "''") 
				+"',GiftPic = '"+ giftPic.Replace("'", "''") 
                +"',Integral = "+ integral
				+" WHERE GiftID = "+giftID;

			//被影响的行数
			int affectRows = 0;
			try 
			{
				affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch 
			{
				affectRows = -1;
			}
			return affectRows;
		}

		/// <summary>
		/// 删除一个礼品
		/// </summary>
		/// <param name="giftID">礼品ID</param>
		/// <returns>被影响的行数</returns>
		public int DeleteGift(int giftID)
		{
			//构建Delete语句
			string strSql = "DELETE FROM Gift WHERE GiftID = " + giftID;

			//被影响的行数
			int affectRows = 0;
			try 
			{
                affectRows = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,strSql,null);
			}
			catch
			{
				affectRows = -1;
			}
			return affectRows;
		}

        /// <summary>
        /// 按礼品ID列表获得一个数据集合
        /// </summary>
        public DataSet GetDSGifts(string strID)
        {
            // Each comma-separated part is trimmed and kept only if it parses as an int, then
            // rewritten from that int, so only integer text reaches the IN list; for "3, x,5" the
            // list becomes 3,5.
            List<string> ids = new List<string>();
            foreach (string part in (strID ?? "").Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                {
                    ids.Add(id.ToString());
                }
            }
            // A null or wholly unparseable list gives the always-false 1 = 0, which returns an
            // empty table where an empty IN () would not be valid SQL.
            DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Gift WHERE " + (ids.Count == 0 ? "1 = 0" : "GiftID in ("+string.Join(",", ids.ToArray())+")") + " ORDER BY GiftID", null);
            return ds;
        }
	}
}
