/*
 * A persistent singleton acting as an event hub for audio: callers ask it to play a named sound,
 * pause, resume or change volume, and it forwards each request to whatever handlers subscribed to
 * its events, playing nothing itself. Music and sound volumes live in PlayerPrefs, reading as 1
 * when never set.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public enum SoundName
    {
        BattleBegin,
        LoseBattle,
        WinBattle,

        ButtonClick,
        MissionComplete,
        NewWindowTask,
        Upgrade,
        GetGold,
        GetWood,
        BuildComplete,
        BuildStart,
        NotEnoughResources,

        BlockMetal,
        BlockWood,
        BowShot,
        Defence,
        GoblinDeath,
        GoblinDamage,
        HealCast,
        MagicBlock,
        SpellCast,
        Swing,
        UnitDeath,
        UnitDamage,
        WolfBlock,
        WolfDeath,
        WolfDamage,
    }
    public static SoundManager Instance;
    public float MusicVolume
    {
        get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
        private set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            PlayerPrefs.Save();
        }
    }
    public float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
        private set
        {
            PlayerPrefs.SetFloat("SoundVolume", value);
            PlayerPrefs.Save();
        }
    }

    public delegate void MethodContainer();
    public delegate void PlayContainer(SoundName sName);
    public delegate void VolumeMethodContainer(float volume);
    public event VolumeMethodContainer SoundVolumeChange;
    public event VolumeMethodContainer MusicVolumeChange;
    public event MethodContainer AudioPause;
    public event MethodContainer AudioResume;
    public event PlayContainer Play;

    /// <summary>
    /// A second copy, such as one in a reloaded scene, destroys its own GameObject, so Instance
    /// keeps pointing at the first, which survives scene loads.
    /// </summary>
    private void Awake()
    {
        if(!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(Instance != this)
            Destroy(gameObject);
    }

    public void PlaySound(SoundName sName)
    {
        // Raising an event with no subscribers would throw, so with no listeners the request is
        // silently dropped.
        if(Play != null)
            Play(sName);
    }

    public void ResumePausedAudio()
    {
        if (AudioResume != null)
            AudioResume();
    }
    
    public void PauseAllAudio()
    {
        if (AudioPause != null)
            AudioPause();
    }

    public void SetSoundVolume(float volume)
    {
        // The value is saved before the event is raised, so a handler that reads SoundVolume
        // already sees the new value.
        SoundVolume = volume;
        if(SoundVolumeChange != null)
        {
            SoundVolumeChange(volume);
        }
    }

    public void SetMusicVolume(float volume)
    {
        MusicVolume = volume;
        if(MusicVolumeChange != null)
        {
            MusicVolumeChange(volume);
        }
    }
}
