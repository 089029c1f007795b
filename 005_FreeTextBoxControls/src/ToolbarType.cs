/*
 * Four toolbar choices numbered 0 to 3; OfficeXP is 0.
 */
namespace FreeTextBoxControls {
    public enum ToolbarType {
        OfficeXP,
        Office2000,
        Office2003,
        Custom,
    }
}
