/*
 * Reads and writes CompanyInfo rows, each with a title, content, a category ID, a sort value and a
 * status. Lookups come back as open readers, as DataTables, or as a single details object. Inserts
 * pick the next ID as the current maximum plus one. Text values are quoted into the SQL after
 * doubling any single quote. Write methods return the new ID or the helper's result, with -1 when
 * the database call throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class CompanyInfoDetails
	{
		public int CompanyInfoID;
		public string InfoTitle;
		public string InfoContent;
		public int CompanyInfoCatID;
		public int Sort;
		public int Status;
	}

	public class CompanyInfoDB
	{
		/// <summary>
		/// Both reader overloads return open readers that the caller must close.
		/// </summary>
		public SqlDataReader GetCompanyInfos()
		{
			string sql = "SELECT * FROM CompanyInfo ORDER BY CompanyInfoID asc";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		public SqlDataReader GetCompanyInfos(int catID)
		{
			string sql = "SELECT * FROM CompanyInfo where CompanyInfoCatID =" + catID + " ORDER BY CompanyInfoID asc";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		public DataTable GetCompanyInfosTable(int catID)
		{
			string sql = "SELECT * FROM CompanyInfo where CompanyInfoCatID = " + catID + " ORDER BY CompanyInfoID asc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			// Only the first table of the returned DataSet is used.
			return ds.Tables[0];
		}
		public DataTable GetCompanyInfosTable()
		{
			// The inner join keeps only infos whose category exists, and the columns of both
			// tables appear in the result.
			string sql = "SELECT * FROM CompanyInfo,CompanyInfoCat where CompanyInfo.CompanyInfoCatID = CompanyInfoCat.CompanyInfoCatID ORDER BY CompanyInfoID asc";
			DataSet ds = MeltaRoDB.ExecuteDataset(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			return ds.Tables[0];
		}
		public CompanyInfoDetails GetCompanyInfoDetails(int companyInfoID)
		{
			string sql = "SELECT CompanyInfoID,InfoTitle,InfoContent,CompanyInfoCatID,Sort,Status FROM CompanyInfo WHERE	CompanyInfoID = " + companyInfoID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			CompanyInfoDetails companyInfoDetails = new CompanyInfoDetails();
			
			// With no row the object keeps ID 0, null strings and zero numbers.
			if(reader.HasRows)
			{
				reader.Read();
				companyInfoDetails.CompanyInfoID = companyInfoID;
				companyInfoDetails.InfoTitle = reader.GetString(1);
				companyInfoDetails.InfoContent = reader.GetString(2);
				companyInfoDetails.CompanyInfoCatID = reader.GetInt32(3);
				companyInfoDetails.Sort = reader.GetInt32(4);
				companyInfoDetails.Status = reader.GetInt32(5);
			}

			reader.Close();
			return companyInfoDetails;
		}
		public int AddCompanyInfo(string infoTitle,string infoContent,int companyInfoCatID,int sort,int status)
		{
			string sql = "SELECT Max(CompanyInfoID) + 1 FROM CompanyInfo";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
			// On an empty table MAX gives NULL, which turns into an empty string, so the first ID
			// is 1; otherwise the ID is the maximum plus one.
			int companyInfoID = int.Parse((temp == "")?"1":temp.ToString());

			// Each single quote is doubled, so a title such as O'Brien is written as O''Brien and
			// stays inside the string literal. A null title or content throws here, before the
			// try, so that case does not become -1.
			sql = "INSERT INTO CompanyInfo (CompanyInfoID,InfoTitle,InfoContent,CompanyInfoCatID,Sort,Status) VALUES (" + companyInfoID
				+ ",'" + infoTitle.Replace("'","''") + "','" +  infoContent.Replace("'","''") + "'," + companyInfoCatID + "," + sort + "," + status + ")";
			
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				// -1 replaces the computed ID when the insert fails.
				companyInfoID = -1;
			}
			
			return companyInfoID;
		}
		public int UpdateCompanyInfo(int companyInfoID,string infoTitle,string infoContent,int companyInfoCatID,int sort,int status)
		{
			int statusID = 0;
			// As in the insert, quotes are doubled, and a null title or content throws before the
			// try block.
			string sql = "UPDATE CompanyInfo SET	InfoTitle = '" + infoTitle.Replace("'","''") + "',InfoContent = '" + infoContent.Replace("'","''") + "',CompanyInfoCatID = " + companyInfoCatID + ",Sort = " + sort + ",Status = " + status + " WHERE CompanyInfoID = " + companyInfoID;
			
			try
			{
				statusID = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				statusID = -1;
			}
			
			return statusID;
		}
		public int DeleteCompanyInfo(int companyInfoID)
		{
			int status = 0;
			string sql = "DELETE FROM CompanyInfo WHERE CompanyInfoID = " + companyInfoID;
				
			try
			{
				status = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			} 
			catch
			{
				status = -1;
			}
			
			return status;
		}
	}
}
