/*
 * Field holder for one Favorite row, filled by FavoriteDB.GetFavoriteDetails.
 */
using System;

namespace MeltaRo.Utility
{
	public class FavoriteDetails
	{
		public int FavoriteID;
		public int MemberID;
		public int ProductID;
		public DateTime AddTime;
		public FavoriteDetails()
		{}
	}
}
