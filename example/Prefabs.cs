// The project's prefabs and art, as Unity's asset files held them: buildings, units, sprites and the camera rig.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the town's building prefabs and the battle's unit prefabs once, caches them in arrays
/// indexed by enum value, and makes blank sprite sets and the town camera rig. Buildings reads the
/// building descriptions to decide how many grade objects each prefab gets, and takes each type's
/// script and menu from a table in enum order. Units adds the data, battle agent, animator and
/// hidden turn and target markers to every unit. The sprite helpers make one sprite per enum
/// member, in declaration order.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Null until the first call; each array slot holds the prefab of the enum value equal to its
    /// index.
    /// </summary>
    private static GameObject[] _buildings, _units;

    // Each building: its script and its menu (BuildingMenuScript offers info, upgrade and a shop by the menu's kind).
    private static readonly Type[,] BuildingScripts =
    {
        { typeof(MainBuildingScript), typeof(LocalMenuScript) },
        { typeof(BuilderHouseScript), typeof(LocalMenuScript) },
        { typeof(CitizenHouseScript), typeof(LocalMenuScript) },
        { typeof(ResourcesStorageScript), typeof(LocalMenuScript) },
        { typeof(MineScript), typeof(ResourcesProducerMenuScript) },
        { typeof(SawmillScript), typeof(ResourcesProducerMenuScript) },
        { typeof(CasernScript), typeof(ItemProducerMenuScript) },
        { typeof(ArcheryScript), typeof(ItemProducerMenuScript) },
        { typeof(HealersScript), typeof(ItemProducerMenuScript) },
        { typeof(MagicSchoolScript), typeof(ItemProducerMenuScript) },
        { typeof(ForgeScript), typeof(ItemProducerMenuScript) },
        { typeof(MagicTowerScript), typeof(ItemProducerMenuScript) },
        { typeof(GreatTempleScript), typeof(TempleLocalMenu) }
    };

    // A building is clicked by its clone's name ("Mine(Clone)"); a grade per level shows "Mine, level 1";
    // its sign (the child canvas, turned to the camera) shows the construction's time left and, on producers,
    // the collect indicator.
    public static GameObject[] Buildings()
    {
        // Reuses the cache unless its first prefab tests false, as a destroyed object does, so the
        // prefabs are rebuilt after everything is destroyed.
        if (_buildings != null && _buildings[0]) return _buildings;
        // The description text is fed through a UTF-8 stream so the XML reader can parse it.
        var descriptions = XML_Generator.DeXml(Reader(Data.Buildings));
        var types = (BuildingTypes[])Enum.GetValues(typeof(BuildingTypes));
        _buildings = new GameObject[types.Length];
        foreach (var type in types)
        {
            var prefab = Ui.Prefab(type.ToString());
            // Rows are read by the enum's numeric value, so the table must keep the enum's order:
            // Warehouse (3) gets ResourcesStorageScript and LocalMenuScript.
            var building = (BuildingScript)prefab.AddComponent(BuildingScripts[(int)type, 0]);
            var menu = (LocalMenuScript)prefab.AddComponent(BuildingScripts[(int)type, 1]);
            // One grade per name in the description: three names give Level1 to Level3, shown as
            // "Mine, level 1" and so on.
            int levels = descriptions.GetDescription(type).NamesArray.Length;
            building.BuildingGrades = new GameObject[levels];
            for (int i = 0; i < levels; i++)
            {
                building.BuildingGrades[i] = Ui.Label("Level" + (i + 1), prefab, type + ", level " + (i + 1)).gameObject;
                building.BuildingGrades[i].AddComponent<Animator>();
            }
            var sign = Ui.Make("Sign", prefab);
            sign.AddComponent<Canvas>();
            menu.BuildPanel = Ui.Panel("Construction", sign);
            menu.BuildRemainTimeText = Ui.Label("TimeLeft", menu.BuildPanel);
            sign.AddComponent<RotateToCamScript>();
            // The as-cast yields null for other scripts, so only buildings whose script is a
            // ResourcesProducerScript get a collect indicator.
            var producer = building as ResourcesProducerScript;
            if (producer)
            {
                // MineScript collects gold; any other producer collects wood.
                bool gold = producer is MineScript;
                var collect = Ui.Label(gold ? "CollectGold" : "CollectWood", sign, gold ? "Collect gold" : "Collect wood");
                collect.gameObject.SetActive(false);
                producer.ResIndicator = collect.gameObject.AddComponent<ResourcesIndicatorScript>();
                Ui.Set(producer, "_notificationId", gold ? 1 : 2); // 0 is the constructions' notification
            }
            _buildings[(int)type] = prefab;
        }
        return _buildings;
    }

    // Each unit: its data, its battle agent (the healer heals his side), its animator whose clips end with events.
    public static GameObject[] Units()
    {
        // Same cache rule as for the buildings.
        if (_units != null && _units[0]) return _units;
        var types = (UnitTypes[])Enum.GetValues(typeof(UnitTypes));
        _units = new GameObject[types.Length];
        foreach (var type in types)
        {
            var prefab = Ui.Prefab(type.ToString());
            prefab.AddComponent<UnitScript>();
            var agent = type == UnitTypes.Healer ? prefab.AddComponent<HealAgentScript>() : prefab.AddComponent<BattleAgentScript>();
            prefab.AddComponent<UnitAnimatorScript>();
            var animator = prefab.AddComponent<Animator>();
            // The Attack trigger's clip sends OnAnimEnds when it ends.
            animator.AddEvent("Attack", "OnAnimEnds");
            // Raising the Block bool sends OnAnimEnds when its clip ends; lowering it sends
            // OnBlockOut instead.
            animator.AddEvent("Block", true, "OnAnimEnds");
            animator.AddEvent("Block", false, "OnBlockOut");
            agent.ActiveMarker = Ui.Label("ActiveMarker", prefab, "turn").gameObject;
            agent.AttackMarker = Ui.Label("AttackMarker", prefab, "target").gameObject;
            // Both markers start hidden.
            agent.ActiveMarker.SetActive(false);
            agent.AttackMarker.SetActive(false);
            _units[(int)type] = prefab;
        }
        return _units;
    }

    public static Sprite[] BuildingImages() { return Arts<BuildingTypes>(""); }

    public static Sprite[] UnitImages() { return Arts<UnitTypes>(""); }

    public static Sprite[] UnitSmallImages() { return Arts<UnitTypes>("Small"); }

    public static Sprite[] ScrollSprites() { return Arts<ScrollType>("Scroll"); }

    public static Sprite[] ArmorSprites() { return Arts<ForgeItems>(""); }

    // The town's camera: the rig turns and moves over the terrain, its child camera zooms.
    public static GameObject CameraRig()
    {
        var terrain = Ui.Make("Terrain");
        terrain.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(400f, 10f, 400f));
        var rig = Ui.Make("CameraRig");
        var cam = Ui.Make("Main Camera", rig);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The offset (-40, 40, -40) with a 45° yaw and a 35° pitch points the camera diagonally
        // down at the rig's origin: atan(40 / 56.6) is about 35°.
        cam.transform.localPosition = new Vector3(-40f, 40f, -40f);
        cam.transform.localRotation = Quaternion.Euler(35f, 45f, 0f);
        var orbit = rig.AddComponent<OrbitCamScript>();
        // Private fields are set by reflection, as the inspector would set them.
        Ui.Set(orbit, "_terrain", terrain.GetComponent<MeshRenderer>());
        Ui.Set(orbit, "_movingSpeed", 10f);
        Ui.Set(orbit, "_rotationSpeed", 45f);
        Ui.Set(orbit, "_animDuration", 1f);
        return rig;
    }

    /// <summary>
    /// Enum.GetNames returns names in value order, so with suffix "Small" the Healer entry becomes
    /// "HealerSmall" at the Healer enum index.
    /// </summary>
    private static Sprite[] Arts<T>(string suffix) where T : struct, Enum
    {
        return Ui.Arts(Array.ConvertAll(Enum.GetNames(typeof(T)), name => name + suffix));
    }

    private static StreamReader Reader(TextAsset asset)
    {
        // Converts the asset's text back into bytes so it can be read as a stream.
        return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(asset.text)));
    }
}
