/*
 * One Score row as public fields, filled column by column by ScoreDB.GetScoreDetails. ScoreNo is
 * decimal and UsedTime is kept as text.
 */
using System;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 积分详细信息的基本结构 
	/// </summary>
	public class ScoreDetails
	{
		public int ScoreID;
		public string ScoreName;
		public decimal ScoreNo;
		public string ScorePass;
		public int ScoreNum;
		public int MemberID;
		public DateTime CreateDate;
		public string UsedTime;
		public DateTime ExpireDate;
		public int Status;
	}
}
