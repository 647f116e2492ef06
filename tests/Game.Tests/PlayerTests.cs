/*
 * Plays the town's player panels through console commands on a Play run and checks the text dump
 * that "look" returns. Each test writes a save (buildings, units and prefs such as item counts or
 * gold), clicks into MainScene and then clicks, drags and waits. Results are checked by line
 * endings (Shows), absent substrings (Lacks) or regex counts. Some tests instead read the saved
 * XML or the live singletons. A second run in the same test gets its own save folder, and each
 * Play is disposed at the end of its scope.
 */
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Play;

// The player's panels of the town: inventory, squad, great temple, map, quests and the rate panel.
public class PlayerTests
{
    /// <summary>
    /// With TutorialNumber -1 no quest runs, so the map button is enabled. The third case of
    /// MapButtonFollowsTheQuest checks exactly that.
    /// </summary>
    private static readonly (string, int) NoQuest = ("TutorialNumber", -1);

    /// <summary>
    /// Shadows Play.Town: it always puts the main building first and builds every type at level 0,
    /// hence the qualified call.
    /// </summary>
    private static XML_BuildingsDataRoot Town(params BuildingTypes[] types)
    {
        return Play.Town(new[] { BuildingTypes.MainBuilding }.Concat(types).Select(t => (t, 0)).ToArray());
    }

    // Runs the commands, then looks.
    private static string See(Play p, params string[] commands)
    {
        // "look" is appended last, so the text returned is the state after every command has run.
        return p.Do(commands.Append("look").ToArray());
    }

    private static int Count(string shown, string pattern)
    {
        // Multiline lets a pattern's $ match at each line end. Patterns add \r? so CRLF dumps
        // still match.
        return Regex.Matches(shown, pattern, RegexOptions.Multiline).Count;
    }

    private static void Lacks(string shown, string part)
    {
        Assert.DoesNotContain(part, shown);
    }

    [Fact]
    public void InventoryListsItemsAndAScrollPutsItsEffectOnTheSquad()
    {
        // The squire is in the squad (row 1, ordinal 0) and the militia is on the bench. The prefs
        // give two StoneSkin scrolls and one sword.
        using var p = Start(Town(), Units(Unit(UnitTypes.Squire, 1, 45, 1, 0), Unit(UnitTypes.Militia, 1, 30)),
            NoQuest, ("StoneSkin", 2), ("OneHandedSword", 1));
        var shown = See(p, "click InventoryButton");
        Shows(shown, "Scrolls/Scroll(Clone) [sprite StoneSkinScroll]", "Scrolls/Scroll(Clone)/Count: 2",
            "Armor/ArmorItem(Clone) [sprite OneHandedSword]", "Armor/ArmorItem(Clone)/Count: 1");

        Shows(See(p, "click Scroll(Clone)"), "ScrollName: Stone skin", "ScrollDescription: The squad gets +3 armour for the next battle.");
        // Using the scroll spends one (2 to 1) and closes its info panel.
        shown = See(p, "click UseScroll");
        Shows(shown, "Scrolls/Scroll(Clone)/Count: 1");
        Lacks(shown, "ScrollInfoPanel");

        p.Do("click CloseInventory", "click MenuButton", "wait 1");  // leaving the town saves the units
        var units = XML_Serializer.DeXmlUnits(p.SaveDir + "/Units data.xml").Units;
        // Only the squad unit carries the effect; the bench unit's list stays empty.
        Assert.Equal(new[] { ScrollType.StoneSkin }, units.Single(u => u.IsInSquad).Effects);
        Assert.Empty(units.Single(u => !u.IsInSquad).Effects);

        // A second, separate run checks a Might scroll on a single squad unit.
        using var q = Start(Town(), Units(Unit(UnitTypes.Squire, 1, 45, 1, 0)), NoQuest, ("Might", 1));
        q.Do("click InventoryButton", "click Scroll(Clone)", "click UseScroll");
        var squire = UnitsManagerScript.Instance.GetBattleUnits().Single();
        Assert.Equal(squire.MinDmg * 1.2, squire.GetComponent<BattleAgentScript>().MinDamage, 3);  // a fifth more, and no flat 0.2 besides
    }

