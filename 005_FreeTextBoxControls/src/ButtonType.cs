/*
 * Two button rendering choices; Image is 0, so an unset value means Image.
 */
namespace FreeTextBoxControls {
    public enum ButtonType {
        Image,
        FormButton,
    }
}
