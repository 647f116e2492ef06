/*
 * Checks the data layer without opening a scene. Buildings and units written by XML_Serializer
 * must come back with their subtypes, order and values. Localization must return text for a known
 * key and an empty string otherwise. The shipped resource files must describe every enum value and
 * give both English and Russian text for every key. Keys come from the buildings, units and ten
 * locations, plus the names that CodeKeys finds in the source.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The data files are read from a Resources folder beside the test assembly, as UTF-8, so the
    /// Russian texts decode correctly.
    /// </summary>
    private static StreamReader Read(string file)
    {
        return new StreamReader(Path.Combine(AppContext.BaseDirectory, "Resources", file), Encoding.UTF8);
    }

    [Fact]
    public void BuildingsWithAnOrderQueueAndUnitsComeBackFromTheirSaves()
    {
        // Each run writes into a fresh temporary directory, so no earlier save can be read back by
        // mistake.
        var dir = Directory.CreateTempSubdirectory().FullName;
        var buildings = new XML_BuildingsDataRoot();
        // One building of each data subtype, in a known order: the casts on loaded[0] to loaded[3]
        // below rely on the save keeping both the order and the subtype.
        buildings.AddItem(new XML_ResourcesStorageData("MainBuilding", 1, 0, new Resources(120f, 30f)));
        buildings.AddItem(new XML_ItemsProducerData("Casern", 0, 0, new[] { new Order("Militia", 30), new Order("Militia", 15) }));
        buildings.AddItem(new XML_ResourcesProducerData("Mine", 0, 12, 40, 5f));
        buildings.AddItem(new XML_GreatTempleData("GreatTemple", 0, 0, 600f));
        XML_Serializer.SaveXml(buildings, dir + "/Buildings data.xml");
        var units = new XML_UnitsDataRoot();
        units.AddItem(new XML_UnitData(UnitTypes.Squire, 2, 15f, 40f));
        XML_Serializer.SaveXml(units, dir + "/Units data.xml");

        var loaded = XML_Serializer.DeXml(dir + "/Buildings data.xml").Buildings;
        var loadedUnit = XML_Serializer.DeXmlUnits(dir + "/Units data.xml").Units.Single();

        Assert.Equal(120f, ((XML_ResourcesStorageData)loaded[0]).ResourcesCount.Gold);
        var orders = ((XML_ItemsProducerData)loaded[1]).Orders;
        Assert.Equal(new[] { "Militia", "Militia" }, orders.Select(o => o.ItemName));
        Assert.Equal(30f, orders[0].Time);
        // The 12 passed to the mine's constructor is what comes back as BuildingTime.
        Assert.Equal(12f, loaded[2].BuildingTime);
        Assert.Equal(600f, ((XML_GreatTempleData)loaded[3]).CrystalTimer);
        Assert.Equal(UnitTypes.Squire, loadedUnit.TypeId);
        Assert.Equal(2, loadedUnit.Level);
        // XML_UnitData takes experience before HP, so 15 is the experience and Hp must read 40.
        Assert.Equal(40f, loadedUnit.Hp);
    }

    [Fact]
    public void LocalizationLooksKeysUpByTheirHashInThisRun()
    {
        Assert.Equal("Victory!", LocalizationManager.GetText("Win"));
        // An unknown key gives an empty string, not null and not an exception.
        Assert.Equal(string.Empty, LocalizationManager.GetText("NoSuchKey"));
    }

    [Fact]
    public void EveryTypeHasItsDescriptionAndEveryKeyItsTexts()
    {
        var buildings = XML_Generator.DeXml(Read("Buildings.xml"));
        var units = XML_Generator.DeXmlUnits(Read("Units.xml"));
        var equipment = XML_Generator.DeXmlEquipments(Read("Equipment.xml"));
        var locations = XML_Generator.DeXmlLocations(Read("Locations.xml"));
        var texts = XML_Generator.DeXmlLocalizations(Read("Localization data.xml"));

        foreach (BuildingTypes type in Enum.GetValues(typeof(BuildingTypes))) Assert.NotNull(buildings.GetDescription(type));
        foreach (UnitTypes type in Enum.GetValues(typeof(UnitTypes))) Assert.NotNull(units.GetDescription(type));
        foreach (var item in Enum.GetNames(typeof(ScrollType)).Concat(Enum.GetNames(typeof(ForgeItems))))
            Assert.NotNull(equipment.GetDescription(item));
        // Locations are indexed 0 to 9, and each must list at least one AI unit.
        for (int i = 0; i < 10; i++) Assert.NotEmpty(locations.GetDescription(i).AiUnitsArray);

        var keys = buildings.Buildings.SelectMany(b => b.NamesArray.Concat(b.DescriptionsArray))
            .Concat(Enum.GetValues(typeof(UnitTypes)).Cast<UnitTypes>().SelectMany(t => new[] { units.GetDescription(t).Name, units.GetDescription(t).Description }))
            .Concat(Enumerable.Range(0, 10).Select(i => locations.GetDescription(i).Name))
            .Concat(CodeKeys());
        // Distinct checks each key once, even when a building, a unit and the code share it.
        foreach (var key in keys.Distinct())
        {
            // Items are looked up by string.GetHashCode of the key. .NET randomizes that hash per
            // process, so the hash is computed in the same run and never stored as a number.
            var item = texts.GetLocalizationItem(key.GetHashCode());
            Assert.True(item != null && item.EN != "" && item.RU != "", "no texts for " + key);
        }
    }

    // The keys that src/ and example/ name in code: GetText("..."), step keys and the scenes' localized labels
    // (Ui.Label(name, parent, "", key)).
    private static string[] CodeKeys()
    {
        // Five levels up from the output folder (framework, configuration, bin, Game.Tests, tests)
        // is the repository root that holds src and example.
        var root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
        var code = string.Concat(new[] { "src", "example" }.SelectMany(d => Directory.GetFiles(Path.Combine(root, d), "*.cs", SearchOption.AllDirectories)).Select(File.ReadAllText));
        // The outer pattern takes everything after the empty-string argument up to ");". The inner
        // pattern pulls every quoted word out of that text. For example, Label(n, p, "", c ?
        // "KeyA" : "KeyB"); yields both KeyA and KeyB.
        var labels = Regex.Matches(code, "Label\\([^;]*?, \"\", ([^;]*)\\);").SelectMany(m => Regex.Matches(m.Groups[1].Value, "\"(\\w+)\"")).Select(m => m.Groups[1].Value);
        // Only one of the two alternatives matches, so the other group is empty and concatenating
        // both gives the key. The thirteen keys Quest0 to Quest12 are added by name.
        return Regex.Matches(code, "GetText\\(\"(\\w+)\"\\)|TutorialStep\\(\\d+, \"(\\w+)\"")
            .Select(m => m.Groups[1].Value + m.Groups[2].Value).Concat(labels)
            .Concat(Enumerable.Range(0, 13).Select(i => "Quest" + i)).ToArray();
    }
}
