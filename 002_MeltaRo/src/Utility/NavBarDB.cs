/*
 * Manages NavBar rows, each holding a name, link, target, sort position, remark and inside flag,
 * through MeltaRoDB. Bars can be listed by ID through a reader, listed by Sort through a DataSet,
 * or loaded one at a time into NavBarDetails. Add, update and delete return an ID or a row count,
 * and -1 when an exception is caught. A new bar's Sort starts equal to its ID, and only UpdateSort
 * changes it afterwards.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	#region NavBarDetails C# 实体类定义
	public class NavBarDetails
	{
		public NavBarDetails()
		{}
		public int NavBarID;
		public string NavBarName;
		public string Link;
		public string Target;
		public int Sort;
		public string Remark;
		public bool Inside;
	}
	#endregion
	public class NavBarDB
	{
		/// <summary>
		/// The reader is returned open, and the caller must close it.
		/// </summary>
		public SqlDataReader GetNavBars()
		{
			string sql = "SELECT * FROM NavBar ORDER BY NavBarID";
			SqlDataReader  sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);

			return sqlReader;
		}

		/// <summary>
		/// The result is ordered by Sort ascending and filled into memory, so there is no reader to
		/// close.
		/// </summary>
		public DataSet GetNavBarDS()
		{
			string sql = "SELECT * FROM NavBar ORDER BY Sort ASC";
			DataSet result = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			return result;
		}

		public NavBarDetails GetNavBarDetails(int navBarID)
		{
			string strSql = "SELECT NavBarID,NavBarName,Link,Target,Sort,Remark,Inside FROM NavBar WHERE NavBarID = " + navBarID.ToString();
			SqlDataReader sqlReader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSql);

			NavBarDetails navBarDetails = new NavBarDetails();

			// When no row matches, NavBarID stays 0 and the strings stay null.
			if(sqlReader.HasRows)
			{
				sqlReader.Read();
				navBarDetails.NavBarID = navBarID;
				navBarDetails.NavBarName = sqlReader.GetString(1);
				navBarDetails.Link = sqlReader.GetString(2);
				navBarDetails.Target = sqlReader.GetString(3);
				navBarDetails.Sort = sqlReader.GetInt32(4);
				navBarDetails.Remark = sqlReader.GetString(5);
				// Inside is true only when the column's string form is exactly "1", so the column
				// is expected to hold 1 or 0.
				navBarDetails.Inside = sqlReader.GetValue(6).ToString() == "1" ? true : false;
			}
			sqlReader.Close();

			return navBarDetails;
		}
		
		
		public int AddNavBar(string navBarName, string link, string target, string remark, int inside)
		{		
			//返回最大ID
			Object objMaxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT Max(NavBarID) + 1 FROM NavBar");	
			string strMaxID = objMaxID.ToString();
			// The highest ID plus one is used, or 1 when MAX returns an empty value on an empty
			// table.
			int maxid = int.Parse(strMaxID==""?"1":strMaxID.ToString());
			// For example, a new bar with ID 5 also gets Sort 5.
			int sort = maxid;
			// The IDs, sort and inside flag are written into the SQL text, while the four strings
			// go in as parameters.
			string strSql = "INSERT INTO NavBar (NavBarID,NavBarName,Link,Target,Sort,Remark,Inside) VALUES (" +maxid+",@NavBarName,@Link,@Target,"+ sort +",@Remark,"+  inside +")";
			try
			{
				SqlParameter[] parameters = { new SqlParameter("@NavBarName", navBarName), new SqlParameter("@Link", link), new SqlParameter("@Target", target), new SqlParameter("@Remark", remark) };
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
			}
			catch
			{
				// The return value is -1 on failure; otherwise it is the new bar's ID.
				maxid = -1;
			}
			
			return maxid;
		}
		
		
		public int UpdateNavBar(int navBarID, string navBarName, string link, string target, string remark, int inside)
		{
			int result = 0;
			// Sort is left unchanged here; UpdateSort is the only method that moves a bar.
			string strSql = "UPDATE NavBar Set NavBarName = @NavBarName,Link = @Link,Target = @Target,Remark = @Remark,Inside = " +inside+ " Where NavBarID = " +navBarID;
			try
			{
				SqlParameter[] parameters = { new SqlParameter("@NavBarName", navBarName), new SqlParameter("@Link", link), new SqlParameter("@Target", target), new SqlParameter("@Remark", remark) };
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql, parameters);
			}
			catch
			{
				result = -1;
			}
			
			return result;
		}
		
		
		public int DeleteNavBar(int navBarID)
		{
			int result = 0;
			string strSql = "DELETE FROM NavBar Where NavBarID = " + navBarID;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, strSql);
			}
			catch
			{
				result = -1;
			}
			
			return result;
		}
		
		
		public void UpdateSort(int narbarID,int sort)
		{

			// There is no try here, so exceptions reach the caller, and the affected-row count is
			// discarded.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE NavBar SET Sort = "+sort+" WHERE NavBarID="+narbarID);

		}


	}
}
