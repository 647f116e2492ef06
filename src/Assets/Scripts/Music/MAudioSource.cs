/*
 * Base audio component that pauses and resumes its AudioSource on SoundManager events, with volume
 * hooks for subclasses. It subscribes in Start only when a SoundManager exists. OnDestroy
 * unsubscribes only if that subscription took place.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MAudioSource : MonoBehaviour
{
    protected AudioSource AudioSource;
    protected SoundManager SoundManager;
    protected bool IsPaused;
    protected bool IsSubscribed;

    protected virtual void Awake()
    {
        AudioSource = GetComponent<AudioSource>();
    }

    protected virtual void Start()
    {
        SoundManager = SoundManager.Instance;
        InitVolume();
        if (SoundManager)
        {
            Subscribe();
        }
    }

    protected virtual void Subscribe()
    {
        IsSubscribed = true;
        SoundManager.AudioPause += Pause;
        SoundManager.AudioResume += Resume;
    }

    protected virtual void Unsubscribe()
    {
        IsSubscribed = false;
        SoundManager.AudioPause -= Pause;
        SoundManager.AudioResume -= Resume;
    }

    /// <summary>
    /// Subclasses attach this to volume-change events, as MusicBaseScript does.
    /// </summary>
    protected virtual void SetVolume(float volume)
    {
        AudioSource.volume = volume;
    }

    protected virtual void InitVolume()
    {
    }

    protected virtual void Pause()
    {
        AudioSource.Pause();
        IsPaused = true;
    }

    protected virtual void Resume()
    {
        // Only a source that this component paused gets unpaused, so a source that was stopped or
        // never paused is left alone.
        if (IsPaused)
        {
            IsPaused = false;
            AudioSource.UnPause();
        }
    }

    protected virtual void OnDestroy()
    {
        if (IsSubscribed && SoundManager)
        {
            Unsubscribe();
        }
    }
}
