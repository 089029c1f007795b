/*
 * Plain record with public fields and no logic; ADDB.GetADDetails returns one to hand back an ad
 * row's values.
 */
namespace MeltaRo.Utility
{
	#region AD类
	public class ADDetails
	{
		public int      ADID;
		public string   Name;
		public string   Content;
		public int      ADWidth;
		public int      ADHight;
		public int      ADTop;
		public int      ADLeft;
		public bool     IsOpen;
		public int		AdType;
	}
	#endregion
}
