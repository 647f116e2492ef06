/*
 * Sets up and tracks every building in the settlement. On Awake the script registers itself as the
 * static instance and parses building descriptions from the XmlDescription text asset. It then
 * loads the saved building data from the persistent data path, or builds a default set holding
 * only the main building, and spawns a prefab for each saved entry. A runtime build goes through
 * OnBuild. OnBuild deducts the cost, spawns the prefab, adds a matching data record to
 * BuildingsData so SaveXml writes it, and starts the build timer. The requirement checks, storage
 * lookups and progress count all read the shared _buildingsList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

/// <summary>
/// Class for managing building constructions.
/// </summary>
public class BuildManagerScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awoken.
    /// </summary>
    public static BuildManagerScript Instance;

    // The xml file containing buildings descriptions.
    public TextAsset XmlDescription;
    /// <summary>
    /// Indexed by the integer value of BuildingTypes in Generate and OnBuild, so element order must
    /// follow the enum's values.
    /// </summary>
    public GameObject[] BuildingPrefabs;
    public Sprite[] BuildingImages;
    /// <summary>
    /// Full path of the save file, assigned in InitGameData and reused by SaveXml.
    /// </summary>
    private string _dataPath;

    /// <summary>
    /// Holds each BuildingScript spawned by Generate or OnBuild; every query method below scans
    /// only this list.
    /// </summary>
    private List<BuildingScript> _buildingsList = new List<BuildingScript>();
    /// <summary>
    /// Current buildings xml data.
    /// </summary>
    public XML_BuildingsDataRoot BuildingsData { get; private set; }
    /// <summary>
    /// All buildings descriptions.
    /// </summary>
    public XML_BuildingsRoot BuildingsDescriptions { get; private set; }

    /// <summary>
    /// Initialize game saved data.
    /// </summary>
    private void InitGameData()
    {
        // A missing asset is only logged, and BuildingsDescriptions is left unset for the steps
        // that follow.
        if (XmlDescription == null)
        {
            Debug.LogError("No xml for building descriptions!");
        }
        else
        {
            // The asset text is turned back into UTF-8 bytes so the description parser can read it
            // through a StreamReader.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(XmlDescription.text));
            StreamReader reader = new StreamReader(stream);
            BuildingsDescriptions = XML_Generator.DeXml(reader);
        }

        _dataPath = Application.persistentDataPath + "/Buildings data.xml";
        // With no save file, such as on a first launch, SetDefault supplies the starting data
        // instead.
        if (File.Exists(_dataPath))
        {
            BuildingsData = XML_Serializer.DeXml(_dataPath);
        }
        else
        {
            SetDefault();
        }

        // Runs after either branch, so loaded and default data are both spawned the same way.
        Generate();
    }

    private void SetDefault()
    {
        // The starting state uses level 0 of the main building: its first cost entry supplies the
        // build time, and its first population capacity becomes PlayerData.Population.
        XML_MainBuildingDescription mainBuilding = BuildingsDescriptions.GetDescription(BuildingTypes.MainBuilding) as XML_MainBuildingDescription;
        BuildCost mainBuildingCost = mainBuilding.CostsArray[0];
        PlayerData.Population = mainBuilding.PopulationCapacityArray[0];

        BuildingsData = new XML_BuildingsDataRoot();
        // The main building is recorded as resources-storage data, with zero gold and zero wood.
        BuildingsData.AddItem(new XML_ResourcesStorageData(BuildingTypes.MainBuilding.ToString(), 0, mainBuildingCost.Time, new Resources(0f, 0f)));
    }

    /// <summary>
    /// Generates buildings after initialize.
    /// </summary>
    private void Generate()
    {
        foreach(XML_BuildingData building in BuildingsData.Buildings)
        {
            BuildingTypes type = BuildingTypesConverter.GetType(building.TypeId);
            XML_BuildingDescription description = BuildingsDescriptions.GetDescription(type);
            // The spawn position comes from the type's description, not from the saved entry.
            Vector3 pos = description.Position;

            GameObject b = Instantiate(BuildingPrefabs[(int)type], pos, Quaternion.identity) as GameObject;
            _buildingsList.Add(b.GetComponent<BuildingScript>());

            // The data entry is linked to its spawned component before Estate is called on it.
            building.Inst = b.GetComponent<BuildingScript>();
            building.Estate();
        }
    }

    public void SaveXml()
    {
        XML_Serializer.SaveXml(BuildingsData, _dataPath);
    }

    /// <summary>
    /// Awake class script containing.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        InitGameData();
    }

    /// <summary>
    /// To call when build is performed.
    /// </summary>
    /// <param name="build">Building build object.</param>
    public void OnBuild(Build build)
    {
        // The cost is deducted before the prefab is spawned.
        GlobalDataScript.Instance.SubstractResources(build.Cost.Gold, build.Cost.Wood, build.Cost.Population);
        GameObject b = Instantiate(BuildingPrefabs[(int)build.Type], build.BuildPosition, Quaternion.identity) as GameObject;

        BuildingScript bs = b.GetComponent<BuildingScript>();
        _buildingsList.Add(bs);
        bs.Type = build.Type;
        bs.Level = build.Level;
        bs.BuildTime = build.Cost.Time;

        // The data record is added before StartBuild, so a save made during construction already
        // includes the new building.
        SetXmlMirror(build, bs);

        bs.StartBuild(build.Cost.Time, BuildingScript.BuildingState.Build);
        OrbitCamScript.Instance.ToObject(bs.transform);
    }

    /// <summary>
    /// Gets all warehouses.
    /// </summary>
    /// <returns>All resources storages.</returns>
    public ResourcesStorageScript[] GetResourceStorages()
    {
        // The cast inside Where relies on UnityEngine.Object's bool conversion, so only components
        // that really are ResourcesStorageScript (MainBuildingScript included, as a subclass) and
        // are not destroyed pass.
        return _buildingsList.Where(buildingScript => (buildingScript as ResourcesStorageScript)).Select(buildingScript => buildingScript as ResourcesStorageScript).ToArray();
    }

    /// <summary>
    /// Gets the building by type.
    /// </summary>
    /// <param name="type">Building type to find.</param>
    /// <returns>Building by type.</returns>
    public BuildingScript GetBuildingByType(BuildingTypes type)
    {
        // Returns the first match in spawn order, or null when no building of that type exists.
        BuildingScript building = _buildingsList.FirstOrDefault(b => b.Type == type);
        return building;
    }

    /// <summary>
    /// Checks if building is already builded (at least 1 level).
    /// </summary>
    /// <param name="req">Requirement of building and level.</param>
    public bool IsBuilded(BuildingRequirement req)
    {
        BuildingTypes type = BuildingTypesConverter.GetType(req.BuildingType);
        foreach (BuildingScript b in _buildingsList)
        {
            // Counts a building whose build timer is still running. For example, a level 2
            // building still under construction meets a level 1 or level 2 requirement.
            if (b.Type == type && b.Level >= req.Level)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if building is already completed (target level completed).
    /// </summary>
    /// <param name="req">Requirement of building and level.</param>
    public bool IsCompleted(BuildingRequirement req)
    {
        BuildingTypes type = BuildingTypesConverter.GetType(req.BuildingType);
        foreach (BuildingScript b in _buildingsList)
        {
            // A higher level always satisfies the requirement. An equal level satisfies it only
            // once BuildTime has dropped to zero. For example, a level 2 building with BuildTime
            // 30 fails a level 2 requirement but passes a level 1 requirement.
            if (b.Type == type && b.Level > req.Level)
            {
                return true;
            }
            else if (b.Type == type && b.Level == req.Level && b.BuildTime <= 0f)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks if this building can be built (all requirements are ready)
    /// </summary>
    /// <param name="req">Requirement of building and level.</param>
    public bool CanBuild(BuildingRequirement req)
    {
        XML_BuildingDescription description = BuildingsDescriptions.GetDescription(BuildingTypesConverter.GetType(req.BuildingType));
        // The requirement row is picked by the requested level, and each entry is tested with
        // IsBuilded. An empty row makes All return true.
        return description.Requirements2DArray[req.Level].All(IsBuilded);
    }

    public BuildingTypes[] GetAvailableBuildings()
    {
        List<BuildingTypes> buildings = new List<BuildingTypes>();
        foreach(XML_BuildingDescription description in BuildingsDescriptions.Buildings)
        {
            // Level 0 matches any existing building of the type, so the result lists types with no
            // instance in _buildingsList yet.
            if(!IsBuilded(new BuildingRequirement(description.TypeId, 0)))
            {
                buildings.Add(BuildingTypesConverter.GetType(description.TypeId));
            }
        }

        return buildings.ToArray();
    }

    /// <summary>
    /// Creates the saved-data record subclass that fits the building type, with default contents,
    /// and links it to the live component through Inst.
    /// </summary>
    private void SetXmlMirror(Build build, BuildingScript building)
    {
        BuildingTypes type = build.Type;
        int level = build.Level;

        if (type == BuildingTypes.BuilderHouse || type == BuildingTypes.CitizenHouse)
        {
            XML_BuildingData data = new XML_BuildingData(type.ToString(), level, build.Cost.Time)
            {
                Inst = building
            };
            BuildingsData.AddItem(data);
            return;
        }

        if (type == BuildingTypes.Warehouse)
        {
            XML_ResourcesStorageData data = new XML_ResourcesStorageData(type.ToString(), level, build.Cost.Time, new Resources(0f, 0f))
            {
                Inst = building
            };
            BuildingsData.AddItem(data);
            return;
        }

        if (type == BuildingTypes.Mine || type == BuildingTypes.Sawmill)
        {
            XML_ResourcesProducerData data = new XML_ResourcesProducerData(type.ToString(), level, build.Cost.Time, 0, 0f)
            {
                Inst = building
            };
            BuildingsData.AddItem(data);
            return;
        }

        if (type == BuildingTypes.Casern || type == BuildingTypes.MagicSchool || type == BuildingTypes.Archery
            || type == BuildingTypes.Healers || type == BuildingTypes.Forge || type == BuildingTypes.MagicTower)
        {
            XML_ItemsProducerData data = new XML_ItemsProducerData(type.ToString(), level, build.Cost.Time, new Order[] { })
            {
                Inst = building
            };
            BuildingsData.AddItem(data);
            return;
        }

        if (type == BuildingTypes.GreatTemple)
        {
            XML_GreatTempleData data = new XML_GreatTempleData(type.ToString(), level, build.Cost.Time, 0f)
            {
                Inst = building
            };
            BuildingsData.AddItem(data);
            return;
        }

        // Types outside the branches above, MainBuilding among them, are only logged and get no
        // data record.
        Debug.LogError(string.Format("Something wrong with type {0} on build.", type));
    }

    /// <summary>
    /// Called when app application resumed.
    /// </summary>
    public void OnResume()
    {
        foreach(BuildingScript building in _buildingsList)
        {
            // Each building catches up on construction progress made while the app was away.
            building.CalculateOfflineBuild();
        }
    }

    public int GetBuildsInProgress()
    {
        // A building counts as in progress while its BuildTime is above zero.
        return _buildingsList.Count(b => b.BuildTime > 0f);
    }
}
