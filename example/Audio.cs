// The sound rig of every scene: SoundManager with one source per SoundManager.SoundName and the music.
using System;
using UnityEngine;

/// <summary>
/// Builds a SoundManager object with, for each SoundName value, a GameObject carrying an
/// AudioSource whose clip is named after that value and a SoundBaseScript. It adds a looping Music
/// object whose MusicBaseScript gets the menu, town and battle clips, and returns the manager.
/// </summary>
public static class Audio
{
    public static SoundManager Build()
    {
        var root = Ui.Make("SoundManager");
        var manager = root.AddComponent<SoundManager>();
        foreach (SoundManager.SoundName name in Enum.GetValues(typeof(SoundManager.SoundName)))
        {
            var go = Ui.Make(name.ToString(), root);
            go.AddComponent<AudioSource>().clip = new AudioClip(name.ToString());
            Ui.Set(go.AddComponent<SoundBaseScript>(), "SoundName", name);
        }
        var music = Ui.Make("Music", root);
        music.AddComponent<AudioSource>().loop = true;
        music.AddComponent<MusicBaseScript>().MusicClips = new[]
        {
            new AudioClip("MenuMusic"), new AudioClip("TownMusic"), new AudioClip("BattleMusic")
        };
        return manager;
    }
}
