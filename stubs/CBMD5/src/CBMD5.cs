// Stand-in for the CBMD5 COM library (not on NuGet): the code only imports the namespace CBMD5 and calls nothing of it, so this type just carries the namespace.
namespace CBMD5
{
    /// <summary>
    /// Holds no members: no caller uses any (LoginForm, MemberMenu and ChinaCiticBankReturn only import CBMD5).
    /// </summary>
    public class CBMD5Namespace
    {
    }
}