    [Fact]
    public void ABattleSpellIsRefusedInTownAndStrikesEveryEnemyInBattle()
    {
        using var p = Start(Town(), Units(Unit(UnitTypes.Squire, 1, 45, 1, 0)), NoQuest, ("Lightning", 1));
        // In town the spell scroll is shown but its use button is disabled, and clicking it anyway
        // leaves the count at 1.
        Shows(See(p, "click InventoryButton", "click Scroll(Clone)"), "ScrollName: Lightning", "UseScroll [button, not interactable]");
        Shows(See(p, "click UseScroll"), "Scroll(Clone)/Count: 1");

        // Each "wait 1" lets the next scene load before the following click.
        p.Do("click CloseInventory", "click MapButton", "click Location1", "wait 1", "click StartButton", "wait 1");
        var shown = See(p, "click InventoryButton", "click Scroll(Clone)", "click UseScroll");
        foreach (var wolf in new[] { "EnemyPanel10", "EnemyPanel12" })
        {   // a wolf has 18 HP, the spell strikes for 10-20
            // 18 HP minus the smallest strike of 10 leaves at most 8. If no Hp line is shown, the
            // wolf must be marked dead instead.
            var hp = Regex.Match(shown, wolf + "/Hp: (\\d+)");
            Assert.True(hp.Success ? int.Parse(hp.Groups[1].Value) <= 8 : shown.Contains(wolf + "/Dead: dead"), shown);
        }
        // The only scroll was used, so none is left in the inventory.
        Lacks(shown, "Scroll(Clone)");
    }

    [Fact]
    public void SquadIsDraggedAndSubmittedAndALevelTwoUnitUpgrades()
    {
        using var p = Start(Town(), Units(Unit(UnitTypes.Squire, 2, 20, 1, 0), Unit(UnitTypes.Militia, 2, 30)), NoQuest,
            ("RewardGold", 5000), ("Population", 3), ("OneHandedSword", 1), ("LeatherBreastplate", 1));
        var shown = See(p, "click UnitsButton");
        Shows(shown, "Front1Slot/Front1/UnitImage(Clone) [sprite SquireSmall]", "Front1/UnitImage(Clone)/Hp: 20",
            "Front1/UnitImage(Clone)/Level: 2", "Slot1/Free1/UnitImage(Clone) [sprite MilitiaSmall]", "Front1Slot [fill 0.60]");

        // The militia is dragged from the bench slot to Back2 and saved with Submit; reopening the
        // panel shows where it ended up.
        p.Do("drag AvailablePanel/Slot1/Free1/UnitImage(Clone) Back2", "click Submit");
        shown = See(p, "click UnitsButton");
        Shows(shown, "Back2Slot/Back2/UnitImage(Clone) [sprite MilitiaSmall]");
        Lacks(shown, "Free1/UnitImage");

        shown = See(p, "click Back2/UnitImage(Clone)");
        Shows(shown, "UnitName: Militiaman", "UpgradeUnitName: Squire", "UpgradeGold: 150", "Required1Got: in stock",
            "Required2Got: in stock", "UpgradeUnit [button]");
        Assert.Contains("Level: 2 |  | Experience: 0/20 | Health: 30/33 | Damage: 5-8 | Armour: 1 | Accuracy: 0.8 | Initiative: 40", shown);

        // The upgrade turns the level-2 militia into a level-1 squire at 45 HP, for 150 gold: 5000
        // - 150 = 4850.
        shown = See(p, "click UpgradeUnit");
        Shows(shown, "Back2Slot/Back2/UnitImage(Clone) [sprite SquireSmall]", "Back2/UnitImage(Clone)/Level: 1",
            "Back2/UnitImage(Clone)/Hp: 45", "TopBar/Gold: 4850");
        Lacks(shown, "MilitiaSmall");
        // Both required items were spent by the upgrade, so the inventory shows no armour item.
        Lacks(See(p, "click CloseUnits", "click InventoryButton"), "ArmorItem");

        // Fourteen units: the panel opened again keeps the slots of the thirteenth and fourteenth.
        using var q = Start(Town(), Units(Enumerable.Range(0, 14).Select(_ => Unit(UnitTypes.Militia, 1, 30)).ToArray()), NoQuest);
        q.Do("click UnitsButton", "click CloseUnits");
        // All fourteen bench units must still have a sprite after the panel was closed and
        // reopened.
        Assert.Equal(14, Count(See(q, "click UnitsButton"), @"UnitImage\(Clone\) \[sprite"));
    }

