/*
 * Four downlevel choices with implicit values 0 to 3; BasicEditor is 0.
 */
namespace FreeTextBoxControls {
    public enum DownlevelMode {
        BasicEditor,
        Document,
        Message,
        TextArea,
    }
}
