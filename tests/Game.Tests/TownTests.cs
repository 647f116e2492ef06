/*
 * Plays the menu and the town through console commands and checks the "look" dump together with
 * the live singletons. Open writes a save with the quests finished and enters MainScene. Shown
 * reads one value at a path, Item finds a shop entry's path by its label, and Menu and Buy click
 * through a building's menu or the build list. Other tests move the clock (waits, pause and
 * resume, LastExitTime) or the environment (editor flag, LANG) and put it back.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The menu and the town, played through the example's scenes as the README starts them.
public class TownTests
{
    /// <summary>
    /// Short names for the two building states the tests set and compare.
    /// </summary>
    private const BuildingScript.BuildingState Normal = BuildingScript.BuildingState.Normal, Upgrade = BuildingScript.BuildingState.UpgradeInProgress;

    private static GlobalDataScript Global => GlobalDataScript.Instance;

    /// <summary>
    /// Returns null when no building of that type exists, which the refusal tests rely on.
    /// </summary>
    private static BuildingScript Building(BuildingTypes type) => BuildManagerScript.Instance.GetBuildingByType(type);

    // Timer's clock: DateTime.Now in seconds, as an int.
    private static int Now => (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond);

    // A saved town with the quests done, opened from the menu.
    private static Play Open(XML_BuildingsDataRoot town, XML_UnitsDataRoot units = null, params (string, int)[] prefs)
    {
        // The TutorialNumber -1 pref is appended after the caller's prefs, so it is set last and
        // overrides any TutorialNumber the caller passed.
        return Play.Start(town, units, prefs.Append(("TutorialNumber", -1)).ToArray());
    }

    /// <summary>
    /// The suffix that look adds to a line drawn in red.
    /// </summary>
    private const string Red = " [color 1.00 0.00 0.00]";

    // The text `look` shows at a path (or its end), without its red mark, else null.
    private static string Shown(string look, string path)
    {
        foreach (var line in look.Split('\n'))
        {
            int i = line.IndexOf(": ", StringComparison.Ordinal);
            // The path must be the whole label or end after a slash, so "Gold" matches
            // "TopBar/Gold" but not "TopBar/RewardGold". i > 0 skips lines that begin with the
            // separator.
            if (i > 0 && (line[..i] == path || line[..i].EndsWith("/" + path))) return line[(i + 2)..].Replace(Red, "");
        }
        return null;
    }

    // The path of the shop item whose label is shown.
    private static string Item(string look, string label) =>
        Regex.Match(look, @"(\S+)/ItemLabel: " + Regex.Escape(label) + "\n").Groups[1].Value;

    // Clicks a building, then its menu button with the icon (InfoIcon, UpgradeIcon, ShopIcon).
    private static string Menu(Play p, string building, string icon)
    {
        var look = p.Do("click " + building, "look");
        // Finds the menu button whose sprite is the icon. The optional #n keeps a numbered clone's
        // full name so the click hits the right one.
        var button = Regex.Match(look, @"(\S+MenuItem\(Clone\)(#\d+)?) \[sprite " + icon + "]").Groups[1].Value;
        return p.Do("click \"" + button + "\"", "look");
    }

    private static string Buy(Play p, string label)
    {
        // Opens the build list, finds the entry by its label and clicks its buy button. Returns
        // the look after the click.
        var item = Item(p.Do("click BuildButton", "look"), label);
        return p.Do("click \"" + item + "/BuyButton\"", "look");
    }

    [Fact]
    public void MenuOpensTheTownAndSettingsAndExits()
    {
        // A Play with no save folder given starts at the menu with a fresh save.
        using var p = new Play();
        var settings = p.Do("click Settings", "look");
        Assert.Contains("SettingsPanel/SoundSlider", settings);
        Assert.DoesNotContain("MainPanel/Play", settings);
        Assert.Contains("MainPanel/Play [button]", p.Do("click CloseSettings", "look"));
        var town = p.Do("click Play", "wait 1", "look");
        Assert.StartsWith("Scene: MainScene", town);
        Assert.Contains("MainBuilding(Clone)/Level1", town); // a new game starts with the main building
        Assert.Contains("MainPanel/Exit [button]", p.Do("click MenuButton", "wait 1", "look"));
        p.Do("click Exit");
        // Exit leaves only the menu scene line in the dump.
        Assert.Equal("Scene: Menu", p.Look());
    }

    [Fact]
    public void SoundAndMusicVolumesAreSetPlayedAndKept()
    {
        using var p = new Play();
        // The sound button toggles the volume: the first click gives 0 and the second gives 1.
        Assert.Contains("SoundSlider [slider 0.00]", p.Do("click Settings", "click SoundButton", "look"));
        Assert.Contains("MusicSlider [slider 0.00]", p.Do("click MusicButton", "look"));
        Assert.Contains("SoundSlider [slider 1.00]", p.Do("click SoundButton", "look"));
        p.Do("slide SoundSlider 0.3", "slide MusicSlider 0.4", "click CloseSettings", "click Play", "wait 1", "click BuildButton");
        Assert.True(p.Logged("Sound: Play TownMusic volume 0.4"));
        Assert.True(p.Logged("Sound: Play ButtonClick volume 0.3"));
        p.Do("click MenuButton", "wait 1");
        Assert.True(p.Logged("Sound: Play MenuMusic volume 0.4"));
        // Quitting writes the settings. The second Play reuses the same save folder to check they
        // were kept.
        p.Do("quit");

        using var again = new Play(p.SaveDir);
        var settings = again.Do("click Settings", "look");
        Assert.Contains("SoundSlider [slider 0.30]", settings);
        Assert.Contains("MusicSlider [slider 0.40]", settings);
    }

    [Fact]
    public void SavedTownComesBackWithTimeAwayCounted()
    {
        var town = Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Mine, 0));
        ((XML_ResourcesStorageData)town.Buildings[0]).ResourcesCount = new Resources(1200f, 300f);
        town.AddItem(new XML_BuildingData("CitizenHouse", 0, 600f));
        town.AddItem(new XML_GreatTempleData("GreatTemple", 0, 0f, 86000f) { State = Normal });
        // The player was away for 3600 s. The citizen house needed 600 s, and the temple's timer
        // was 400 s short of a day.
        using var p = Open(town, Play.Units(Play.Unit(UnitTypes.Militia, 1, 30)), ("RewardGold", 500), ("Population", 7), ("Crystals", 12), ("LastExitTime", Now - 3600));

        var look = p.Look();
        // 1200 stored in the main building plus 500 RewardGold gives 1700.
        Assert.Equal("1700", Shown(look, "TopBar/Gold"));
        Assert.Equal("300", Shown(look, "TopBar/Wood"));
        // The house finished while the player was away and adds 10 to the saved 7.
        Assert.Equal("17", Shown(look, "TopBar/Population")); // the citizen house was finished while away
        Assert.Equal("13", Shown(look, "TopBar/Crystals"));   // the temple's crystal of the day
        Assert.Equal("0/1", Shown(look, "TopBar/Builders"));
        // An hour at 0.5 gold per second would be 1800, but the mine holds at most 300.
        Assert.Equal(300f, ((ResourcesProducerScript)Building(BuildingTypes.Mine)).ResourceCount);
        // 86000 + 3600 - 86400 = 3200 s, plus the few seconds the run itself takes.
        Assert.InRange(((GreatTempleScript)Building(BuildingTypes.GreatTemple)).CrystalTimer, 3200f, 3210f);
        Assert.Equal(UnitTypes.Militia, UnitsManagerScript.Instance.GetAllUnits().Single().TypeId);
    }

    [Fact]
    public void PauseSavesAndNotifiesResumeAndStartCancel()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Mine, 0)), null, ("RewardGold", 5000), ("RewardWood", 5000));
        Buy(p, "Citizen house");
        // Five seconds into the house's construction the game pauses, which saves and schedules
        // notifications.
        p.Do("wait 5", "pause");
        Assert.Contains(NotificationManager.Scheduled, n => n.Id == 0 && n.Notification.Text == "Citizen house");
        var saved = XML_Serializer.DeXml(p.SaveDir + "/Buildings data.xml").Buildings.Single(b => b.TypeId == "CitizenHouse");
        // A build of about 30 s, minus the 5 s waited, leaves about 25 s in the save.
        Assert.InRange(saved.BuildingTime, 20f, 26f);

        p.Do("resume");
        // Resuming cancels the scheduled notifications. Quitting schedules them again, together
        // with the mine's notification.
        Assert.Empty(NotificationManager.Scheduled);
        p.Do("quit");
        Assert.Contains(NotificationManager.Scheduled, n => n.Id == 0);
        Assert.Contains(NotificationManager.Scheduled, n => n.Id == 1 && n.Notification.Title.StartsWith("Gold mine"));

        using var again = new Play(p.SaveDir);
        again.Do("click Play", "wait 1");
        // The next start cancels all notifications and also the one with id 1.
        Assert.True(again.Logged("Notifications cancelled (all)"));
        Assert.True(again.Logged("Notification cancelled #1"));
    }

    [Fact]
    public void BuildListsCostsAndRequirementsThenBuildsACitizenHouse()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1)), null, ("RewardGold", 5000), ("RewardWood", 5000), ("Population", 3));
        var list = p.Do("click BuildButton", "look");
        var house = Item(list, "Citizen house");
        Assert.Equal("200", Shown(list, house + "/Cost/Resource(Clone)#1/ResourceText"));
        // Barracks has an unmet requirement, so it shows a blocker instead of a buy option.
        Assert.Equal("Requires", Shown(list, Item(list, "Barracks") + "/Blocker"));
        // The main building's next level is upgraded from its own menu, not bought from this list.
        Assert.DoesNotContain("Stone town hall", list);
        Assert.Equal("Home for 10 citizens.", Shown(p.Do("click \"" + house + "/InfoButton\"", "look"), house + "/Info"));
        // The first click closes the info panel opened above, then the buy follows.
        p.Do("click \"" + house + "/InfoButton\"", "click \"" + house + "/BuyButton\"");

        var look = p.Do("wait 2", "look");
        // 5000 - 200 = 4800, and the build takes the only builder.
        Assert.Equal("4800", Shown(look, "TopBar/Gold"));
        Assert.Equal("1/1", Shown(look, "TopBar/Builders"));
        Assert.Equal("27 s", Shown(look, "CitizenHouse(Clone)/Sign/Construction/TimeLeft"));
        var target = Building(BuildingTypes.CitizenHouse).transform.position;
        Assert.Equal(target.x, OrbitCamScript.Instance.transform.position.x, 2);
        // The camera rig moves onto the new house, 15 units behind it along z.
        Assert.Equal(target.z + 15, OrbitCamScript.Instance.transform.position.z, 2);

        look = p.Do("wait 29", "look");
        Assert.Null(Shown(look, "CitizenHouse(Clone)/Sign/Construction/TimeLeft"));
        // The house is finished: 3 + 10 = 13 citizens, and the builder is free again.
        Assert.Equal("13", Shown(look, "TopBar/Population"));
        Assert.Equal("0/1", Shown(look, "TopBar/Builders"));
    }

    [Fact]
    public void MenuInfoAndUpgradeRaiseTheMainBuilding()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 0), (BuildingTypes.Warehouse, 0)), null, ("RewardGold", 3000), ("RewardWood", 3000), ("Population", 2));
        var info = Menu(p, "MainBuilding(Clone)", "InfoIcon");
        Assert.Equal("Town hall", Shown(info, "InfoBuildingName"));
        Assert.Equal("STONE TOWN HALL", Shown(info, "InfoNextName"));
        var upgrade = Menu(p, "MainBuilding(Clone)", "UpgradeIcon");
        Assert.Equal("2000", Shown(upgrade, "UpgradeCost/Resource(Clone)#1/ResourceText"));
        Assert.Equal("Warehouse", Shown(upgrade, "UpgradeRequirements/Requirement(Clone)/RequirementText"));
        Assert.Contains("UpgradeBuilding [button]", upgrade);

        // The upgrade takes about 60 s, so 61 s of waiting covers it.
        p.Do("click UpgradeBuilding", "wait 61");
        Assert.Equal(1, Building(BuildingTypes.MainBuilding).Level);
        // The level-1 main building adds 5 to the saved population of 2. The upgrade also sets the
        // armour class to 1.
        Assert.Equal(7, Global.Population);
        Assert.Equal(1f, Global.ArmorClass);
        // 3000 - 2000 = 1000.
        Assert.Equal("1000", Shown(p.Look(), "TopBar/Gold"));
    }

    [Fact]
    public void CrystalsFinishAConstruction()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1)), null, ("RewardGold", 5000), ("RewardWood", 5000));
        Buy(p, "Citizen house");
        var panel = p.Do("click CitizenHouse(Clone)", "look");
        Assert.Equal("Citizen house", Shown(panel, "AccelerationBuilding"));
        Assert.Equal("1", Shown(panel, "AccelerationCrystals"));
        p.Do("click Accelerate");
        Assert.Equal(Normal, Building(BuildingTypes.CitizenHouse).State);
        // One crystal spent out of 30, and the finished house adds its 10 citizens to 0.
        Assert.Equal(29, Global.Crystals);
        Assert.Equal(10, Global.Population);
    }

    [Fact]
    public void MineProducesIsCollectedAndBoosted()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Mine, 0)), null, ("RewardGold", 100));
        // At 0.5 gold per second, 55 s gives 27.5, under the 30 at which the collect sign appears.
        // 60 s gives 30.
        Assert.Null(Shown(p.Do("wait 55", "look"), "CollectGold"));
        Assert.Equal("Collect gold", Shown(p.Do("wait 5", "look"), "Mine(Clone)/Sign/CollectGold"));
        var menu = p.Do("click Mine(Clone)", "look");
        Assert.Equal("30/300", Shown(menu, "ProducedText"));
        p.Do("click Gather");
        // Gathering moves the mine's 30 into the main building; a tick during the command may add
        // a little more.
        Assert.InRange(((ResourcesStorageScript)Building(BuildingTypes.MainBuilding)).Gold, 30f, 31f);

        menu = p.Do("click Mine(Clone)", "click Boost", "look");
        // The boost costs 15 of the 30 crystals and runs for a day.
        Assert.Equal("15", Shown(menu, "TopBar/Crystals"));
        Assert.Equal("23:59:59", Shown(menu, "BoostTimeLeft"));
        var mine = (ResourcesProducerScript)Building(BuildingTypes.Mine);
        p.Do("wait 10");
        Assert.InRange(mine.ResourceCount, 9.5f, 10.5f); // a second's gold is 0.5, doubled
    }

    [Fact]
    public void HireAMilitiamanAndASquireWithHisItems()
    {
        // The casern is level 1. The player has one sword and one breastplate, which a squire
        // consumes.
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Casern, 1)), null,
            ("RewardGold", 1000), ("Population", 5), ("OneHandedSword", 1), ("LeatherBreastplate", 1));
        var shop = Menu(p, "Casern(Clone)", "ShopIcon");
        var militia = Item(shop, "Militiaman");
        var squire = Item(shop, "Squire");
        Assert.Equal("50", Shown(shop, militia + "/Cost/Resource(Clone)#1/ResourceText"));
        Assert.Equal("150", Shown(shop, squire + "/Cost/Resource(Clone)#1/ResourceText"));

        var look = p.Do("click \"" + squire + "/BuyButton\"", "click \"" + militia + "/BuyButton\"", "wait 10", "look");
        Assert.Equal("1", Shown(look, squire + "/Progress/Orders"));
        Assert.Contains(squire + "/Progress [fill 0.6", look);
        // 1000 - 150 - 50 = 800. Each hire also takes one citizen: 5 - 2 = 3.
        Assert.Equal("800", Shown(look, "TopBar/Gold"));
        Assert.Equal("3", Shown(look, "TopBar/Population"));
        // The squire's sword is taken when the order is placed, but no unit exists until its order
        // completes.
        Assert.Equal(0, Global.GetArmorCount(ForgeItems.OneHandedSword));
        Assert.Empty(UnitsManagerScript.Instance.GetAllUnits());

        p.Do("wait 21");
        // Orders complete one at a time: the squire after about 31 s, then the militia after 15 s
        // more.
        Assert.Equal(new[] { UnitTypes.Squire }, UnitsManagerScript.Instance.GetAllUnits().Select(u => u.TypeId));
        p.Do("wait 15");
        Assert.Equal(2, UnitsManagerScript.Instance.GetAllUnits().Count);
        p.Do("click CloseHire");
        shop = Menu(p, "Casern(Clone)", "ShopIcon");
        // The squire's items were used, so he is now blocked for want of items.
        Assert.Equal("Requires items", Shown(shop, Item(shop, "Squire") + "/Blocker"));
    }

    [Fact]
    public void ForgeAndMagicTowerMakeTheirItems()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Forge, 0), (BuildingTypes.MagicTower, 0)), null,
            ("RewardGold", 1000), ("RewardWood", 1000));
        var forge = Menu(p, "Forge(Clone)", "ShopIcon");
        Assert.Equal("200", Shown(forge, Item(forge, "One-handed sword") + "/Cost/Resource(Clone)#1/ResourceText"));
        p.Do("click \"" + Item(forge, "One-handed sword") + "/BuyButton\"", "click CloseEquipment");
        var tower = Menu(p, "MagicTower(Clone)", "ShopIcon");
        p.Do("click \"" + Item(tower, "Stone skin") + "/BuyButton\"", "wait 15");
        Assert.Equal(0, Global.GetArmorCount(ForgeItems.OneHandedSword));
        // Neither item is made after 15 s; both are made after 21 s.
        Assert.Equal(0, Global.GetScrollCount(ScrollType.StoneSkin));
        p.Do("wait 6");
        Assert.Equal(1, Global.GetArmorCount(ForgeItems.OneHandedSword));
        Assert.Equal(1, Global.GetScrollCount(ScrollType.StoneSkin));
        // 1000 - 200 for the sword leaves 800, so the scroll's gold price is the remaining 100.
        Assert.Equal("700", Shown(p.Look(), "TopBar/Gold"));

        // A cost marked red is white again once the resources have come and a purchase updates the list.
        using var q = Open(Play.Town((BuildingTypes.MainBuilding, 2), (BuildingTypes.Forge, 0)), null, ("RewardGold", 350), ("RewardWood", 120));
        forge = Menu(q, "Forge(Clone)", "ShopIcon");
        // The breastplate's second cost of 150 is red because only 120 wood is held.
        Assert.Contains(Item(forge, "Leather breastplate") + "/Cost/Resource(Clone)#2/ResourceText: 150" + Red, forge);
        Global.AddResources(0, 5000);  // as the rate panel's reward comes
        // Buying refreshes the list, and with the wood added no cost is marked red.
        Assert.DoesNotContain(Red, q.Do("click \"" + Item(forge, "One-handed sword") + "/BuyButton\"", "look"));
    }

    [Fact]
    public void CameraMovesTurnsAndZoomsByKeysAndTouchesAndGoesHome()
    {
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 1)));
        var rig = OrbitCamScript.Instance.transform;
        var cam = Camera.main.transform;
        // The rig's position and rotation and the camera's local position, compared again after
        // CameraHome.
        var home = (rig.position, rig.rotation, cam.localPosition);
        try
        {
            // Keyboard control is only active with the editor flag set. The finally block clears
            // it so no later run inherits the flag.
            Application.SetEditor(true);
            // W moves the rig, Q turns it and R zooms the camera, each held for 1 s.
            p.Do("key W 1");
            Assert.NotEqual(home.position, rig.position);
            p.Do("key Q 1");
            Assert.NotEqual(home.rotation, rig.rotation);
            p.Do("key R 1");
            Assert.NotEqual(home.localPosition, cam.localPosition);
        }
        finally { Application.SetEditor(false); }
        p.Do("click CameraHome", "wait 1.5");
        // After 1.5 s CameraHome has restored all three values exactly.
        Assert.Equal(home, (rig.position, rig.rotation, cam.localPosition));

        p.Do("touch move 5 0 1");
        Assert.NotEqual(home.position, rig.position);
        p.Do("touch rotate 5 1");
        Assert.NotEqual(home.rotation, rig.rotation);
        var main = Building(BuildingTypes.MainBuilding).transform;
        // The building's sign turns to match the rig's rotation while the building itself stays
        // unrotated.
        Assert.Equal((rig.rotation, Quaternion.identity), (main.GetComponentInChildren<RotateToCamScript>().transform.rotation, main.rotation));
        p.Do("touch zoom 5 1");
        Assert.NotEqual(home.localPosition, cam.localPosition);
    }

    [Fact]
    public void TextsAreRussianWhereTheSystemIsRussian()
    {
        // LANG is process-wide; tests run one at a time (DisableTestParallelization), and the old
        // value is restored in finally.
        var lang = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
        try
        {
            using var p = new Play();
            var look = p.Do("click Play", "wait 1", "look");
            Assert.StartsWith("Добро пожаловать", Shown(look, "TutorialText"));
            look = p.Do("click TutorialOk", "click BuildButton", "look");
            Assert.Equal("Строительство", Shown(look, "BuildPanelTitle"));
            Assert.NotEmpty(Item(look, "Жилой дом"));
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); }
    }

    [Fact]
    public void CrystalsQuestStepsAndRatingAreReported()
    {
        // The rate panel shows at quest 10, and the mine is there for a crystal-paid boost.
        using var p = Play.Start(Play.Town((BuildingTypes.MainBuilding, 2), (BuildingTypes.Mine, 0)), null, ("TutorialNumber", 10), ("TutorialStep", 1));
        p.Do("click Rate");
        Assert.True(p.Logged("Metrica: RateEvent"));
        Assert.True(p.Logged("Metrica: TutorialEvent 10 1"));
        p.Do("click Mine(Clone)", "click Boost");
        // Boosting reports 15 crystals spent.
        Assert.True(p.Logged("Metrica: CrystalsEvent False 15"));
    }

    // The rules the jobs rest on.

    [Fact]
    public void BuildersLimitHoldsUntilTheBuilderHouseAddsOne()
    {
        var town = Play.Town((BuildingTypes.MainBuilding, 1), (BuildingTypes.Mine, 0));
        // The builder house is under construction with 5 s left and occupies the only builder.
        town.AddItem(new XML_BuildingData("BuilderHouse", 0, 5f) { State = Upgrade });
        using var p = Open(town, null, ("RewardGold", 5000), ("RewardWood", 5000));
        Assert.Equal("1/1", Shown(Buy(p, "Citizen house"), "TopBar/Builders"));
        // With no free builder the purchase is refused and no house appears.
        Assert.Null(Building(BuildingTypes.CitizenHouse));
        Assert.Contains("UpgradeBuilding [button, not interactable]", Menu(p, "Mine(Clone)", "UpgradeIcon"));

        p.Do("click CloseUpgrade", "wait 5");
        // The finished builder house adds a second builder.
        Assert.Equal("0/2", Shown(p.Look(), "TopBar/Builders"));
        Buy(p, "Citizen house");
        // The house and the warehouse take both builders, so the sawmill purchase is refused.
        Assert.Equal("2/2", Shown(Buy(p, "Warehouse"), "TopBar/Builders"));
        Buy(p, "Sawmill");
        Assert.Null(Building(BuildingTypes.Sawmill));
        // 5000 - 200 for the house leaves 4800, so the warehouse cost 100 and the refused sawmill
        // took nothing.
        Assert.Equal(4700f, Global.Gold);
    }

    [Fact]
    public void BuildingWithoutResourcesOrRequirementsIsRefused()
    {
        // 150 of each is below the house's 200, and no citizen house exists for the barracks.
        using var p = Open(Play.Town((BuildingTypes.MainBuilding, 0)), null, ("RewardGold", 150), ("RewardWood", 150));
        var list = p.Do("click BuildButton", "look");
        var house = Item(list, "Citizen house");
        Assert.Contains(house + "/Cost/Resource(Clone)#1/ResourceText: 200" + Red, list);
        Assert.Contains(house + "/Cost/Resource(Clone)#2/ResourceText: 200" + Red, list);
        p.Do("click \"" + house + "/BuyButton\"");
        var barracks = Item(list, "Barracks");
        Assert.Equal("Requires:  | Citizen house", Shown(p.Do("click \"" + barracks + "/BuyButton\"", "look"), barracks + "/Info"));
        Assert.Null(Building(BuildingTypes.CitizenHouse));
        Assert.Null(Building(BuildingTypes.Casern));
        // Both refused purchases left the gold untouched.
        Assert.Equal(150f, Global.Gold);

        var upgrade = Menu(p, "MainBuilding(Clone)", "UpgradeIcon");
        Assert.Contains("RequirementText: Warehouse" + Red, upgrade);
        Assert.Contains("UpgradeBuilding [button, not interactable]", upgrade);
        p.Do("click CloseUpgrade");
        Buy(p, "Warehouse");
        // The warehouse is bought for 100 gold and is finished after 21 s.
        p.Do("wait 21");
        Assert.Equal(Normal, Building(BuildingTypes.Warehouse).State);
        upgrade = Menu(p, "MainBuilding(Clone)", "UpgradeIcon");
        // With the warehouse built, only the 2000 gold is missing, and the button stays disabled.
        Assert.Contains("ResourceText: 2000" + Red, upgrade);
        Assert.Contains("UpgradeBuilding [button, not interactable]", upgrade);
    }

    [Fact]
    public void CollectFillsStoragesUpToCapacityAndTheProducerKeepsTheRest()
    {
        var town = new XML_BuildingsDataRoot();
        town.AddItem(new XML_ResourcesStorageData("MainBuilding", 0, 0, new Resources(4990f, 0f)));
        town.AddItem(new XML_ResourcesStorageData("Warehouse", 0, 0, new Resources(4950f, 0f)));
        // The mine starts full at 300, so after 10 s it still holds 300 and produces no more.
        town.AddItem(new XML_ResourcesProducerData("Mine", 0, 0, 300, 0f));
        foreach (var b in town.Buildings) b.State = Normal;
        using var p = Open(town);
        var mine = (ResourcesProducerScript)Building(BuildingTypes.Mine);
        p.Do("wait 10");
        Assert.Equal(300f, mine.ResourceCount);

        var look = p.Do("click CollectGold", "look");
        // Each storage caps at 5000. The main building takes 10 and the warehouse 50, so 60 leaves
        // the mine.
        Assert.Equal(5000f, ((ResourcesStorageScript)Building(BuildingTypes.MainBuilding)).Gold);
        Assert.Equal(5000f, ((ResourcesStorageScript)Building(BuildingTypes.Warehouse)).Gold);
        // 300 - 60 = 240, plus what the mine produced during the command.
        Assert.InRange(mine.ResourceCount, 240f, 241f);
        Assert.Equal("10000", Shown(look, "TopBar/Gold"));
        Assert.True(p.Logged("Storages overflowed!"));
    }

    [Fact]
    public void TimeAwayFinishesConstructionsAndProducesForWhatItCovers()
    {
        var town = Play.Town((BuildingTypes.MainBuilding, 1));
        town.AddItem(new XML_ResourcesProducerData("Mine", 0, 0, 0, 100f) { State = Normal });
        town.AddItem(new XML_ResourcesProducerData("Sawmill", 0, 100f, 0, 0f));
        town.AddItem(new XML_ItemsProducerData("Casern", 0, 5000f, new Order[0]) { State = Upgrade });
        using var p = Open(town);
        p.Do("pause");
        // The last exit is moved 300 s back while paused, so resuming counts 300 s away.
        PlayerPrefs.SetInt("LastExitTime", Now - 300);
        p.Do("resume");

        var sawmill = (ResourcesProducerScript)Building(BuildingTypes.Sawmill);
        Assert.Equal(Normal, sawmill.State);
        Assert.InRange(sawmill.ResourceCount, 100f, 102f);  // 200 s of 0.5 after its 100 s of construction
        Assert.InRange(((ResourcesProducerScript)Building(BuildingTypes.Mine)).ResourceCount, 200f, 203f); // 100 s doubled, 200 s not
        // 5000 - 300 = 4700; the casern stays at level 0 because its build is far from done.
        Assert.InRange(Building(BuildingTypes.Casern).BuildTime, 4690f, 4700f);
        Assert.Equal(0, Building(BuildingTypes.Casern).Level);
    }

    [Fact]
    public void CrystalPriceFollowsTheTimeLeftAndNeedsTheCrystals()
    {
        var town = Play.Town((BuildingTypes.MainBuilding, 1));
        // The mine is under construction with 400 s left; the player has a single crystal.
        town.AddItem(new XML_ResourcesProducerData("Mine", 0, 400f, 0, 0f) { State = Upgrade });
        using var p = Open(town, null, ("Crystals", 1));
        var panel = p.Do("click Mine(Clone)", "look");
        Assert.Contains("AccelerationCrystals: 2" + Red, panel); // 399 s: a crystal for each 5 minutes begun
        Assert.Contains("Accelerate [button, not interactable]", panel);

        panel = p.Do("click CloseAcceleration", "wait 100", "click Mine(Clone)", "look");
        // After 100 s about 299 s remain, under 5 minutes, so the price drops to 1 crystal.
        Assert.Equal("1", Shown(panel, "AccelerationCrystals"));
        p.Do("click Accelerate");
        Assert.Equal(1, Building(BuildingTypes.Mine).Level);
        // The upgrade finishes at once and the single crystal is spent.
        Assert.Equal(0, Global.Crystals);
    }
}
