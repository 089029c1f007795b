using System;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;
namespace MeltaRo.Utility
{
	/// <summary>
	/// Link data access class.
	/// </summary>
	public class LinkDB
	{	
		#region System
		/// <summary>
		/// get links
		/// </summary>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetLinks()
		{
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT * FROM Link ORDER BY LinkID",null);
		}

		/// <summary>
		/// get links
		/// </summary>
		/// <param name="type">pass or no</param>
		/// <param name="home">0:common 1:home</param>		
		/// <param name="sum">Number of rows</param>	
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetLinks(string type,int home,string sum)
		{
			// Any type other than "pass" selects unapproved links, and any home other than 1
			// selects common links.
			string  passed = type=="pass"?"1":"0";
			string _home = home==1?"1":"0";
			int top;
			// A non-numeric or empty sum drops the TOP clause, so every matching row is returned;
			// a numeric one limits the rows, so "5" becomes "SELECT  Top 5 * ...".
			if(int.TryParse(sum, out top)){
				sum=" Top "+top;
			}
			else{
				sum="";
			}
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT "+sum+" * FROM Link WHERE Passed = "+passed+" AND Home = "+_home+" ORDER BY Sort",null);
		}
		
		/// <summary>
		/// get details for the link
		/// </summary>
		/// <param name="linkID">link ID</param>
		/// <returns>details for link</returns>
		public LinkDetails GetLinkDetails(int linkID)
		{	
			// Only the number of columns matters to the reads below, which go by position: 1 is
			// Name and 8 is Passed, so reordering this select list shifts every field.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT LinkID,[Name],Url,Remark,Logo,AddTime,Sort,Home,Passed FROM Link WHERE	LinkID = "+linkID,null);
			LinkDetails linkDetails = new LinkDetails();
			// When no row matches, the caller gets a LinkDetails with default fields rather than
			// null.
			if(dr.HasRows){
				dr.Read();	
				linkDetails.LinkID = linkID;
				linkDetails.Name = dr.GetString(1);
				linkDetails.Url = dr.GetString(2);
				linkDetails.Remark = dr.GetString(3);	
				linkDetails.Logo = dr.GetString(4);	
				linkDetails.AddTime = dr.GetDateTime(5);	
				linkDetails.Sort = dr.GetInt32(6);	
				// Home and Passed are compared as text, so only a stored value whose string form
				// is "1" counts as true.
				linkDetails.Home = dr.GetValue(7).ToString()=="1"?true:false;
                linkDetails.Passed = dr.GetValue(8).ToString() == "1" ? true : false;
			}
			dr.Close();
			return linkDetails;
		}

		/// <summary>
		/// add links
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="url">url</param>
		/// <param name="remark">description</param>
		/// <param name="logo">logo adress</param>
		/// <param name="addTime">addtime</param>
		/// <param name="home">home</param>
		/// <param name="passed">passed</param>
		/// <returns>new link ID, -1 on failure</returns>
		public int AddLink(string name,  string url,  string remark,string logo,DateTime addTime,bool home,bool passed)
		{			
			// The next ID is the current maximum plus one; on an empty table MAX is NULL and the
			// text is empty, so the first link gets ID 1.
			object idObj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, "SELECT Max(LinkID) + 1 FROM Link"); 
			string Id = idObj.ToString();	
			int Id1 = int.Parse(Id == "" ? "1" : Id.ToString());
			// A new link's Sort equals its ID, which places it after the existing links.
			int Sort = Id1;
			// Single quotes are doubled so text values stay inside their SQL literals; the "s"
			// format writes the time as e.g. 2020-01-31T14:05:00.
			string sqlString = "INSERT INTO Link (LinkID,[Name],Url,Remark,Logo,AddTime,Sort,Home,Passed) VALUES ("+Id1+",'"+name.Replace("'","''")+"','"+url.Replace("'","''")+"','"+remark.Replace("'","''")+"','"+logo.Replace("'","''")+"','"+addTime.ToString("s")+"',"+Sort+","+(home?"1":"0")+","+(passed?"1":"0")+")";

			try
			{
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString, null);
				return Id1;
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// update link
		/// </summary>
		/// <param name="linkID">linkID</param>
		/// <param name="name">name</param>
		/// <param name="url">url</param>
		/// <param name="remark">description</param>
		/// <param name="logo">logo</param>
		/// <param name="addTime">addTime</param>
		/// <param name="sort">sort</param>
		/// <param name="home">home</param>
		/// <param name="passed">passed</param>
		/// <returns>result>0 susscess</returns>
		public int UpdateLink(int linkID, string name, string url, string remark, string logo, DateTime addTime, int sort, bool home, bool passed)
		{
			string sqlString = "UPDATE Link SET	[Name] = '"+name.Replace("'","''")+"',Url = '"+url.Replace("'","''")+"',Remark = '"+remark.Replace("'","''")+"',Logo = '"+logo.Replace("'","''")+"',AddTime = '"+addTime.ToString("s")+"',Sort = "+sort+",Home = "+(home?"1":"0")+",Passed = "+(passed?"1":"0")+" WHERE LinkID = "+linkID;

			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlString, null);
			}
			catch 
			{
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// delete link
		/// </summary>
		/// <param name="linkID">linkId</param>
		/// <returns>result>0 susscess</returns>
		public int DeleteLink(int linkID)
		{
			int result = 0;
			try
			{
				result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"DELETE FROM Link WHERE LinkID = "+linkID, null);
			}
			catch 
			{
				result = -1;
			}
			return result;
		}