    [Fact]
    public void AnUpgradeWantsLevelTwoItsGoldAndEveryItem()
    {
        // Each case misses exactly one condition: level 1, 100 gold against a price of 150, or no
        // breastplate. Got is the number of items in stock: 2 with both items, 1 without the
        // breastplate.
        var cases = new[]
        {
            (Level: 1, Gold: 5000, Breastplate: 1, Got: 2),
            (Level: 2, Gold: 100, Breastplate: 1, Got: 2),
            (Level: 2, Gold: 5000, Breastplate: 0, Got: 1),
        };
        foreach (var c in cases)
        {
            using var p = Start(Town(), Units(Unit(UnitTypes.Militia, c.Level, 30)), NoQuest, ("RewardGold", c.Gold),
                ("Population", 3), ("OneHandedSword", 1), ("LeatherBreastplate", c.Breastplate));
            var shown = See(p, "click UnitsButton", "click Free1/UnitImage(Clone)");
            Shows(shown, "UpgradeUnit [button, not interactable]");
            Assert.Equal(c.Got, Count(shown, "Got: in stock"));
            // Clicking the disabled button changes nothing: the unit stays a militia and the gold
            // stays at the case's amount.
            Shows(See(p, "click UpgradeUnit"), "Free1/UnitImage(Clone) [sprite MilitiaSmall]", "TopBar/Gold: " + c.Gold);
        }
    }

    /// <summary>
    /// Path prefix of the temple panel, used to click its unit entries by full path.
    /// </summary>
    private const string Temple = "Canvas/GreatTemplePanel/";

    [Fact]
    public void GreatTempleHealsResurrectsAndSpeedsUpForCrystals()
    {
        using var p = Start(Town(BuildingTypes.GreatTemple), Units(Unit(UnitTypes.Squire, 2, 20, 1, 0), Unit(UnitTypes.Militia, 1, 0)),
            NoQuest, ("RewardGold", 5000));
        // The second menu item lists wounded units (HealContainer) and dead ones (ResContainer),
        // each with a gold price.
        var shown = See(p, "click GreatTemple(Clone)", "click MenuItem(Clone)#2");
        Shows(shown, "HealContainer/TempleUnit(Clone)#1/UnitImage [sprite SquireSmall]", "HealContainer/TempleUnit(Clone)#1/Hp: 20",
            "HealContainer/TempleUnit(Clone)#1/Price/Gold: 50", "ResContainer/TempleUnit(Clone)#1/UnitImage [sprite MilitiaSmall]",
            "ResContainer/TempleUnit(Clone)#1/Resurrection [fill 1.00]", "ResContainer/TempleUnit(Clone)#1/Price/Gold: 100");

        shown = See(p, "click " + Temple + "HealContainer/TempleUnit(Clone)#1");
        // Healing the squire costs 50: 5000 - 50 = 4950. The healed squire leaves the list.
        Shows(shown, "TopBar/Gold: 4950");
        Lacks(shown, "SquireSmall");

        shown = See(p, "click " + Temple + "ResContainer/TempleUnit(Clone)#1", "wait 60");
        // Resurrection costs 100, so 4950 becomes 4850. After 60 of 360 seconds, 300/360 ≈ 0.83 of
        // the bar remains.
        Shows(shown, "TopBar/Gold: 4850", "ResCrystals: 2", "ResContainer/TempleUnit(Clone)#1/Resurrection [fill 0.83]");  // 360 s
        Lacks(shown, "ResContainer/TempleUnit(Clone)#1/Price");

        shown = See(p, "click AccelerateRes");
        Shows(shown, "TopBar/Crystals: 29", "ResCrystals: 0");  // 300 s left: one crystal
        Lacks(shown, "MilitiaSmall");
        // The crystal spend is reported with its amount, 1.
        Assert.True(p.Logged("Metrica: CrystalsEvent False 1"));
        // The resurrected militia returns to the bench at its full 30 HP.
        Shows(See(p, "click CloseTemple", "click UnitsButton"), "Free1/UnitImage(Clone) [sprite MilitiaSmall]", "Free1/UnitImage(Clone)/Hp: 30");
    }

