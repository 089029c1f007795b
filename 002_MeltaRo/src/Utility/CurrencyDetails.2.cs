/*
 * Plain field holder for one Currency row, filled by CurrencyDB.GetCurrencyDetails.
 */
namespace MeltaRo.Utility
{
	public class CurrencyDetails
	{
		public int CurrencyID;
		public string Name;
		public string Code;
		public string Sign;
		public decimal Rate;
		public bool IsDefault;
		public CurrencyDetails()
		{}
	}
}
