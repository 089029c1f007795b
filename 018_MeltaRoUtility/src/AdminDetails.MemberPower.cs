namespace MeltaRo.Utility
{
    /// <summary>
    /// The two fields of the older admin record (002_MeltaRo/src/Utility/MeltaRo.cs) that the older admin pages
    /// (019 src/Admin) read: the admin's rights text and the member the admin account belongs to.
    /// </summary>
    public partial class AdminDetails
    {
        public string Power;
        public int MemberID;
    }
}
