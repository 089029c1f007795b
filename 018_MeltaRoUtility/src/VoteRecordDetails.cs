namespace MeltaRo.Utility
{
	/// <summary>
	/// 投票记录详细信息
	/// </summary>
	public class VoteRecordDetails
	{
		/// <summary>
		/// 投票记录ID
		/// </summary>
		public int VoteRecordID;
		/// <summary>
		/// 会员ID
		/// </summary>
		public int MemberID;
		/// <summary>
		/// 被投票的对象
		/// </summary>
		public int ObjID;
		/// <summary>
		/// 投票类型
		/// </summary>
		public int VoteType;
	}
}
