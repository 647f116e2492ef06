/*
 * Background music that switches to the clip matching the active scene and follows SoundManager's
 * music volume.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicBaseScript : MAudioSource
{
    public AudioClip[] MusicClips;

    protected virtual void OnLevelWasLoaded()
    {
        // MusicClips is indexed by scene build index, so it needs an entry for every scene in the
        // build.
        AudioSource.clip = MusicClips[SceneManager.GetActiveScene().buildIndex];
        AudioSource.Play();
    }

    protected override void InitVolume()
    {
        base.InitVolume();
        if(SoundManager)
        {
            AudioSource.volume = SoundManager.MusicVolume;
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();
        // Volume-change handling is added on top of the base pause and resume handlers, and
        // Unsubscribe removes both.
        SoundManager.MusicVolumeChange += SetVolume;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();
        SoundManager.MusicVolumeChange -= SetVolume;
    }
}
