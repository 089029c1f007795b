/*
 * Two HTML mode choices; Tabs is 0, so an unset value means Tabs.
 */
namespace FreeTextBoxControls {
    public enum HtmlMode {
        Tabs,
        Checkbox,
    }
}
