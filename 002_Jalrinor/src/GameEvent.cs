using Jalrinor.Events;

/// <summary>
/// Game event; messages holds any extra data for the given event type.
/// </summary>
public class GameEvent: IEvent
{
    /// <summary>
    /// 事件类型
    /// </summary>
    public enum GameEventType
    {
        GameInit,
        GameStart,
        GamePause,
        GameContinue,
        GameOver,
        PlayerKilled
    }

    /// <summary>
    /// 事件类型
    /// </summary>
    public GameEventType gameEventType;

    /// <summary>
    /// 事件携带信息
    /// </summary>
    public object[] messages;
}
