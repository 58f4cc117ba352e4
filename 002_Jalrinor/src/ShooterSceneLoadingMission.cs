using Jalrinor.Events;
using UnityEngine;

/// <summary>
/// The mission dialog's loading: Reset keeps the dialog (the loading screen) over the coming scenes; enabled once
/// ShooterLoadingMission is up, it starts the game when LoadPlaying has staged the mission, and goes.
/// </summary>
public class ShooterSceneLoadingMission : MonoBehaviour
{
    public void Reset()
    {
        enabled = false;
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        EventManager.Instance.Register<LoadPlaying>(OnLoadPlaying);
    }

    void OnDisable()
    {
        EventManager.Instance.Unregister<LoadPlaying>(OnLoadPlaying);
    }

    void OnLoadPlaying(LoadPlaying loadPlaying)
    {
        GameManager.Post(GameEvent.GameEventType.GameInit);
        GameManager.Post(GameEvent.GameEventType.GameStart);
        Destroy(gameObject);
    }
}
