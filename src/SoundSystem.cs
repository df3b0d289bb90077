using UnityEngine;

/// <summary>
/// The sound switches (background music and sound effects, kept in PlayerPrefs so they last
/// between runs), the background music of the screens, and the advisors' spoken lines.
/// </summary>
public class SoundSystem : MonoBehaviour
{
    const string KeyBackgroundMusic = "EnableBackgroundMusic";
    const string KeySoundEffect = "EnableSoundEffect";
    const string MusicDir = "BuildOut/Sounds/Music/";

    /// <summary>
    /// Ids in sound_path.json of the lines one of which is spoken on the main screen's buttons, in
    /// the military advisor's screen and in the tavern.
    /// </summary>
    public static string[] audiosCommon = { "zhixia_common_1", "zhixia_common_2", "zhixia_common_3" };
    public static string[] audiosJunShi = { "zhixia_junshi_1", "zhixia_junshi_2" };
    public static string[] audiosZhaoMu = { "zhixia_zhaomu_1", "zhixia_zhaomu_2" };

    static SoundSystem _instance;

    AudioSource _music;
    AudioSource _voice;
    string _curMusic = null;

    public static SoundSystem GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("SoundSystem");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<SoundSystem>();
            _instance._music = go.AddComponent<AudioSource>();
            _instance._music.loop = true;
            _instance._music.playOnAwake = false;
            _instance._voice = go.AddComponent<AudioSource>();
            _instance._voice.playOnAwake = false;
        }
        return _instance;
    }

    public bool IsEnableBackgroundMusic
    {
        get { return PlayerPrefs.GetInt(KeyBackgroundMusic, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KeyBackgroundMusic, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool IsEnableSoundEffect
    {
        get { return PlayerPrefs.GetInt(KeySoundEffect, 1) == 1; }
        set
        {
            PlayerPrefs.SetInt(KeySoundEffect, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Applies the switches: music stops or plays again, and a line being spoken goes silent.
    /// </summary>
    public void RefreshSoundSwitch()
    {
        _music.mute = !IsEnableBackgroundMusic;
        _voice.mute = !IsEnableSoundEffect;
        if (!IsEnableBackgroundMusic)
        {
            _music.Stop();
        }
        else if (_music.clip != null && !_music.isPlaying)
        {
            _music.Play();
        }
    }

    public bool isbackmusic(string name)
    {
        return _curMusic == name;
    }

    /// <summary>
    /// Loops the named track from the music folder; it is remembered while music is off, to play
    /// once it is turned on.
    /// </summary>
    public void setBackMusic(string name)
    {
        _curMusic = name;
        _music.clip = ResourceLoader.LoadSoundFromBuffer(MusicDir + name);
        RefreshSoundSwitch();
        if (IsEnableBackgroundMusic)
        {
            _music.Play();
        }
    }

    /// <summary>
    /// Speaks one of the lines at random; with interrupt false a line still being spoken is left
    /// to finish.
    /// </summary>
    public void ZhiXiaCommon(string[] audios, bool interrupt = true)
    {
        if (!IsEnableSoundEffect || audios == null || audios.Length == 0)
        {
            return;
        }
        if (!interrupt && _voice.isPlaying)
        {
            return;
        }
        string path = Common.GetSoundById(audios[Random.Range(0, audios.Length)]);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        _voice.clip = ResourceLoader.LoadSoundFromBuffer(path);
        _voice.Play();
    }
}
