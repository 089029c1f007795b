/*
 * Holds the TagImg row type and its data access: listing all rows, fetching one image path or one
 * row, and inserting, updating and deleting rows by TagImgID. Each method makes its own MeltaRoDB
 * call with the shared connection string, and the three write methods return -1 if an exception is
 * thrown. New IDs are computed in AddTagImg as one more than the current maximum.
 */
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Field holder for one TagImg row, filled by GetTagImgDetails.
	/// </summary>
	public class TagImgDetails
	{
		public int TagImgID;//编号
		public int TagID;//标签ID
		public string Img;//图片地址
		
		public TagImgDetails()
		{
		}
	}

	public class TagImgDB
	{
		
		/// <summary>
		/// 返回图片DataSet
		/// </summary>
		/// <returns></returns>
		public DataSet GetTagImgs()
		{
			string CommandText = "SELECT * FROM TagImg ORDER BY TagImgID";
					
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString,CommandType.Text,CommandText,null);

			return ds;
		}

		/// <summary>
		/// 返回图片路径
		/// </summary>
		/// <param name="tagImgID">图片id</param>
		/// <returns></returns>
		public string GetImg(int tagImgID)
		{
			string img;
        
			string CommandText = "SELECT Img FROM TagImg WHERE TagImgID = " + tagImgID;

			object ret = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,CommandText,null);
			
			// When no row matches, an empty string is returned instead of null.
			if(ret == null)
				img = "";
			else
				img = ret.ToString();

			return img;
		}

		/// <summary>
		/// 获取商品图片标签详细信息实体
		/// </summary>
		/// <param name="tagImgID">商品图片标签ID</param>
		/// <returns></returns>
		public TagImgDetails GetTagImgDetails(int tagImgID)
		{					
			string CommandText = "SELECT * FROM TagImg WHERE	TagImgID = " + tagImgID;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,CommandText,null);

			TagImgDetails tagImgDetils = new TagImgDetails();

			// Columns 1 and 2 of SELECT * are read by position, so the table's column order must
			// be TagImgID, TagID, Img; with no row, the returned object keeps its defaults (IDs 0,
			// Img null).
			if(dr.HasRows)
			{
				dr.Read();
                
				tagImgDetils.TagImgID = tagImgID; 
				tagImgDetils.TagID = dr.GetInt32(1);
				tagImgDetils.Img = dr.GetString(2);
			}
			dr.Close();

			return tagImgDetils;
		}

		/// <summary>
		/// 增加商品图片标签
		/// </summary>
		/// <param name="tagID">商品标签ID</param>
		/// <param name="img">图片地址</param>
		/// <returns></returns>
		public int AddTagImg(int tagID, string img)
		{
			object maxTagImgID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Max(TagImgID) + 1 FROM TagImg",null);
			string TagID = maxTagImgID.ToString();
			// If the MAX query's text is empty, as happens when MAX gives NULL on an empty table,
			// the new ID is 1; with a highest ID of 7 it is 8. That ID is returned, or -1 if the
			// insert throws.
			int tagImgID = int.Parse(TagID == ""?"1":maxTagImgID.ToString());
			
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"INSERT INTO TagImg " +
					"(TagImgID,TagID,Img) VALUES (" +
					tagImgID + "," +
					tagID + "," +
					"@img)",
					new SqlParameter[]{ new SqlParameter("@img", img ?? "") });
			}
			catch
			{
				tagImgID = -1;
			}

			return tagImgID;
		}

		/// <summary>
		/// 修改商品图片标签
		/// </summary>
		/// <param name="tagImgID">商品图片标签ID</param>
		/// <param name="tagID">商品标签ID</param>
		/// <param name="img">图片地址</param>
		/// <returns></returns>
		public int UpdateTagImg(int tagImgID, int tagID, string img)
		{
			int ret = 0;

			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE TagImg " +
					"SET	TagID = " + tagID + "," + 
					"Img = @img WHERE TagImgID = " + tagImgID + "",
					new SqlParameter[]{ new SqlParameter("@img", img ?? "") });
			}
			catch
			{
				ret = -1;
			}

			return ret;
		}
		
		/// <summary>
		/// 删除商品图片标签
		/// </summary>
		/// <param name="tagImgID">商品图片标签ID</param>
		/// <returns></returns>
		public int DeleteTagImg(int tagImgID)
		{
			int ret = 0;

			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM TagImg WHERE TagImgID = " + tagImgID + "",null);
			}
			catch
			{
				ret = -1;
			}

			return ret;
		}
	}
}
