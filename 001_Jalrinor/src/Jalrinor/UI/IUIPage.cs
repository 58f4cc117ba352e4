/*
 * Marker interface with no members, tagging UI page types.
 */
namespace Jalrinor.UI
{
    public interface IUIPage
    {
    }
}
