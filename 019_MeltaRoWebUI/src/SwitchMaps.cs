/*
 * Holds static string-to-integer lookup tables shared across the whole process; the class only
 * declares them, so each starts as null and must be assigned before any lookup or TryGetValue
 * call.
 */
using System.Collections.Generic;

internal class SwitchMaps
{
    /// <summary>
    /// Once assigned, each map is shared by all callers; keys compare with the default ordinal,
    /// case-sensitive string comparer unless built with another, and concurrent writes need
    /// external locking.
    /// </summary>
    internal static Dictionary<string, int> Map01;
    internal static Dictionary<string, int> Map02;
    internal static Dictionary<string, int> Map03;
    internal static Dictionary<string, int> Map04;
    internal static Dictionary<string, int> Map05;
    internal static Dictionary<string, int> Map06;
    internal static Dictionary<string, int> Map07;
    internal static Dictionary<string, int> Map08;
    internal static Dictionary<string, int> Map09;
    internal static Dictionary<string, int> Map10;
    internal static Dictionary<string, int> Map11;
    internal static Dictionary<string, int> Map12;
    internal static Dictionary<string, int> Map13;
    internal static Dictionary<string, int> Map14;
    internal static Dictionary<string, int> Map15;
    internal static Dictionary<string, int> Map16;
    internal static Dictionary<string, int> Map17;
    internal static Dictionary<string, int> Map18;
    internal static Dictionary<string, int> Map19;
    internal static Dictionary<string, int> Map20;
    internal static Dictionary<string, int> Map21;
    internal static Dictionary<string, int> Map22;
    internal static Dictionary<string, int> Map23;
    internal static Dictionary<string, int> Map24;
}
