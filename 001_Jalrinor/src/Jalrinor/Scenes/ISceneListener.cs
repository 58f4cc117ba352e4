/*
 * Callbacks for a scene load: at its start, on progress, and at its stop.
 */
namespace Jalrinor.Scenes
{
    public interface ISceneListener
    {
        void OnStartLoading();

        void OnProgressLoading(float progress);

        void OnStopLoading();
    }
}
