/*
 * Builds a category tree in memory and caches it as a Hashtable that maps each CategoryID string
 * to its CategoryDetail. The DirTable getter, under a lock, returns the table from the ASP.NET
 * cache or rebuilds it through getNewDir. getNewDir loads the Category rows into the static _table
 * through getCategory. SetDirtable then links each row, recursively, to the parent whose
 * CategoryNo equals its ParentNo, and a made-up root with ID "0" is added last. ResetTime and
 * ValidateTime clear the cached state so that the next read rebuilds it.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using MeltaRo.Entity;


namespace MeltaRo.Utility
{
	/// <summary>
	/// 类别目录。
	/// </summary>
	public class CategoryDir
	{
        public CategoryDir()
        {
        }


        #region 变量

		public static bool isGettingFlag=false;
		static private DateTime _lasttime;	
		static private Hashtable _dirtable=null;	
		static private DataTable _table = null;
		/// <summary>
		/// Every DirTable read and rebuild waits on this one object, so only one thread at a time
		/// checks or fills the shared table.
		/// </summary>
		private readonly static string Lockdir="";
		public static DateTime BeginTime;
		public static string ErrorString="";

		#endregion



		#region 取得目录信息


		public static void ResetTime() //重置时间以重新获取类别信息 
		{
            // Resets come at most once a minute: if the last build was less than a minute ago, the
            // call does nothing.
            if (_lasttime.AddMinutes(1) > System.DateTime.Now)
            {
                return;
            }
			// Moving _lasttime ten days back also meets ValidateTime's two-day test.
			_lasttime=System.DateTime.Now.AddDays(-10);
			_dirtable=null;
			// The cache entry and _dirtable must both be cleared, or DirTable would go on serving
			// the old table.
			HttpContext.Current.Cache.Remove("_dirtable");
		}

		/// <summary>
		/// 上次更新时间
		/// </summary>
		public static DateTime GenerTime
		{
			get
			{
				return _lasttime;
			}
		}

		private static void ValidateTime()
		{		
			int hour=System.DateTime.Now.Hour;
			DateTime now=System.DateTime.Now;

			// A rebuild happens before 07:00 once the last build is at least four hours old, or at
			// any hour once it is two days old; at 05:00 after a build at 00:30, the table is 4.5
			// hours old and is cleared.
			if ( (hour<7 && _lasttime.AddHours(4)<= now) || _lasttime.AddDays(2) <= now)
			{
				// 更新
				_dirtable=null;
				_table=null;
			}
		}
		public static Hashtable DirTable
		{
			get
			{  
				lock(Lockdir)
				{

					// The cached copy takes priority over the static field.
					if(HttpContext.Current.Cache["_dirtable"] != null)
					{
						_dirtable = (Hashtable)HttpContext.Current.Cache["_dirtable"];
					}
					else
					{

						if (null == _dirtable)
						{
							// isGettingFlag stops a second build from starting; it is cleared
							// whether getNewDir returns or throws.
							if (!isGettingFlag ) 
							{
								isGettingFlag=true;
								try
								{
									BeginTime=System.DateTime.Now;
									getNewDir();  
									ErrorString="";
									// _lasttime moves forward only after a build succeeds.
									_lasttime=System.DateTime.Now;
								}
								catch
								{
									// A failed build drops the partly filled table and then
									// rethrows.
									_dirtable=null;
									throw;
								}
								finally
								{
									isGettingFlag=false;
								}
							}
						}
						// Once the table is in the cache, later reads take the first branch above.
						HttpContext.Current.Cache.Insert("_dirtable", _dirtable);
					}

					return _dirtable;
				}
			}
		}

		/// <summary>
		/// 返回一个新的目录
		/// </summary>
		private static void getNewDir()
		{
			CategoryDetail detail=new CategoryDetail();
			detail.CategoryID="0";
			detail.Name="全部分类";

			detail.Depth="0";
			detail.CategoryNo="1";
			detail.ParentNo="0";
			detail.ProductNum="0";
			detail.InNav="0";
			detail.InBar="0";
			detail.Sort="1";
			detail.IsActive="0";
			detail.IsDeleted="1";
			detail.IsShow="0";
			detail.ChildIDs="";
			detail.CanAdd="0";
			detail.Child="";


			if (null == _dirtable)
			{
				_dirtable=new Hashtable();
			}

			getCategory();
			// The root's CategoryNo is "1", so its children are the rows whose ParentNo is "1".
			detail.ChildList=SetDirtable("1",detail.CategoryID);

			_dirtable.Add(detail.CategoryID,detail); 	
			// The row table is only needed while building, so it is disposed once the tree is
			// made.
			_table.Dispose();

		}
		private static DataTable getCategory()
		{
			// Rows with a CategoryID of 0 or less are left out, because the root with ID 0 is
			// built in code.
			string strSql="select "
				+"CategoryID,Name,Depth,CategoryNo,"
				+"ParentNo,ProductNum,InNav,InBar,"
				+"Sort,IsActive,IsDeleted,IsShow,Child,ChildIDs,CanAdd ,Logo "
				+"from Category "
				+" where categoryid>0 ORDER BY Sort";

            DataTable dt = MeltaRo.DBUtility.MeltaRoDB.ExecuteDataTable(MeltaRo.DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, strSql, null);
            _table = dt;
            return _table;
           
		}

		private static ArrayList SetDirtable(string parentno,string parentID)
		{

			// parentno is compared as a quoted string; for example, "1" picks the top-level rows.
			DataRow[] DR=_table.Select("parentno='"+parentno+"'");
			ArrayList ChildList=new ArrayList();
			for (int loop=0;loop<DR.Length;loop++)
			{ 
				CategoryDetail detail=new CategoryDetail();				
				detail.CategoryID=string.Format("{0}",DR[loop]["CategoryID"]);
				detail.Name=string.Format("{0}",DR[loop]["Name"]);
				detail.Depth=string.Format("{0}",DR[loop]["Depth"]);
				detail.CategoryNo=string.Format("{0}",DR[loop]["CategoryNo"]);
				detail.ParentNo=string.Format("{0}",DR[loop]["ParentNo"]);
				detail.ProductNum=string.Format("{0}",DR[loop]["ProductNum"]);
				detail.InNav=string.Format("{0}",DR[loop]["InNav"]);
				detail.InBar=string.Format("{0}",DR[loop]["InBar"]);
				detail.Sort=string.Format("{0}",DR[loop]["Sort"]);
				detail.IsActive=string.Format("{0}",DR[loop]["IsActive"]);
				detail.IsDeleted=string.Format("{0}",DR[loop]["IsDeleted"]);
				detail.IsShow=string.Format("{0}",DR[loop]["IsShow"]);
				detail.ChildIDs=string.Format("{0}",DR[loop]["ChildIDs"]);
				detail.CanAdd=string.Format("{0}",DR[loop]["CanAdd"]);
				detail.ParentID=parentID;
				detail.Child=string.Format("{0}",DR[loop]["Child"]);

				// Taking each used row out of the table means later Select calls scan fewer rows
				// and never return it again.
				_table.Rows.Remove(DR[loop]);
				// The recursion uses this row's CategoryNo as the parent number; ChildList keeps
				// the IDs, not the detail objects.
				detail.ChildList=SetDirtable(detail.CategoryNo,detail.CategoryID);
				// Hashtable.Add throws on a duplicate key, so each CategoryID must appear only
				// once in the tree.
				_dirtable.Add(detail.CategoryID,detail);
				ChildList.Add(detail.CategoryID);
			}
			return ChildList;
		}



		#endregion
	}
}
