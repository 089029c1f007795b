// MeltaRo.Utility.Stat: the namespace that Admin/VisitStat.aspx.cs imports; no member of it is called, so it holds no type.
namespace MeltaRo.Utility.Stat
{
}
