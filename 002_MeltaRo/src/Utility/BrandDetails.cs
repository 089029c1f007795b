/*
 * Plain field holder for a brand's ID, name, logo, description, sort order and status.
 */
using System.Data.SqlClient;

namespace MeltaRo.Utility
{
	public class BrandDetails
	{
		public int BrandID;
		public string BrandName;
		public string Logo;
		public string Description;
		public int Sort;
		public int Status;

		public BrandDetails()
		{
		}
	}
}
