using System;
using System.Data.SqlClient;

using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.Utility
{
	#region 数据对象模型
	/// <summary>
	/// 新品预定
	/// </summary>
	public class NewProductDetails
	{	
		///		
		/// NewProductID int not null ,
		///		
		/// ProductID int not null ,
		///		
		/// ProductName nvarchar(240) not null ,
		///		
		/// LowPrice money not null ,
		///		
		/// TopPrice money not null ,
		///		
		/// Range money not null ,
		///		
		/// PeopleSum int not null ,
		///		
		/// DateFrom datetime not null ,
		///		
		/// DateTo datetime not null ,
		///		
		/// Number int not null ,
		///		
		/// Description text ,
		///		
		/// Type tinyint not null ,
		///		
		/// AlreadyJoin int not null ,
		///		
		/// IsVote tinyint not null ,
		///		
		/// Status tinyint not null 
		///			
		public int NewProductID;
		public int ProductID;
		public string ProductName;
        public string ProductNo;
        public string Picture;
		public decimal LowPrice;
		public decimal TopPrice;
		public decimal Range;
		public int PeopleSum;
		public DateTime DateFrom;
		public DateTime DateTo;
		/// <summary>
		/// Number is held as a string here even though the column is listed as int.
		/// </summary>
		public string Number;
		public string Description;
		public int Type;
		public int AlreadyJoin;
		public int IsVote;
		public int Status;		
        /// <summary>
        /// ProductNo, Picture and MemberGroup are not among the listed table columns, so their
        /// values have to come from some other source.
        /// </summary>
        public string MemberGroup;
	}
	#endregion
}
