/*
 * Manages video records in the Video table. Reads, inserts, updates, deletes and status changes
 * use inline SQL with doubled single quotes, and the filtered list goes through the listpagetext
 * paging procedure. The list filter matches any category whose f_GetVideoCategoryNo value starts
 * with that of a requested category. New IDs are MAX+1. Insert and delete report failure as -1,
 * while UpdateVideo and ChangeStatus let exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 业务数据库操作类
	/// </summary>
	public class VideoDB
	{
		
		/// <summary>
		/// 获取视频文件列表
		/// </summary>
		/// <returns>视频文件列表</returns>
		public SqlDataReader GetVideos()
		{
			string strSql;
			
			SqlDataReader dr;
			
			strSql = "SELECT * FROM Video ORDER BY VideoID";
			
			// The reader is returned still open; the caller must close it.
			dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text ,strSql ,null);
				
			return dr;
		}
		
		/// <summary>
		/// 获取一条视频文件详细信息
		/// </summary>
		/// <param name="videoID">视频文件编号</param>
		/// <returns>视频文件详细信息</returns>
		public VideoDetails GetVideoDetails(int videoID)
		{
			string strSql;
			SqlDataReader dr;
			VideoDetails videoDetails;
				
			// The SELECT order fixes the ordinals 1 to 8 used by the getters below.
			strSql = "SELECT VideoID,VideoName,CategoryID,SrcType,Url,FileName,Remark,AddTime,Status " +
					 "FROM Video " +
					 "WHERE VideoID = ";
				
			strSql += videoID;
				
			dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString ,CommandType.Text ,strSql ,null );
			videoDetails = new VideoDetails();
			// With no matching row, an empty VideoDetails is returned whose VideoID stays 0.
			if (dr.HasRows)
			{
				dr.Read();
					
				videoDetails.VideoID = videoID;
				// The typed getters throw on NULL, so these columns must hold values in the row.
				videoDetails.VideoName = Convert.ToString(dr.GetString(1));
				videoDetails.CategoryID = Convert.ToInt32(dr.GetInt32(2));
				// SrcType is true only when the stored value's text is exactly "1".
				videoDetails.SrcType = dr.GetValue(3).ToString() == "1" ? true : false;
				videoDetails.Url = Convert.ToString(dr.GetString(4));
				videoDetails.FileName = Convert.ToString(dr.GetString(5));
				videoDetails.Remark = Convert.ToString(dr.GetString(6));
				videoDetails.AddTime = Convert.ToDateTime(dr.GetDateTime(7));
				videoDetails.Status = Convert.ToInt32(dr.GetInt32(8));
			}
			dr.Close();
				
			return videoDetails;
		}
			
		/// <summary>
		/// 添加一条视频文件
		/// </summary>
		/// <param name="videoName">视频名称</param>
		/// <param name="categoryID">视频分类编号</param>
		/// <param name="srcType">视频源,1表示本地，2表示网络</param>
		/// <param name="url">在线视频源地址</param>
		/// <param name="fileName">文件名</param>
		/// <param name="remark">备注</param>
		/// <param name="addTime">上传时间</param>
		/// <param name="status">状态码</param>
		/// <returns>插入视频文件成功返回自动编号，否则返回-1</returns>
		public int AddVideo(string videoName, int categoryID, bool srcType, string url, string fileName, string remark, DateTime addTime, int status)
		{
			string strSql;
			
			///生成编号
			strSql = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString ,CommandType.Text, "SELECT Max(VideoID) + 1 FROM Video", null).ToString();
			int videoID = int.Parse((strSql=="")?"1":strSql.ToString());
			
			// srcType is stored as 1 for true and 0 for false; addTime uses the sortable "s"
			// format.
			strSql = "INSERT INTO Video (VideoID,VideoName,CategoryID,SrcType,Url,FileName,Remark,AddTime,Status) VALUES (" +
					videoID + ",'" +
					videoName.Replace("'","''") + "'," +
					categoryID + "," +
					(srcType?1:0) + ",'" +
					url.Replace("'","''") + "','" +
					fileName.Replace("'","''") + "','" +
					remark.Replace("'","''") + "','" +
					addTime.ToString("s") + "'," +
					status + ")";
				
			
			// A failed insert returns -1 in place of the computed ID.
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text, strSql, null);
			}
			catch
			{
				videoID = -1;
			}
			
			return videoID;

		}
		/// <summary>
		/// 更新一条视频文件
		/// </summary>
		/// <param name="videoID">视频文件ID</param>
		/// <param name="videoName">视频名称</param>
		/// <param name="categoryID">视频分类编号</param>
		/// <param name="srcType">视频源,1表示本地，2表示网络</param>
		/// <param name="url">在线视频源地址</param>
		/// <param name="fileName">文件名</param>
		/// <param name="remark">备注</param>
		/// <param name="addTime">上传时间</param>
		/// <param name="status">状态码</param>
		/// <returns>返回受影响的行数</returns>
		public int UpdateVideo(int videoID, string videoName, int categoryID, bool srcType, string url, string fileName, string remark, DateTime addTime, int status)
		{
			int returnValue = 0;
			
			string strSql;
				
			// All columns but the key are overwritten, so the caller must pass every current
			// value.
			strSql = "UPDATE Video Set " +
					 "VideoName = '" + videoName.Replace("'","''") + "'," +
					 "CategoryID = " + categoryID + "," +
					 "SrcType = " + (srcType?1:0) + "," +
					 "Url = '" + url.Replace("'","''") + "'," +
					 "FileName = '" + fileName.Replace("'","''") + "'," +
					 "Remark = '" + remark.Replace("'","''") + "'," +
					 "AddTime = '" + addTime.ToString("s") + "'," +
					 "Status = " + status +
					 " Where VideoID = " + videoID;
				
			// This call has no try/catch, so a failing update throws to the caller instead of
			// returning -1.
			returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString ,CommandType.Text, strSql, null);
			return returnValue;
		}		
        /// <summary>
        /// 获取视频文件列表
        /// </summary>
        /// <param name="videoName">视频名称</param>
        /// <param name="catIDs">视频分类ID，多个间用英文逗号相隔</param>
        /// <param name="srcType">视频源,1表示本地，2表示网络</param>
        /// <param name="status">状态</param>
        /// <param name="sort">排序</param>
        /// <param name="CurPage">当前页码</param>
        /// <param name="PageSize">每页记录数</param>
        /// <param name="totalCount">总记录数</param>
        /// <returns></returns>
        public DataTable GetList(string videoName, string catIDs, int srcType, int status, string sort, int CurPage, int PageSize, ref int totalCount)
        {
            // Starting with 1=1 lets every later condition be appended with a leading and. An
            // empty sort leaves a single space; otherwise sort is inserted unchanged after order
            // by.
            string where = " 1=1";
            string orderBy = (sort != "") ? " order by " + sort : " ";

            // videoName must not be null because Trim is called on it; an empty or blank name adds
            // no name filter.
            if (videoName.Trim() != "")
            {
                where += " and VideoName like '%" + videoName.Replace("'", "''") + "%'";
            }            

            // The IDs are cleaned to digits and commas and empty entries are dropped, so "3,,7 "
            // gives 3 and 7, while null or empty input adds no category filter.
            string[] CategoryList = CleanIDs(catIDs).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (CategoryList.Length > 0)
            {
                where += " AND (" + MeltaRo.Common.Utils.dbo + "f_GetVideoCategoryNo(CategoryID) Like (Cast(" + MeltaRo.Common.Utils.dbo + "f_GetVideoCategoryNo(" + CategoryList[0] + ") As nvarchar(30)) + '%') ";
                for (int i = 1; i < CategoryList.Length; i++)
                {
                    where += " Or " + MeltaRo.Common.Utils.dbo + "f_GetVideoCategoryNo(CategoryID) Like (Cast(" + MeltaRo.Common.Utils.dbo + "f_GetVideoCategoryNo(" + CategoryList[i] + ") As nvarchar(30)) + '%') ";
                }
                where += ")";
            }

            // A value of 2 means no filter for srcType or status; any other value adds an equality
            // test.
            if (srcType != 2)
                where += " and SrcType = " + srcType;
            if (status != 2)
                where += " and Status = " + status;

            ///构造参数
            SqlParameter[] parms = 
					{
						new SqlParameter("@pagerows" ,SqlDbType.Int),
						new SqlParameter("@pageindex" ,SqlDbType.Int),
						new SqlParameter("@tab" ,SqlDbType.NVarChar,50),
						new SqlParameter("@keyid" ,SqlDbType.NVarChar,50),
						new SqlParameter("@total" ,SqlDbType.NVarChar,4000),
						new SqlParameter("@sort" ,SqlDbType.NVarChar,50),
						new SqlParameter("@kid" ,SqlDbType.NVarChar,400),
						new SqlParameter("@tt" ,SqlDbType.NVarChar,50),
						new SqlParameter("@rows" ,SqlDbType.Int),
						
					};
            ///设置输入参数
            parms[0].Value = PageSize;
            // The layout matches the other listpagetext callers, except that @kid is 400 wide and
            // the order clause comes from sort.
            parms[1].Value = CurPage;
            parms[2].Value = "Video";
            parms[3].Value = "VideoID";
            parms[4].Value = where;
            parms[5].Value = orderBy;
            parms[6].Value = "*";
            parms[7].Value = "*";

            ///设置输出参数
            parms[8].Direction = ParameterDirection.Output;

            ///调用存储过程
            DataTable table = MeltaRoDB.ExecuteDataTable(MeltaRoDB.ConnectionString, CommandType.StoredProcedure, "listpagetext", parms);

            ///返回值
            totalCount = Convert.ToInt32(parms[8].Value);

            return table;
        }
        /// <summary>
        /// 删除视频文件
        /// </summary>
        /// <param name="videoIDs">视频文件ID，多个间用英文逗号相隔</param>
        /// <returns>返回受影响的行数,出错返回-1</returns>
        public int DeleteVideo(string videoIDs)
        {
            int returnValue = 0;

            // An ID list that cleans to empty leaves IN () as invalid SQL, and the catch reports
            // that as -1.
            string strSql = "DELETE FROM Video Where VideoID IN (" + CleanIDs(videoIDs) + ")";

            try
            {
                returnValue = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);


            }
            catch
            {
                returnValue = -1;
            }

            return returnValue;
        }
        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="ids">视频文件ID，多个间用英文逗号相隔</param>
        /// <param name="status">状态</param>
        /// <returns>受影响的行数</returns>
        public int ChangeStatus(string ids, int status)
        {
            // Status is an int and the IDs are cleaned, so only digits and commas are added to the
            // fixed text; any error propagates to the caller.
            string strSql = "update Video set Status = " + status + " where VideoID in (" + CleanIDs(ids) + ")";

            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
        }

        /// <summary>
        /// 过滤编号列表，只保留数字和逗号
        /// </summary>
        /// <param name="ids">编号列表</param>
        /// <returns>过滤后的编号列表</returns>
        private static string CleanIDs(string ids)
        {
            // Null becomes an empty string, and any character other than a digit or a comma is
            // dropped, so "8;9" becomes "89".
            if (ids == null)
                return "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in ids)
            {
                if ((c >= '0' && c <= '9') || c == ',')
                    sb.Append(c);
            }
            return sb.ToString();
        }
	}
    /// <summary>
	/// 视频文件详细类
	/// </summary>
	public class VideoDetails
	{
        public int VideoID;
		public string VideoName;
		public int CategoryID;
		/// <summary>
		/// SrcType is a bool here, while GetList takes it as an int in which 2 means any source.
		/// </summary>
		public bool SrcType;
		public string Url;
		public string FileName;
		public string Remark;
		public DateTime AddTime;
        public int Status;
	}
}
