/*
 * Two break choices; LineBreak is 0, so an unset value means LineBreak.
 */
namespace FreeTextBoxControls {
    public enum BreakMode {
        LineBreak,
        ParagraphBreak,
    }
}