    [Fact]
    public void HealAllAndResAllChargeEachUnitWhileGoldLastsAndResurrectionEndsOnItsTimer()
    {
        // Two wounded militia (10 and 20 HP), two dead ones, and 250 gold.
        using var p = Start(Town(BuildingTypes.GreatTemple),
            Units(Unit(UnitTypes.Militia, 1, 10), Unit(UnitTypes.Militia, 1, 20), Unit(UnitTypes.Militia, 1, 0), Unit(UnitTypes.Militia, 1, 0)),
            NoQuest, ("RewardGold", 250));
        var shown = See(p, "click GreatTemple(Clone)", "click MenuItem(Clone)#2", "click HealAll");
        // HealAll charges 50 for each of the two wounded: 250 - 100 = 150.
        Shows(shown, "TopBar/Gold: 150");
        Lacks(shown, "HealContainer/TempleUnit(Clone)#1/Hp");

        shown = See(p, "click ResAll");  // gold for one of the two
        // At 100 each, 150 gold pays for one resurrection and leaves 50. The unpaid second entry
        // shows its price in red.
        Shows(shown, "TopBar/Gold: 50", "ResCrystals: 2", "ResContainer/TempleUnit(Clone)#1/Resurrection [fill 1.00]",
            "ResContainer/TempleUnit(Clone)#2/Price/Gold: 100 [color 1.00 0.00 0.00]");
        Lacks(shown, "ResContainer/TempleUnit(Clone)#1/Price");

        // Anchored to the line end, so only a bench unit at exactly 30 HP counts.
        const string Alive = @"Free\d+/UnitImage\(Clone\)/Hp: 30\r?$";
        // The resurrection began at ResAll. After 355 s it is not done and only the two healed
        // units are alive; 5 s more reaches 360 and the third returns.
        Assert.Equal(2, Count(See(p, "wait 355", "click CloseTemple", "click UnitsButton"), Alive));
        Assert.Equal(3, Count(See(p, "click CloseUnits", "wait 5", "click UnitsButton"), Alive));
    }

    [Fact]
    public void TempleGivesACrystalADay()
    {
        var town = Town();
        // The temple timer starts 3 s short of a day (86400 s).
        town.AddItem(new XML_GreatTempleData("GreatTemple", 0, 0, 86400f - 3f));
        using var p = Start(town, Units(), NoQuest);
        Shows(p.Look(), "TopBar/Crystals: 30");
        Shows(See(p, "wait 3"), "TopBar/Crystals: 31");
        // The next crystal needs another full day, so a further minute adds none.
        Shows(See(p, "wait 60"), "TopBar/Crystals: 31");
    }

