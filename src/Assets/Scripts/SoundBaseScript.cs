/*
 * An audio source that plays its clip when SoundManager broadcasts a matching sound name, and that
 * follows the manager's sound volume. Subscribe and Unsubscribe add and remove both handlers as a
 * pair, on top of the base class's own subscriptions.
 */
using System;
using UnityEngine;

public class SoundBaseScript : MAudioSource
{
    [SerializeField]
    protected SoundManager.SoundName SoundName;

    protected override void InitVolume()
    {
        base.InitVolume ();
        // When SoundManager is missing, the volume stays at whatever base.InitVolume set.
        if(SoundManager) 
            AudioSource.volume = SoundManager.SoundVolume;
    }

    protected override void Subscribe()
    {
        base.Subscribe ();
        SoundManager.SoundVolumeChange += SetVolume;
        SoundManager.Play += OnPlayEvent;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe ();
        SoundManager.SoundVolumeChange -= SetVolume;
        SoundManager.Play -= OnPlayEvent;
    }

    protected virtual void OnPlayEvent(SoundManager.SoundName sName)
    {
        // A repeated request is ignored while the clip is still playing, so overlapping Play
        // events don't restart it.
        if(SoundName == sName)
            if(!AudioSource.isPlaying)
                AudioSource.Play();
    }
}
