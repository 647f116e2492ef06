using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the game as the README starts it, in a save folder of its own, driven by console commands.
public sealed class Play : IDisposable
{
    public readonly string SaveDir;

    public Play(string saveDir = null)
    {
        SaveDir = saveDir ?? NewSave();
        // The persistent path is process-wide, which is why tests in this assembly run one at a
        // time.
        Application.SetPersistentDataPath(SaveDir);
        Program.Start();
        // Cleared after the start, so Logged only sees what follows.
        Host.Log.Clear();
    }

    // A saved game, as the game writes it: buildings, units and player prefs (e.g. ("TutorialNumber", 9)).
    public static string NewSave(XML_BuildingsDataRoot buildings = null, XML_UnitsDataRoot units = null, params (string Key, int Value)[] prefs)
    {
        // A GUID name keeps each test's save apart.
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Application.SetPersistentDataPath(dir);
        if (buildings != null) XML_Serializer.SaveXml(buildings, dir + "/Buildings data.xml");
        if (units != null) XML_Serializer.SaveXml(units, dir + "/Units data.xml");
        foreach (var pref in prefs) PlayerPrefs.SetInt(pref.Key, pref.Value);
        // Saved once, after all keys are set.
        PlayerPrefs.Save();
        return dir;
    }

    // A saved game, played from the start of MainScene.
    public static Play Start(XML_BuildingsDataRoot town, XML_UnitsDataRoot units, params (string Key, int Value)[] prefs)
    {
        var p = new Play(NewSave(town, units, prefs));
        p.Do("click Play", "wait 1");
        return p;
    }

    // A saved unit, in the squad at (row, ordinal) where a row is given.
    public static XML_UnitData Unit(UnitTypes type, int level, float hp, int row = -1, int ordinal = 0, float exp = 0)
    {
        // The constructor takes experience before hp, unlike this method.
        var unit = new XML_UnitData(type, level, exp, hp);
        // A row of -1 leaves the unit out of the squad; BattlePosition holds x = row, y = ordinal.
        unit.IsInSquad = row >= 0;
        if (unit.IsInSquad) unit.BattlePosition = new Vector2(row, ordinal);
        return unit;
    }

    public static XML_UnitsDataRoot Units(params XML_UnitData[] units)
    {
        var root = new XML_UnitsDataRoot();
        foreach (var unit in units) root.AddItem(unit);
        return root;
    }

    // Each line ends one line of what was shown (a path's end and its text, sprite or state).
    public static void Shows(string shown, params string[] lines)
    {
        // Trimming '\r' keeps Windows line ends from breaking EndsWith.
        var all = shown.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        // Matching the end lets a short path stand for the full one, e.g. "EnemyPanel12/Hp: 18".
        foreach (var line in lines) Assert.True(all.Any(l => l.EndsWith(line)), "not shown: " + line + "\n" + shown);
    }

    // The saved buildings: (type, level) pairs, all finished, producers and storages empty.
    public static XML_BuildingsDataRoot Town(params (BuildingTypes Type, int Level)[] buildings)
    {
        var root = new XML_BuildingsDataRoot();
        foreach (var (type, level) in buildings)
        {
            var name = type.ToString();
            switch (type)
            {
                case BuildingTypes.MainBuilding:
                case BuildingTypes.Warehouse: root.AddItem(new XML_ResourcesStorageData(name, level, 0, new Resources(0f, 0f))); break;
                case BuildingTypes.Mine:
                case BuildingTypes.Sawmill: root.AddItem(new XML_ResourcesProducerData(name, level, 0, 0, 0f)); break;
                case BuildingTypes.GreatTemple: root.AddItem(new XML_GreatTempleData(name, level, 0, 0f)); break;
                case BuildingTypes.BuilderHouse:
                case BuildingTypes.CitizenHouse: root.AddItem(new XML_BuildingData(name, level, 0)); break;
                // Every other building type is an item producer with an empty queue.
                default: root.AddItem(new XML_ItemsProducerData(name, level, 0, new Order[0])); break;
            }
        }
        // All are marked finished, so nothing is under construction.
        foreach (var b in root.Buildings) b.State = BuildingScript.BuildingState.Normal;
        return root;
    }

    // Runs the commands; returns what the last one showed.
    public string Do(params string[] commands)
    {
        string shown = "";
        // Every command runs, but only the last one's output is returned.
        foreach (var command in commands) shown = Host.Execute(command);
        return shown;
    }

    public string Look()
    {
        return Do("look");
    }

    public bool Logged(string part)
    {
        return Host.Log.Any(line => line.Contains(part));
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