         /// <summary>
		/// get links
		/// </summary>
		/// <param name="type">ispass</param>
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetLinks(string type)
		{
            // With DbType "SqlServer" the flag is written as 1/0, with any other DbType as
            // true/false.
            string passed = type == "pass" ? (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "1" : "true") : (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "0" : "false");

			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT * FROM Link WHERE Passed="+passed+" ORDER BY Sort asc",null);
		}

		/// <summary>
		/// get number of links awaiting approval
		/// </summary>
		/// <returns>number of links not yet passed</returns>
		public int GetNewLinksCount()	
		{			
			// COUNT(*) comes back as an int, so this cast matches the scalar type.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT COUNT(*) FROM Link WHERE Passed=0", null);
		}

		/// <summary>
		/// get links
		/// </summary>
		/// <param name="type">pass or no</param>
		/// <param name="home">0:common 1:home</param>		
		/// <returns>SqlDataReader</returns>
		public SqlDataReader GetLinks(string type,int home)
		{
            string passed = type == "pass" ? (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "1" : "true") : (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "0" : "false");
            string _home = home == 1 ? (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "1" : "true") : (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "0" : "false");
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT * FROM Link WHERE Passed="+passed+" AND Home="+_home+" ORDER BY Sort asc",null);
		}

		/// <summary>
		/// get sort
		/// </summary>
		/// <param name="type">pass or no</param>
		/// <param name="sort">order direction (asc or desc)</param>
		/// <returns>sort</returns>
		public int GetSort(string type,string sort)	
		{	
            string passed = type == "pass" ? (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "1" : "true") : (ConfigurationSettings.AppSettings["DbType"] == "SqlServer" ? "0" : "false");
			// Only "desc" in any letter case sorts descending; every other value sorts ascending,
			// so TOP 1 yields the largest or the smallest Sort.
			string query = "SELECT TOP 1 Sort FROM Link where Passed="+passed+" ORDER BY Sort "+(string.Equals(sort,"desc",StringComparison.OrdinalIgnoreCase)?"desc":"asc");
			int topSort = 0;
			try
			{
				object topSortValue = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text,query);
				topSort = int.Parse(topSortValue.ToString());
			}
			catch
			{
				topSort = 0;
			}
			return topSort;
		}
		/// <summary>
		/// change sort
		/// </summary>
		/// <param name="linkID">linkID</param>
		/// <param name="type">U:add D:subtract</param>
		public void ChangeSort(int linkID,string type)
		{
			int sort1 = 0;
			int link1 = 0;
			int sort = 0;
			
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Sort FROM Link WHERE LinkID="+linkID,null);
			// If linkID does not exist, sort stays 0.
			while(dr.Read())
			{
				sort = dr.GetInt32(0);
			}
			dr.Close();

			string queryString = "";
			switch(type){
				case "U":
					// Ordered this way the first row is the link itself or a row sharing its Sort,
					// and the second row is its neighbour above ("U") or below ("D").
					queryString = "SELECT TOP 2 LinkID,Sort FROM Link WHERE Sort <= "+sort+" ORDER BY Sort DESC";
					break;
				case "D":
					queryString = "SELECT TOP 2 LinkID,Sort FROM Link WHERE Sort >= "+sort+" ORDER BY Sort";
					break;
			}

			SqlDataReader dr1 = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,queryString,null);
			// The first row is skipped on purpose; only the second row is the neighbour.
			dr1.Read();
			if(dr1.Read())
			{
				sort1 = dr1.GetInt32(0);
				link1 = dr1.GetInt32(1);
			}
			dr1.Close();
			// With no second row sort1 stays 0 and nothing is swapped.
			if(sort1 != 0)
			{
				UpdateCatSort(linkID,link1);
				UpdateCatSort(sort1,sort);
			}
		}

		/// <summary>
		/// update sort
		/// </summary>
		/// <param name="linkID">linkID</param>
		/// <param name="sort">sort number</param>
		public void UpdateCatSort(int linkID,int sort)
		{
			// The first argument is treated as a LinkID and the second as the new Sort.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE Link SET Sort = "+sort+" WHERE LinkID="+linkID, null);
		}

		/// <summary>
		/// 审核
		/// </summary>
		/// <param name="linkID">links ID</param>
		/// <param name="newStatus">new status</param>
		public void ChangeInNavStatus(int linkID,int newStatus)
		{
			// newStatus is written into Passed as given.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE Link SET Passed ="+newStatus+" WHERE LinkID = "+linkID, null);
		}
		/// <summary>
		/// 首页
		/// </summary>
		/// <param name="linkID">links ID</param>
		/// <param name="newStatus">new status</param>
		public void ChangeInNavHome(int linkID,int newStatus)
		{
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE Link SET Home ="+newStatus+" WHERE LinkID = "+linkID, null);
		}
		#endregion
	}
}