    [Fact]
    public void MapWarnsWithoutSquadShowsLocationStatesAndStartsTheAvailableBattle()
    {
        // The only unit is on the bench, so the map refuses to open until a squad exists.
        using var p = Start(Town(), Units(Unit(UnitTypes.Militia, 1, 30)), NoQuest, ("CurrentLocation", 1));
        Shows(See(p, "click MapButton"), "WarningText: Put units into the squad first.");

        p.Do("click WarningOk", "click UnitsButton", "drag Free1/UnitImage(Clone) Front2", "click Submit");
        var shown = See(p, "click MapButton");
        Shows(shown, "Location1 [sprite LocationCompleted]", "Location1Name: Wolf glade", "Location2 [sprite LocationAvailable]",
            "Location2Name: Goblin trail", "Location3 [sprite LocationLocked]", "Location5 [sprite LocationLocked]");
        Lacks(shown, "WarningText");

        // Clicking a completed or a locked location keeps the town scene. Only the available
        // location loads the battlefield.
        Shows(See(p, "click Location1", "click Location3", "wait 1"), "Scene: MainScene");
        shown = See(p, "click Location2", "wait 1");
        Shows(shown, "Scene: Battlefield", "LocationLabel: Goblin trail", "EnemyPanel11/Unit [sprite GoblinSmall]",
            "PlayerPanel11/Unit [sprite MilitiaSmall]");
    }

    [Fact]
    public void MapButtonFollowsTheQuestAndTheMapTurnsAfterTheFifthLocation()
    {
        // Each tuple is (TutorialNumber, TutorialStep, map enabled): quest 4 step 1 disables the
        // map, quest 4 step 2 enables it, and no quest enables it.
        foreach (var (number, step, on) in new[] { (4, 1, false), (4, 2, true), (-1, 0, true) })
        {
            using var p = Start(Town(), Units(Unit(UnitTypes.Militia, 1, 30, 1, 1)), ("TutorialNumber", number), ("TutorialStep", step),
                ("CurrentLocation", 1));
            Shows(p.Look(), "TopBar/MapButton [button" + (on ? "]" : ", not interactable]"));
        }

        // From CurrentLocation 6 the map shows a new set of locations, numbered from 1 again under
        // other names.
        using var q = Start(Town(), Units(Unit(UnitTypes.Militia, 1, 30, 1, 1)), NoQuest, ("CurrentLocation", 6));
        Shows(See(q, "click MapButton"), "Location1 [sprite LocationCompleted]", "Location1Name: Goblin camp",
            "Location2 [sprite LocationAvailable]", "Location2Name: Burnt village", "Location3 [sprite LocationLocked]");
        Shows(See(q, "click Location2", "wait 1"), "Scene: Battlefield", "LocationLabel: Burnt village");
    }

    [Fact]
    public void QuestChainAdvancesShowsItsTextsHintsAndQuestList()
    {
        using var p = Start(Town(BuildingTypes.BuilderHouse), Units(), ("TutorialNumber", 0));
        var shown = p.Look();  // the builders' house stands: quest 1 gives a squire
        Shows(shown, "TutorialText: A squire has joined you. Open the units panel and put him into the squad.",
            "TopBar/UnitsButton/Lighter/Hint: <- here", "TopBar/MapButton [button, not interactable]");
        Lacks(shown, "MapButton/Lighter");

        // Putting the squire into the squad is what the quest asks for; the hints point at the
        // bench and at Submit.
        shown = See(p, "click TutorialOk", "click UnitsButton");
        Shows(shown, "Slot1/Free1/UnitImage(Clone) [sprite SquireSmall]", "Submit/Lighter/Hint: <- here", "DragHintText: drag ->");
        shown = See(p, "drag Free1/UnitImage(Clone) Front1", "click Submit", "wait 1");
        Shows(shown, "TutorialText: Open the map and win your first battle.", "TopBar/MapButton [button]",
            "TopBar/MapButton/Lighter/Hint: <- here");
        Lacks(shown, "UnitsButton/Lighter");

        // The list shows the active quest first and the finished one second, and nothing beyond
        // them.
        shown = See(p, "click TutorialOk", "click QuestsButton");
        Shows(shown, "Quest(Clone)#1/QuestIcon [sprite QuestActive]", "Quest(Clone)#1/QuestName: First battle",
            "Quest(Clone)#2/QuestIcon [sprite QuestDone]", "Quest(Clone)#2/QuestName: Builders");
        Lacks(shown, "Quest(Clone)#3");
        Shows(See(p, "click Quest(Clone)#2"), "Quest(Clone)#2/QuestName: Builders");
        // Clicking the active quest shows its text again; clicking the finished one only shows its
        // name.
        Shows(See(p, "click Quest(Clone)#1"), "TutorialText: Open the map and win your first battle.");
        Assert.True(p.Logged("Sound: Play NewWindowTask"));
    }

