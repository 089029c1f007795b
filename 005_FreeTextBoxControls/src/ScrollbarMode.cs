/*
 * Two scrollbar choices; None is 0, so an unset value means None.
 */
namespace FreeTextBoxControls {
    public enum ScrollbarMode {
        None,
        Style,
    }
}
