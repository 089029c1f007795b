/*
 * One static Hashtable in the global namespace, shared across the assembly; it stays null until
 * assigned.
 */
using System.Collections;

internal class SharedState {
    internal static Hashtable Items;
}
