/*
 * Plain data holder with an id, name, image, link and sort value, with no behavior of its own.
 */
namespace MeltaRo.Utility
{
	public class FlashADDetails
	{
		public int    FlashID;
		public string FlashName;
		public string FlashImg;
		public string FlashLink;
		public int    Sort;
		public FlashADDetails()
		{}
	}
}
