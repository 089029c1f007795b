/*
 * A plain data holder for one administrator account: login name, password, real name, flag, role,
 * permissions and status, all as public fields.
 */
using System.Web;
using System.Data.Common;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public partial class AdminDetails
	{
		public int AdminID;
		public string AdminName;
		public string Password;
		public string RealName;
		public int Flag;
		public int RoleID;
		public Powers Powers;
		public int Status;
	}
}
