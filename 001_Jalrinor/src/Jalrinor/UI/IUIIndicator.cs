/*
 * Contract with one Refresh method for an indicator to update itself.
 */
namespace Jalrinor.UI
{
    public interface IUIIndicator
    {
        void Refresh();
    }
}
