/*
 * Declares an empty class whose constructor does nothing and which has no members.
 */
using System.Data.SqlClient;
using System.Data.OleDb;

namespace MeltaRo.Utility
{
	/// <summary>
	/// Access document的 摘要说明。
	/// </summary>
	public class AccessOperator
	{
		public AccessOperator()
		{
		}
	}
}
