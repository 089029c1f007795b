using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    /// <summary>
    /// The older admin lookup by member (from 002_MeltaRo/src/Utility/MeltaRo.cs), used by the older admin pages (019 src/Admin).
    /// </summary>
    public partial class AdminDB
    {
		/// <summary>
		/// 按会员ID取得管理员详细信息
		/// </summary>
		/// <param name="memberID"></param>
		/// <returns></returns>
		public AdminDetails GetAdminDetailsFromMemberID(int memberID)
		{
			// If the member has several admin rows, only the first one read is returned;
			// GetAdminCount tells how many exist.
			string sqlStat = "SELECT AdminID,Flag,Power,MemberID FROM Admin WHERE	MemberID = " + memberID;
            SqlDataReader reader = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, sqlStat, null);
			// With no row the result keeps AdminID 0, Flag 0 and a null Power.
			AdminDetails rv = new AdminDetails();
			if (reader.HasRows)
			{
				reader.Read();
				rv.AdminID		= reader.GetInt32(0);
				rv.Flag		= reader.GetInt32(1);
				rv.Power		= reader.GetString(2);
				rv.MemberID		= memberID;
			}
			reader.Close();
			return rv;
		}
    }
}
