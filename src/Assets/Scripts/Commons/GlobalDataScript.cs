/*
 * Persistent singleton that owns the player's economy. It parses equipment descriptions and totals
 * gold and wood from the reward pools plus the resource storages. It also checks build and hire
 * costs. Population, crystals, scroll counts and armor counts live in PlayerData and are read and
 * written through here. Every resource change ends in RecalculateResources, which refreshes the
 * cached Gold and Wood and the UI. On pause, on destroy and before scene switches, it saves
 * building and unit data, records the exit time and schedules notifications for unfinished
 * buildings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalDataScript : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake; other scripts reach the economy through this field.
    /// </summary>
    public static GlobalDataScript Instance;
    public TextAsset XmlEquipmentDescription;
    public TextAsset XmlBuildingDescription;
    public XML_EquipmentRoot EquipmentDescriptions;
    public Sprite[] ScrollSprites;
    public Sprite[] ArmorSprites;

    private void InitGameData()
    {
        if(XmlEquipmentDescription == null)
        {
            Debug.LogError("No xml for equipment descriptions!");
            return;
        }

        // The text asset is wrapped in a UTF-8 stream because the parser takes a StreamReader.
        var ms = new MemoryStream(Encoding.UTF8.GetBytes(XmlEquipmentDescription.text));
        var reader = new StreamReader(ms);
        EquipmentDescriptions = XML_Generator.DeXmlEquipments(reader);
    }

    /// <summary>
    /// Cached total that only RecalculateResources refreshes.
    /// </summary>
    public float Gold { get; private set; }

    /// <summary>
    /// Summed over all resource storages on every read rather than cached.
    /// </summary>
    public float GlobalCapacity
    {
        get
        {
            var storages = BuildManagerScript.Instance.GetResourceStorages();
            var result = storages.Sum(storage => storage.Capacity);
            return result;
        }
    }

    public float Wood { get; private set; }

    public int Population
    { 
        get { return PlayerData.Population; }
        private set { PlayerData.Population = value; }
    }

    public void AddPopulation(int population)
    {
        Population += population;
        RecalculateResources();
    }

    public int Crystals
    {
        get { return PlayerData.Crystals; }
        private set { PlayerData.Crystals = value; }
    }

    public void AddCrystals(int count)
    {
        Crystals += count;
        RecalculateResources();
    }

    public static int CalculateCrystals(float timeSec)
    {
        // Rounds up once per started 300 seconds: 0 gives 0, 300 gives 1, 301 gives 2.
        var result = Mathf.CeilToInt(timeSec/300);
        return result;
    }

    public bool CanBuild(BuildCost cost)
    {
        // Each resource in the cost has to be covered; Time is not compared.
        var result = (cost.Gold <= Gold) && (cost.Wood <= Wood) && (cost.Population <= Population) &&
                     (cost.Crystals <= Crystals);
        return result;
    }

    public bool CanHire(string[] requiredItems)
    {
        // An empty list passes, but an unknown id or an item with zero stock fails the whole
        // check.
        foreach (string itemId in requiredItems)
        {
            var descr = EquipmentDescriptions.GetDescription(itemId);


            // The description's class decides whether the id is counted as a scroll or as armor.
            if (descr is XML_MagicScroll)
            {
                var scrollType = ScrollTypeConverter.GetType(itemId);
                if (scrollType == null) return false;

                var count = GetScrollCount(scrollType.Value);
                if (count <= 0) return false;
            }
            else
            {
                var armorType = ArmorTypeConverter.GetType(itemId);
                if (armorType == null) return false;

                var count = GetArmorCount(armorType.Value);
                if (count <= 0) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts from the reward pools, adds what each storage holds, then stores the totals and
    /// notifies the UI.
    /// </summary>
    public void RecalculateResources()
    {
        float gold = PlayerData.RewardGold;
        float wood = PlayerData.RewardWood;

        var storages = BuildManagerScript.Instance.GetResourceStorages();
        foreach (var resourcesStorageScript in storages)
        {
            gold += resourcesStorageScript.Gold;
            wood += resourcesStorageScript.Wood;
        }

        Gold = gold;
        Wood = wood;

        UIManagerScript.Instance.OnResourcesUpdates();

    }

    /// <summary>
    /// Each storage receives the amounts by reference and may take part of them; whatever remains
    /// after the loop goes to the reward pools.
    /// </summary>
    public void AddResources(float gold, float wood)
    {
        if (BuildManagerScript.Instance.GetResourceStorages().Any())
        {
            var storages = BuildManagerScript.Instance.GetResourceStorages();

            foreach (ResourcesStorageScript resourcesStorageScript in storages)
            {
                resourcesStorageScript.AddResources(ref gold, ref wood);
                // Stops early once both amounts are used up.
                if (gold == 0 && wood == 0) break;
            }
        }
        // Leftovers are truncated to whole units, so 30.7 gold left over adds 30.
        PlayerData.RewardGold += (int) gold;
        PlayerData.RewardWood += (int) wood;

        RecalculateResources();
    }

    /// <summary>
    /// Spends the reward pools first and then the storages. For example, with RewardGold at 50 and
    /// a cost of 80, the pool is emptied and the storages are asked for the remaining 30.
    /// </summary>
    public void SubstractResources(float gold, float wood = 0)
    {
        if (PlayerData.RewardGold >= gold)
        {
            // When the pool covers the cost, a fractional cost is truncated before it is
            // subtracted.
            PlayerData.RewardGold -= (int) gold;
            gold = 0;
        }
        else
        {
            var newGold = gold - PlayerData.RewardGold;
            PlayerData.RewardGold = 0;
            gold = newGold;
        }

        if (PlayerData.RewardWood >= wood)
        {
            PlayerData.RewardWood -= (int) wood;
            wood = 0;
        }
        else
        {
            var newWood = wood - PlayerData.RewardWood;
            PlayerData.RewardWood = 0;
            wood = newWood;
        }

        var storages = BuildManagerScript.Instance.GetResourceStorages();

        foreach (ResourcesStorageScript resourcesStorageScript in storages)
        {
            resourcesStorageScript.SubstractResources(ref gold, ref wood);
            if(gold == 0 && wood == 0) break;
        }

        RecalculateResources();

    }

    /// <summary>
    /// Deducts population, then hands gold and wood to the two-argument overload.
    /// </summary>
    public void SubstractResources(float gold, float wood, int population)
    {
        Population -= population;
        SubstractResources(gold, wood);
    }

    /// <summary>
    /// Deducts crystals, then chains to the population overload.
    /// </summary>
    public void SubstractResources(float gold, float wood, int population, int crystals)
    {
        Crystals -= crystals;
        SubstractResources(gold, wood, population);
    }
    
    public int GetArmorCount(ForgeItems type)
    {
        return PlayerData.GetArmorCount(type);
    }

    public void SetArmorCount(ForgeItems type, int count)
    {
        PlayerData.SetArmorCount(type, count);
    }

    public int GetScrollCount(ScrollType type)
    {
        return PlayerData.GetScrollCount(type);
    }

    public void SetScrollCount(ScrollType type, int count)
    {
        PlayerData.SetScrollCount(type, count);
    }

    public float ArmorClass { get; set; }

    public int BuildersCount
    {
        get
        {
            var bh = BuildManagerScript.Instance.GetBuildingByType(BuildingTypes.BuilderHouse);
            // Without a builder house one builder is available; a house at level 2 gives 3.
            if (!bh) return 1;
            return bh.Level + 1;
        }
    }

    public int BuildsInProgress
    {
        get { return BuildManagerScript.Instance.GetBuildsInProgress(); }
    }

    public bool IsBuildersAvailable
    {
        get
        {
            // A tutorial number above zero lifts the builder limit entirely.
            if (TutorialManagerScript.Number > 0) return true;
            return BuildsInProgress < BuildersCount;
        }
    }

    private void Awake()
    {
        // Keeps the first instance alive across scenes and destroys any later copy.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // Entry time is stored as whole seconds counted from DateTime's tick origin, the same
            // unit used for LastExit.
            Timer.EnterTime = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);
            InitGameData();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Start runs after the Awake calls of objects in the scene, so the other managers' Instance
    /// fields are in use here.
    /// </summary>
    private void Start()
    {
        RecalculateResources();
        UIManagerScript.Instance.UpdateBuildersIndicator();
        NotificationManager.CancelAll();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background saves state, records the exit time and schedules one
        // notification per long build; coming back cancels them and calls BuildManagerScript's
        // OnResume.
        if (pauseStatus)
        {
            Dump();
            Timer.LastExit = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);

            var buildings = GetBuildingInProgress();

            foreach (BuildNotificationInfo building in buildings)
            {
                CreateBuildingNotification(building);
            }
        }
        else
        {
            Timer.EnterTime = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);
            NotificationManager.CancelAll();
            BuildManagerScript.Instance.OnResume();
        }
    }

    private void OnDestroy()
    {
        // Only the live singleton saves and schedules; destroyed duplicates skip this.
        if (Instance == this)
        {
            Dump();
            Timer.LastExit = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);

            var buildings = GetBuildingInProgress();

            foreach (BuildNotificationInfo building in buildings)
            {
                CreateBuildingNotification(building);
            }
        }
    }

    private void OnLevelWasLoaded(int level)
    {
        // Only scene build index 1 resets the entry time and refreshes resources and the builders
        // indicator.
        if (level == 1)
        {
            Timer.EnterTime = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);

            RecalculateResources();
            UIManagerScript.Instance.UpdateBuildersIndicator();
            
        }
    }

    /// <summary>
    /// Saves data and records the exit time before the scene switch is requested.
    /// </summary>
    public void LoadBattlefield()
    {
        Dump();
        Timer.LastExit = (int) (DateTime.Now.Ticks/TimeSpan.TicksPerSecond);

        SceneManager.LoadScene("Battlefield");
    }

    public void LoadMenu()
    {
        Dump();
        Timer.LastExit = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond);

        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Refreshes and saves building data, then unit data; both managers have to exist when this
    /// runs.
    /// </summary>
    private void Dump()
    {
        BuildManagerScript.Instance.BuildingsData.UpdateAll();
        BuildManagerScript.Instance.SaveXml();
        UnitsManagerScript.Instance.UnitsData.UpdateAll();
        UnitsManagerScript.Instance.SaveXml();
    }

    /// <summary>
    /// Reads building state back from the saved file instead of from live objects, and returns an
    /// empty list when that file is absent.
    /// </summary>
    private List<BuildNotificationInfo> GetBuildingInProgress()
    {
        var notifList = new List<BuildNotificationInfo>();

        XML_BuildingsDataRoot buildData;
        var dataPath = Application.persistentDataPath;
        var filePath = dataPath + "/Buildings data.xml";
        if (File.Exists(filePath))
        {
            buildData = XML_Serializer.DeXml(filePath);
        }
        else
        {
            return notifList;
        }

        var ms = new MemoryStream(Encoding.UTF8.GetBytes(XmlBuildingDescription.text));
        var reader = new StreamReader(ms);
        var buildDesc = XML_Generator.DeXml(reader);

        foreach (XML_BuildingData buildingData in buildData.Buildings)
        {
            // Builds with 5 seconds or less remaining get no notification.
            if (buildingData.BuildingTime > 5)
            {
                var descr = buildDesc.GetDescription(BuildingTypesConverter.GetType(buildingData.TypeId));
                // NamesArray is indexed by building level, so each level needs a name entry.
                var name = LocalizationManager.GetText(descr.NamesArray[buildingData.Level]);

                var notif = new BuildNotificationInfo(name, buildingData.BuildingTime);

                notifList.Add(notif);
            }
        }

        return notifList;
    }

    private void CreateBuildingNotification(BuildNotificationInfo building)
    {
        var title = LocalizationManager.GetText("BuildingNotificationName");
        var description = building.Name;
        var secs = (int) building.BuildTime;
        var notif = new Notification(title, description);
        // Fires BuildTime seconds from now, truncated to whole seconds.
        NotificationManager.ShowNotification(0, notif, DateTime.Now.AddSeconds(secs), -1);
    }
}
