/*
 * Plays background music and sound effects through two child AudioSources named "Music" and
 * "Sound", each looked up on first use and given a volume of 1 or 0 from the saved on/off
 * settings. Clips are loaded from Resources by name on every call, and a missing clip makes the
 * call do nothing. Sound effects are throttled per name: a name cannot play again until its clip
 * length has passed since it last played. The two on/off properties write the saved setting, mute
 * or unmute the matching source by volume, and save at once. Instance is assigned in Awake, so it
 * is unset until this component has awoken.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances awake, the last one assigned is kept.
    /// </summary>
    public static AudioManager Instance;

    #region 背景音乐
    private AudioSource m_source_music;

    /// <summary>
    /// Last play time per sound name, in Time.realtimeSinceStartup seconds. Both PlaySound(string)
    /// and PlayUISound use it, so a name used in both folders shares one timestamp.
    /// </summary>
    private Dictionary<string, float> m_sounds = new Dictionary<string, float>();

    public void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 背景音乐控件
    /// </summary>
    public AudioSource m_music
    {
        get
        {
            // Lazy lookup on first access. After that, only m_battle_music_on changes the volume.
            if(m_source_music == null)
            {
                m_source_music = transform.Find("Music").GetComponent<AudioSource>();
                m_source_music.volume = SaveManager.Instance.m_setting.BattleMusicOn ? 1 : 0;
            }
            return m_source_music;
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="musicName"></param>
    public void PlayMusic(string musicName, bool loop = true)
    {
        // A missing path, or an asset that is not an AudioClip, yields null, so the current music
        // keeps playing.
        AudioClip clip = Resources.Load("Audio/Music/" + musicName) as AudioClip;
        if (clip != null)
        {
            m_music.loop = loop;
            m_music.clip = clip;
            m_music.Play();
        }
    }

    /// <summary>
    /// 调整背景音乐音量
    /// </summary>
    /// <param name="volume"></param>
    private void SetMusicVolume(float volume)
    {
        m_music.volume = volume;
    }

    public void StopMusic()
    {
        m_music.Stop();
    }

    /// <summary>
    /// 背景音乐开关
    /// </summary>
    public bool m_battle_music_on
    {
        get
        {
            return SaveManager.Instance.m_setting.BattleMusicOn;
        }
        set
        {
            SaveManager.Instance.m_setting.BattleMusicOn = value;
            // Muting only sets the volume, so the clip keeps playing silently and is heard again
            // when the setting is turned back on.
            SetMusicVolume(value ? 1 : 0);

            SaveManager.Instance.Save();
        }
    }
    #endregion

    #region 音效
    private AudioSource m_source_sound;

    /// <summary>
    /// 音效控件
    /// </summary>
    public AudioSource m_sound
    {
        get
        {
            if(m_source_sound == null)
            {
                m_source_sound = transform.Find("Sound").GetComponent<AudioSource>();
                m_source_sound.volume = SaveManager.Instance.m_setting.BattleSoundOn ? 1 : 0;
            }
            return m_source_sound;
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="soundName"></param>
    public void PlaySound(string soundName)
    {
        AudioClip clip = Resources.Load("Audio/Sound/" + soundName) as AudioClip;
        if (clip != null)
        {
            // Example: a 2 s clip played at t=10 is recorded. A call at t=11.5 gives an interval
            // of 1.5, which is not above 2, so it is skipped. At t=12.1 the interval is 2.1, so it
            // plays and 12.1 is stored.
            float current = Time.realtimeSinceStartup;
            float playTime = 0;
            float intervalTime = 0;

            if (m_sounds.TryGetValue(soundName, out playTime))
            {
                intervalTime = current - playTime;
                if (intervalTime > clip.length)
                {
                    m_sounds[soundName] = current;
                    m_sound.PlayOneShot(clip);
                }
            }
            else
            {
                // The first request for a name always plays and starts its timestamp.
                m_sounds[soundName] = current;
                m_sound.PlayOneShot(clip);
            }
        }
    }

    public void PlayUISound(string soundName)
    {
        // Same throttling as PlaySound, but the clip is loaded from "UI/Sound/".
        AudioClip clip = Resources.Load("UI/Sound/" + soundName) as AudioClip;
        if (clip != null)
        {
            float current = Time.realtimeSinceStartup;
            float playTime = 0;
            float intervalTime = 0;

            if (m_sounds.TryGetValue(soundName, out playTime))
            {
                intervalTime = current - playTime;
                if (intervalTime > clip.length)
                {
                    m_sounds[soundName] = current;
                    m_sound.PlayOneShot(clip);
                }
            }
            else
            {
                m_sounds[soundName] = current;
                m_sound.PlayOneShot(clip);
            }
        }
    }

    public void PlaySound(AudioClip clip)
    {
        // Plays at once, with no throttle and no timestamp recorded.
        m_sound.PlayOneShot(clip);
    }

    public void SetSoundVolume(float volume)
    {
        m_sound.volume = volume;
    }

    /// <summary>
    /// 音效开关
    /// </summary>
    public bool m_battle_sound_on
    {
        get
        {
            return SaveManager.Instance.m_setting.BattleSoundOn;
        }
        set
        {
            SaveManager.Instance.m_setting.BattleSoundOn = value;
            // As with music, muting only sets the volume, so PlayOneShot calls still run at volume
            // 0.
            SetSoundVolume(value ? 1 : 0);

            SaveManager.Instance.Save();
        }
    }
    #endregion
}
