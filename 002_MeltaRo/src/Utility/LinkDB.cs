/*
 * Reads and writes rows of the Link table through the static MeltaRoDB helpers, always against
 * MeltaRoDB.ConnectionString. The GetLinks overloads hand back an SqlDataReader that the caller
 * must close, while GetLinkDetails closes its own. AddLink, UpdateLink and DeleteLink catch any
 * exception and return -1 instead. ChangeSort reads a link's Sort value, finds the neighbouring
 * row and swaps the two values through UpdateCatSort. Several overloads write 1/0 or true/false
 * literals depending on the DbType app setting.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public   class   LinkDB
	{
		/// <summary>
		/// The class holds no fields, so one instance can serve any number of calls.
		/// </summary>
		public   LinkDB()
		{
		}


		/*//<summary>
		//获取友情链接列表
		//</summary>*/
		public   	SqlDataReader   	GetLinks()
		{
			// Rows are ordered by LinkID, not by Sort, and are not filtered on Passed or Home.
			return   	MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,   	CommandType.Text,   	"SELECT * FROM Link ORDER BY LinkID",   	null);
		}
		public   	SqlDataReader   	GetLinks(string type,int home,string sum)
		{
			// Any type other than "pass", null included, selects links that are not approved.
			string passed = type=="pass"?"1":"0";
			// Only home == 1 maps to "1", so 0, 2 or -1 all select links not shown on the home
			// page.
			string ishome = home==1?"1":"0";
			int top;
			// A numeric sum such as "5" becomes " Top 5", which limits the row count. Text that is
			// not a number, or null, becomes "" and so selects all rows. An empty sum is left as
			// it is.
			if(sum!="")sum=int.TryParse(sum,out top)?" Top "+top:"";
			return   	MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,   	CommandType.Text,   	"SELECT "+sum+" * FROM Link WHERE Passed = "+passed+" AND Home = "+ishome+" ORDER BY Sort",   	null);
		}
		/*//<summary>
		//根据链接ID获取链接详细信息
		//</summary>
		//<param   name="linkID">链接ID</param>*/
		public   LinkDetails 	GetLinkDetails(int linkID)
		{
			// The columns are listed in a fixed order so that ordinals 1 to 8 in the reads below
			// line up with them.
			SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,   	CommandType.Text,
				"SELECT LinkID,[Name],Url,Remark,Logo,AddTime,Sort,Home,Passed FROM Link WHERE\tLinkID = "+linkID,   	
				null);
			LinkDetails linkDetails = new LinkDetails();
			// When no row matches, the method returns a LinkDetails with default field values
			// rather than null.
			if( dr.HasRows ) 
			{
				dr.Read();
				// LinkID is copied from the argument instead of being read from column 0.
				linkDetails.LinkID    = linkID;
				// GetString throws if the column is NULL, so Name, Url, Remark and Logo must hold
				// values.
				linkDetails.Name      = dr.GetString(1);
				linkDetails.Url       = dr.GetString(2);
				linkDetails.Remark    = dr.GetString(3);
				linkDetails.Logo      = dr.GetString(4);
				linkDetails.AddTime   = dr.GetDateTime(5);
				linkDetails.Sort      = dr.GetInt32(6);
				// Home becomes true only when the column's text form is exactly "1".
				linkDetails.Home      =  dr.GetValue(7).ToString()=="1"   ?   true:false;   
				linkDetails.Passed    =  dr.GetValue(8).ToString()=="1"   ?   true:false; 
			}
			dr.Close();
			return linkDetails;
		}
		/*//<summary>
		//添加一个新链接
		//</summary>
		//<param   name="name">链接名称</param>
		//<param   name="url">链接地址</param>
		//<param   name="remark">链接介绍</param>
		//<param   name="logo">链接Logo</param>
		//<param   name="addTime">添加时间</param>
		//<param   name="home">是否在首页显示</param>
		//<param   name="passed">是否已通过审核</param>*/
		public   	int   	AddLink(
			string      	name,   				
			string      	url, 
			string      	remark, 
			string      	logo, 
			DateTime      	addTime, 
			bool      	home, 
			bool      	passed)
		{
			// The new ID is one more than the current highest LinkID, computed in SQL.
			string MaxID = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,
				CommandType.Text,   "SELECT Max(LinkID) + 1 FROM Link",   
				null).ToString();
			// An empty scalar text maps to ID 1. Otherwise a maximum of 7, for example, yields "8"
			// and so ID 8.
			int linkID= int.Parse(MaxID == "" ? "1" : MaxID.ToString());
			// A new link starts with a Sort value equal to its ID, e.g. 8.
			int sort=linkID;
			// The four text fields go in as parameters. AddTime is embedded with the "s" format
			// (yyyy-MM-ddTHH:mm:ss) inside quotes, and the bools are embedded as 1/0.
			string sqlStr =    					
					string.Concat(
					"INSERT INTO Link (LinkID,[Name],Url,Remark,Logo,AddTime,Sort,Home,Passed) ",
					"VALUES (",
					linkID,",",
					"@Name,",
					"@Url,",
					"@Remark,",
					"@Logo,",
					"'",addTime.ToString("s"),"',",
					sort,",",
					home?"1":"0",",",
					passed?"1":"0",
					")");
			try
			{
				SqlParameter[] parms = new SqlParameter[] {
					new SqlParameter("@Name", name),
					new SqlParameter("@Url", url),
					new SqlParameter("@Remark", remark),
					new SqlParameter("@Logo", logo)
				};
				MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,parms);
			}
			catch
			{
				// Any exception from the insert replaces the ID with -1, so callers treat a
				// negative result as failure.
				linkID = -1;
			}
			return linkID;
		}
		public   	int   	UpdateLink(
			int         	linkID,   	
			string      	name,   				
			string      	url,   
			string      	remark,   
			string      	logo,   
			DateTime      	addTime,   
			int         	sort,   
			bool      	home,   
			bool      	passed)
		{
			// As in AddLink, the four text fields are parameters and the other values are written
			// into the SQL text.
			string sqlStr = 
					string.Concat(
					"UPDATE Link SET\t[Name] = @Name,",
					"Url = @Url,",
					"Remark = @Remark,",
					"Logo = @Logo,",
					"AddTime = '",addTime.ToString("s"),"',",
					"Sort = ",sort,",",
					"Home = ",home?"1":"0",",",
					"Passed = ",passed?"1":"0",
					" WHERE LinkID = ",linkID);

			int rowcount=0;
			try
			{
				SqlParameter[] parms = new SqlParameter[] {
					new SqlParameter("@Name", name),
					new SqlParameter("@Url", url),
					new SqlParameter("@Remark", remark),
					new SqlParameter("@Logo", logo)
				};
				// The affected row count is 0 when no link has this LinkID.
				rowcount = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,parms);
			}
			catch
			{
				// Returning -1 on any exception keeps failure separate from a normal result of 0
				// rows.
				rowcount = -1;
			}
			return rowcount;
		}
		/*//<summary>
		//删除一个链接
		//</summary>
		//<param   name="linkID">链接ID</param>*/
		public   int   DeleteLink(int linkID)
		{
			int ret = 0;
			try
			{
				ret = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,
					CommandType.Text,   			
					"DELETE FROM Link WHERE LinkID = " + linkID,   
					null);
			}
			catch
			{
				// A return of -1 means the delete threw, while 0 means no row matched.
				ret = -1;
			}
			return ret;
		}
		/// <summary>
		/// 获得友情链接列表
		/// </summary>
		/// <param name="type">pass为通过审核的链接</param>
		public SqlDataReader GetLinks(string type)
		{
			// A DbType of "SqlServer" gives 1/0 literals. Any other value, a missing setting
			// included, gives true/false.
			string passed=type=="pass"?(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"1":"true"):(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"0":"false");
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Link WHERE Passed="+passed+" ORDER BY Sort asc", null);
		}

		/// <summary>
		/// 获得待审核的友情链接数量
		/// </summary>
		public int GetNewLinksCount()
		{
			// The filter is a fixed Passed=0 literal whatever the DbType. The scalar is cast
			// straight to int.
			return (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT COUNT(*) FROM Link WHERE Passed=0", null);
		}

		/// <summary>
		/// 获得友情链接（是否显示在首页）
		/// </summary>
		public SqlDataReader GetLinks(string type,int home)
		{
			string passed=type=="pass"?(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"1":"true"):(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"0":"false");
			// Home uses the same DbType-dependent literal rule as Passed.
			string ishome=home==1?(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"1":"true"):(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"0":"false");
			return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM Link WHERE Passed="+passed+" AND Home="+ishome+" ORDER BY Sort asc", null);
		}

		/// <summary>
		/// 获得最小或者最大的排序id
		/// </summary>
		/// <param name="type">passed或者all</param>
		/// <param name="sort">asc或者desc</param>
		public int GetSort(string type,string sort)
		{
			string passed=type=="pass"?(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"1":"true"):(ConfigurationSettings.AppSettings["DbType"]=="SqlServer"?"0":"false");
			// Anything other than "desc", ignoring case and surrounding spaces and including null,
			// becomes "asc".
			string order=(sort!=null && sort.Trim().ToLower()=="desc")?"desc":"asc";
			string SQLString="SELECT TOP 1 Sort FROM Link where Passed="+passed+" ORDER BY Sort "+order;
			int retunvalue=0;
			try
			{
				// When no row matches, obj is null and ToString throws. The catch then yields 0,
				// which also covers a result that is not a number.
				object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, SQLString, null);
				retunvalue=int.Parse(obj.ToString());
			}
			catch
			{
				retunvalue=0;
			}
			return retunvalue;
		}

		/// <summary>
		/// 改变排序
		/// </summary>
		/// <param name="linkID"></param>
		/// <param name="type">U为上移，D为下移</param>
		public void ChangeSort(int linkID,string type)
		{
			int smallLinkID=0,smallsort=0;
			int sort=0;
			// If the LinkID is not found, sort stays 0.
			SqlDataReader rdr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,"SELECT Sort FROM Link WHERE LinkID="+linkID,null);
			while(rdr.Read())
			{
				sort=rdr.GetInt32(0);
			}
			rdr.Close();

			string sqlStr="";
			switch(type)
			{
				case "U":
				//向上移动,查到前一条记录
					sqlStr="SELECT TOP 2 LinkID,Sort FROM Link WHERE Sort <= "+sort+" ORDER BY Sort DESC";
					break;
				case "D":
				//向下移动,查到后一条记录
					sqlStr="SELECT TOP 2 LinkID,Sort FROM Link WHERE Sort >= "+sort+" ORDER BY Sort";
					break;
			}
			SqlDataReader dr=MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,sqlStr,null);
			// This first Read skips the first row, which is taken to be the link itself.
			dr.Read();
			// A second row exists only when there is a neighbour. At the top or bottom,
			// smallLinkID stays 0.
			if(dr.Read())
			{
				smallLinkID=dr.GetInt32(0);
				smallsort=dr.GetInt32(1);
			}
			dr.Close();

			// A LinkID of 0 marks that no neighbour was found, so no update runs.
			if(smallLinkID!=0)
			{
				//交换排序号
				UpdateCatSort(linkID,smallsort);
				UpdateCatSort(smallLinkID,sort);
			}
		}

		/// <summary>
		/// 更新链接排序
		/// </summary>
		/// <param name="linkID"></param>
		/// <param name="sort"></param>
		private void UpdateCatSort(int linkID,int sort)
		{
			// Only ChangeSort calls this helper, and it overwrites just the Sort column.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text,"UPDATE Link "+
				"SET Sort = "+sort+
				" WHERE LinkID="+linkID, null);
		}
		/// <summary>
		/// 改变链接是否审核过的状态
		/// </summary>
		/// <param name="linkID">链接ID</param>
		/// <param name="newStatus">0或1</param>
		public void ChangeInNavStatus(int linkID,int newStatus)
		{
			// newStatus is written into the SQL as given. Exceptions here are not caught and reach
			// the caller.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Link SET Passed ="+newStatus+" WHERE LinkID = "+linkID, null);		
		}
		public void ChangeInNavHome(int linkID,int newStatus)
		{
			// This sets Home the same way that ChangeInNavStatus sets Passed.
			MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "UPDATE Link SET Home ="+newStatus+" WHERE LinkID = "+linkID, null);		
		}
	}
}
