/*
 * Three title-display choices with implicit values 0, 1 and 2.
 */
namespace FreeTextBoxControls {
    public enum ButtonTitleMode {
        None,
        Selective,
        All,
    }
}
