namespace Jalrinor.UI
{
    public enum UIAction
    {
        OpenScene,
        ShowPanel,
        HidePanel,
        ShowPopup,
        HidePopup
    }
}
