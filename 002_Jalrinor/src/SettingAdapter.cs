/*
 * Copies three GameContext settings onto the panel's widgets. Each switch click flips its
 * GameContext flag and then calls Reset, so the switch sprites are redrawn from the stored values
 * after every click.
 */
using UnityEngine;

/// <summary>
/// The settings panel: the aim sensitivity bar and the music and sound switches, kept in GameContext.
/// </summary>
public class SettingAdapter : MonoBehaviour
{
    public UIProgressBar controll;

    public NGUIClick music;
    public UISprite musicOn;

    public NGUIClick sound;
    public UISprite soundOn;

    void Awake()
    {
        music.ClearListener();
        music.onClick += new NGUIClick.OnClick(OnMusic);
        sound.ClearListener();
        sound.onClick += new NGUIClick.OnClick(OnSound);
    }

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        controll.value = GameContext.Instance.setting_controll;
        musicOn.enabled = GameContext.Instance.setting_music;
        soundOn.enabled = GameContext.Instance.setting_sound;
    }

    private void OnMusic(GameObject go, object obj)
    {
        // The code flips the stored flag and redraws, instead of toggling the sprite itself, so
        // musicOn stays in step with setting_music. For example, true becomes false and the sprite
        // hides.
        GameContext.Instance.setting_music = !GameContext.Instance.setting_music;
        Reset();
    }

    private void OnSound(GameObject go, object obj)
    {
        GameContext.Instance.setting_sound = !GameContext.Instance.setting_sound;
        Reset();
    }
}
