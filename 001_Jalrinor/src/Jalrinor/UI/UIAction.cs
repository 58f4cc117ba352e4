/*
 * Kinds of UI action; None is the enum's default zero value.
 */
namespace Jalrinor.UI
{
    public enum UIAction
    {
        None,
        OpenScene,
        ShowPanel,
        HidePanel,
        ShowPopup,
        HidePopup
    }
}
