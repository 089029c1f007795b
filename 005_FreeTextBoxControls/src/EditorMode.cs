/*
 * Two editor modes; HtmlMode is 0, so default(EditorMode) is HtmlMode.
 */
namespace FreeTextBoxControls {
    public enum EditorMode {
        HtmlMode,
        DesignMode,
    }
}
