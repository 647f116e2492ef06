// The start: plays Unity's part. Builds the scenes, loads Menu and hands the console to the host.
// Options: --editor (keyboard camera, as in Unity's editor), --save DIR (else GAME_SAVE_DIR, else ./save).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--editor") Application.SetEditor(true);
            if (args[i] == "--save" && i + 1 < args.Length) Application.SetPersistentDataPath(args[++i]);
        }
        Start();
        Host.Run(Console.In, Console.Out);
    }

    // Registers the three scenes of the build settings and opens the first; tests call it too.
    public static void Start()
    {
        // Unity reads the data's numbers the same on every system; LANG picks only the texts.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        SceneManager.AddScene("Menu", 0, MenuScene.Build);
        SceneManager.AddScene("MainScene", 1, MainScene.Build);
        SceneManager.AddScene("Battlefield", 2, BattleScene.Build);
        SceneManager.LoadScene("Menu");
    }
}
