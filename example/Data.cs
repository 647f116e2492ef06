// The game's description files, as the inspector's TextAsset fields held them (src/Assets/Resources, copied to the output).
using System;
using System.IO;
using UnityEngine;

public static class Data
{
    public static TextAsset Buildings { get { return Load("Buildings.xml"); } }
    public static TextAsset Units { get { return Load("Units.xml"); } }
    public static TextAsset Equipment { get { return Load("Equipment.xml"); } }
    public static TextAsset Locations { get { return Load("Locations.xml"); } }

    private static TextAsset Load(string file)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));
    }
}
