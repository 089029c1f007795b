// Stand-in for the DundasWebChart assembly's own namespace (not on NuGet): 016_MeltaRoSupplier's WebForm1 imports DundasWebChart and uses nothing of it, so this type just carries the namespace.
namespace DundasWebChart
{
    /// <summary>Holds no members: no caller uses any.</summary>
    public class DundasWebChartNamespace
    {
    }
}
