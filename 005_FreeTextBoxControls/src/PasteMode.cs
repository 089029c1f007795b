/*
 * Four paste choices numbered 0 to 3; Default is 0.
 */
namespace FreeTextBoxControls {
    public enum PasteMode {
        Default,
        NoScript,
        NoHtml,
        Disabled,
    }
}
