/*
 * Plain data holder for one agent record: ids, level, member name, remark, status, URL and a money
 * total, all as public fields.
 */
using MeltaRo.Common;
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
	/// <summary>
	/// AgentDetails 的摘要说明
	/// </summary>
	public class AgentDetails
	{
		public AgentDetails()
		{
		}

		public int AgentID;
		
		public int AgentLevelID;

		public int MemberID;
		
		public string MemberName;
		
		public string Remark;
		
		public int Status;
		
		public string Url;

        public decimal TotalMoney;
       
	}
}