    [Fact]
    public void QuestsGiveForgeItemsAndResources()
    {
        // Quest 4 at step 2 hands out a bow and leather bracers, one each.
        using (var p = Start(Town(), Units(), ("TutorialNumber", 4), ("TutorialStep", 2), ("CurrentLocation", 2)))
            Shows(See(p, "click TutorialOk", "click InventoryButton"), "ArmorItem(Clone)#1 [sprite Bow]", "ArmorItem(Clone)#1/Count: 1",
                "ArmorItem(Clone)#2 [sprite LeatherBracers]", "ArmorItem(Clone)#2/Count: 1");

        using var q = Start(Town(), Units(), ("TutorialNumber", 6), ("CurrentLocation", 2));
        // At quest 6 the top bar shows 8000 gold and 5000 wood, and the next quest text appears.
        Shows(q.Look(), "TopBar/Gold: 8000", "TopBar/Wood: 5000", "TutorialText: Upgrade the town hall.");
    }

    [Fact]
    public void ALostFightStepsTheQuestBackAndQuestFourHealsAndEmptiesTheSquad()
    {
        // Three militia in the squad, one of them wounded at 20 HP; quest 4 step 2 allows the map.
        using var p = Start(Town(), Units(Unit(UnitTypes.Militia, 1, 30, 1, 0), Unit(UnitTypes.Militia, 1, 30, 1, 1), Unit(UnitTypes.Militia, 1, 20, 1, 2)),
            ("TutorialNumber", 4), ("TutorialStep", 2), ("CurrentLocation", 1));
        p.Do("click TutorialOk", "click MapButton", "click Location2", "wait 1", "click StartButton", "wait 1");
        Shows(See(p, "click SurrenderButton", "click SurrenderYes", "wait 1"), "EndLabel: Defeat");

        // The defeat sends the quest back to its squad step and disables the map again.
        var shown = See(p, "click HomeButton", "wait 1");
        Shows(shown, "Scene: MainScene", "TutorialText: Put three units into the squad.", "TopBar/MapButton [button, not interactable]",
            "TopBar/UnitsButton/Lighter/Hint: <- here");
        shown = See(p, "click TutorialOk", "click UnitsButton");  // all three back on the bench, healed
        Assert.Equal(3, Count(shown, @"AvailablePanel/Slot\d/Free\d/UnitImage\(Clone\)/Hp: 30\r?$"));
    }

    [Fact]
    public void RatePanelOpensTheStoreGivesWoodLaterAndTheQuestGoesOn()
    {
        // A level-2 main building and quest 10 bring up the rate panel.
        using var p = Start(Play.Town((BuildingTypes.MainBuilding, 2)), Units(), ("TutorialNumber", 10));
        var shown = p.Look();
        Shows(shown, "RateText: Do you like the game? Rate it and get 5000 wood!", "NotNow [button]");
        if (!NetworkInterface.GetIsNetworkAvailable())
        {   // the store cannot be reached: the rate button is off
            Shows(shown, "RatePanel/Rate [button, not interactable]");
            return;
        }

        shown = See(p, "click Rate");
        Assert.True(p.Logged("OpenURL: https://play.google.com/store/apps/details?id="));
        Assert.True(p.Logged("Metrica: RateEvent"));
        // Rating moves the quest on at once, but the wood is not there yet.
        Shows(shown, "TutorialText: Build an archery range.", "TopBar/Wood: 0");
        Lacks(shown, "RatePanel");
        Shows(See(p, "wait 1.5"), "TopBar/Wood: 0");
        // The 5000 wood arrives between 1.5 and 2.5 s after the click.
        Shows(See(p, "wait 1"), "TopBar/Wood: 5000");
    }
}
