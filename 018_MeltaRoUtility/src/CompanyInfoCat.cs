/*
 * Reads and writes CompanyInfoCat rows, each holding a category name, a sort value and a status.
 * The category IDs here are the ones CompanyInfo rows point to through CompanyInfoCatID. New IDs
 * are the current maximum plus one, read before the insert. Names are quoted into the SQL after
 * doubling any single quote. Write methods return the new ID or the helper's result, or -1 when
 * the database call throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class CompanyInfoCatDetails
	{
		public int CompanyInfoCatID;
		public string CategoryName;
		public int Sort;
		public int Status;
	}

	public class CompanyInfoCatDB
	{
		/// <summary>
		/// The reader is returned open, so the caller must close it.
		/// </summary>
		public SqlDataReader GetCompanyInfoCats()
		{
			string sql = "SELECT * FROM CompanyInfoCat ORDER BY CompanyInfoCatID";
			
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql);
		}
		public CompanyInfoCatDetails GetCompanyInfoCatDetails(int companyInfoCatID)
		{
			string sql = "SELECT CompanyInfoCatID,CategoryName,Sort,Status FROM CompanyInfoCat WHERE	CompanyInfoCatID = " + companyInfoCatID;
			
			SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sql, null);
			CompanyInfoCatDetails companyInfoCatDetails = new CompanyInfoCatDetails();
			
			// With no matching row the object keeps ID 0, a null name and zero values.
			if(reader.HasRows)
			{
				reader.Read();
				companyInfoCatDetails.CompanyInfoCatID = companyInfoCatID;
				companyInfoCatDetails.CategoryName = reader.GetString(1);
				companyInfoCatDetails.Sort = reader.GetInt32(2);
				companyInfoCatDetails.Status = reader.GetInt32(3);
			}

			reader.Close();
			return companyInfoCatDetails;
		}
		public int AddCompanyInfoCat(string categoryName,int sort,int status)
		{
			string sql = "SELECT Max(CompanyInfoCatID) + 1 FROM CompanyInfoCat";
			string temp = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString();
			// On an empty table MAX gives NULL, which turns into an empty string, so the first ID
			// is 1; with a maximum of 9 the next ID is 10.
			int companyInfoCatID = int.Parse((temp == "")?"1":temp.ToString());

			sql = "INSERT INTO CompanyInfoCat (CompanyInfoCatID,CategoryName,Sort,Status) VALUES (" + companyInfoCatID
				+ ",'" + categoryName.Replace("'","''") + "'," + sort + "," + status + ")";
			
			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);
			}
			catch
			{
				companyInfoCatID = -1;
			}
			
			// Returns the new ID, or -1 if the insert failed.
			return companyInfoCatID;
		}
		public int UpdateCompanyInfoCat(int companyInfoCatID,string categoryName,int sort,int status)
		{
			int statusID = 0;
			string sql = "UPDATE CompanyInfoCat SET	CategoryName = '" + categoryName.Replace("'","''") + "',Sort = " + sort + ",Status = " + status + " WHERE CompanyInfoCatID = " + companyInfoCatID;
			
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
		public int DeleteCompanyInfoCat(int companyInfoCatID)
		{
			int status = 0;
			// Removes only the category row; CompanyInfo rows that use this ID are not touched
			// here.
			string sql = "DELETE FROM CompanyInfoCat WHERE CompanyInfoCatID = " + companyInfoCatID;
				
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
