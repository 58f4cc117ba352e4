/*
 * Marker interface with no members, tagging UI scroller types.
 */
namespace Jalrinor.UI
{
    public interface IUIScroller
    {
    }
}
