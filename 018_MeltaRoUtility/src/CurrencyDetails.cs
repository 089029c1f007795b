/*
 * Plain data holder for one currency row: an ID, name, code, sign, rate and a default flag, with
 * no behavior.
 */
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	public class CurrencyDetails
	{
		#region 

		public int CurrencyID;
		public string Name;
		public string Code;
		public string Sign;
		public decimal Rate;
		public bool IsDefault;

		#endregion
	}
}
