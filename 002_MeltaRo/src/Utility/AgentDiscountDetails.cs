/*
 * Holds one agent discount row: an integer ID and two decimal values, AgentDis and AgentLower.
 */
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// 代销员折扣 实体类
	/// </summary>
	public class AgentDiscountDetails
	{
		public int AgentDiscountID;
		public decimal AgentDis;  
		public decimal AgentLower; 
	}
}
