/*
 * Field holder for one FiltrateIP row, filled by FiltrateIPDB.GetFiltrateIPDetails.
 */
namespace MeltaRo.Utility
{
	public class FiltrateIPDetails
	{
		public int FiltrateID;
		public string IP;
		public FiltrateIPDetails()
		{}
	}
}
