/*
 * Six configuration choices, implicitly numbered 0 (Default) to 5 (MeltaRoManager).
 */
namespace FreeTextBoxControls {
    public enum AutoConfigure {
        Default,
        Minimal,
        EnableAll,
        Alternate,
        MeltaRoUI,
        MeltaRoManager,
    }
}
