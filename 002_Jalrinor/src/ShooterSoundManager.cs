/*
 * Sound manager that mirrors the game context's sound and music switches and gates playback on
 * them. Start reads both switches, registers for their changes, marks a set of clips to loop and
 * warms up the effect clips. Effect playback is dropped while sound is off, and music playback is
 * dropped while music is off. Turning sound off stops all effects; turning music off stops all
 * music, and turning it back on restarts the start-menu music.
 */
using Jalrinor.Cs;
using Jalrinor.Sounds;
using UnityEngine;

public class ShooterSoundManager : AbsSoundManager<ShooterSoundManager>
{
    /// <summary>
    /// 声音开关。
    /// </summary>
    public bool setting_sound = false;

    /// <summary>
    /// 音乐开关。
    /// </summary>
    public bool setting_music = false;

    public void Start()
    {
        GetComponent<AudioListener>().enabled = true;
        // Both switches are read once before the listeners are registered, so the listeners only
        // need to track later changes.
        setting_sound = Singleton<GameContext>.Instance.setting_sound;
        setting_music = Singleton<GameContext>.Instance.setting_music;
        Singleton<GameContext>.Instance.RegisterKvListener<bool>("setting_sound", OnSettingChange);
        Singleton<GameContext>.Instance.RegisterKvListener<bool>("setting_music", OnSettingChange);

        Loop("fx_heart");
        Loop("fx_lottery");
        Loop("fx_uav");
        Loop("fx_vehicle");
        Loop("m_startmenu");
        Loop("m_startmenu2");
        Loop("fx_bullettime1");

        WarmUp("fx_assualt1");
        WarmUp("fx_assualt2");
        WarmUp("fx_assualt3");
        WarmUp("fx_assualt4");
        WarmUp("fx_assualt5");
        WarmUp("fx_sniper1");
        WarmUp("fx_sniper2");
        WarmUp("fx_sniper3");
        WarmUp("fx_gatlinshot");
        WarmUp("fx_hit1");
        WarmUp("fx_hit2");
        WarmUp("fx_bullet");
        WarmUp("fx_explode1");
        WarmUp("fx_explode2");
    }

    void OnSettingChange(string key, bool oldValue, bool newValue, params object[] messages)
    {
        switch (key)
        {
            case "setting_sound":
                this.setting_sound = newValue;
                if (!this.setting_sound)
                {
                    StopAllEffect();
                }
                break;
            case "setting_music":
                this.setting_music = newValue;
                if (!this.setting_music)
                {
                    StopAllMusic();
                }
                else
                {
                    PlayMusic("m_startmenu");
                }
                break;
        }
    }

    /// <summary>
    /// Each override returns without playing when its switch is off, so muting is enforced here
    /// rather than by callers.
    /// </summary>
    public override void PlayEffect(AudioSource audioSource, bool restart = false)
    {
        if (setting_sound)
        {
            base.PlayEffect(audioSource, restart);
        }
    }

    public override void PlayEffect(AudioSource audioSource, Vector3 position)
    {
        if (setting_sound)
        {
            base.PlayEffect(audioSource, position);
        }
    }

    public override void PlayMusic(AudioSource audioSource)
    {
        if (setting_music)
        {
            base.PlayMusic(audioSource);
        }
    }
}
