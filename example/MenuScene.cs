// Scene "Menu" (build index 0): the main panel and the settings with sound and music.
using UnityEngine;

/// <summary>
/// Builds the menu scene: the audio rig, then a canvas whose MainMenuScript gets the main and
/// settings panels, with play, settings and exit on the first and sound and music controls on the
/// second.
/// </summary>
public static class MenuScene
{
    public static void Build()
    {
        Audio.Build();
        var canvas = Ui.Make("Canvas");
        canvas.AddComponent<Canvas>();
        var menu = canvas.AddComponent<MainMenuScript>();
        menu.MainPanel = Ui.Make("MainPanel", canvas);
        menu.SettingsPanel = Ui.Make("SettingsPanel", canvas, false);
        Ui.Btn("Play", menu.MainPanel, menu.OnPlayClick);
        Ui.Btn("Settings", menu.MainPanel, menu.OnSettingsClick);
        Ui.Btn("Exit", menu.MainPanel, menu.OnExitClick);

        var sound = Ui.Btn("SoundButton", menu.SettingsPanel).gameObject.AddComponent<SoundButtonScript>();
        sound.Icon = Ui.Img("SoundIcon", sound.gameObject);
        sound.Slider = Ui.Slide("SoundSlider", menu.SettingsPanel);
        // The listener drops the slider value and calls OnValueChange with no argument.
        sound.Slider.onValueChanged.AddListener(v => sound.OnValueChange());
        var music = Ui.Btn("MusicButton", menu.SettingsPanel).gameObject.AddComponent<MusicButtonScript>();
        music.Icon = Ui.Img("MusicIcon", music.gameObject);
        music.Slider = Ui.Slide("MusicSlider", menu.SettingsPanel);
        music.Slider.onValueChanged.AddListener(v => music.OnValueChange());
        // SoundManager.Instance is read when clicked, not while the scene is being built.
        Ui.Btn("PauseAudio", menu.SettingsPanel, () => SoundManager.Instance.PauseAllAudio());
        Ui.Btn("ResumeAudio", menu.SettingsPanel, () => SoundManager.Instance.ResumePausedAudio());
        Ui.Btn("CloseSettings", menu.SettingsPanel, menu.OnCloseSettings);
    }
}
