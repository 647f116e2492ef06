// The town's player panels: squad (units and unit info), map with its button, inventory with scroll info,
// quests, and the tutorial's text, warning, reward, forge reward and rate panels; with the top-bar buttons
// that open them and the quest steps' highlights (TutorialLighter, given as (quest, step)).
// Units: drag e.g. `drag UnitsPanel/AvailablePanel/Slot1/Free1/UnitImage(Clone) Front1`; row 1 is the front.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the town's player panels on a canvas that already holds MainScene's top bar, storing
/// every panel in a UIManagerScript field and putting buttons for squad, map, inventory and quests
/// on that bar. The inventory builder is shared with the battle scene through a public overload,
/// and the town rewires its close button to go through UIManagerScript. Prefabs for unit images,
/// slots, inventory items and quests live in static fields, made the first time a builder runs and
/// reused after that.
/// </summary>
public static class PlayerPanels
{
    /// <summary>
    /// Made on first use and kept across Build calls; _slotPref and _armorPref are only made
    /// alongside _unitImagePref and _scrollPref, whose checks guard them.
    /// </summary>
    private static GameObject _unitImagePref, _slotPref, _scrollPref, _armorPref, _questPref;

    public static void Build(UIManagerScript ui, GameObject canvas)
    {
        // Needs MainScene.TopBar to have run first; without a TopBar child, Find returns null and
        // .gameObject throws.
        var bar = canvas.transform.Find("TopBar").gameObject;  // the town's top bar, made by MainScene
        ui.UnitsPanel = Units(ui, canvas);
        // Quest 1 step 0, quest 4 step 1 and quest 9 step 3.
        Ui.Lighter(Ui.Btn("UnitsButton", bar, ui.OnUnitsClick).gameObject, S(1, 0), S(4, 1), S(9, 3));
        ui.Map = Map(ui, canvas);
        var map = Ui.Btn("MapButton", bar, ui.ShowMap);
        map.gameObject.AddComponent<MapButtonScript>().MapEnabledStates = new[]
        {   // (quest, step, last location): the quest steps won by a battle, and the locations they ask for.
            new Vector3(1, 1, 0), new Vector3(4, 2, 1), new Vector3(9, 4, 2), new Vector3(12, 1, 6)
        };
        // The same four (quest, step) pairs as the first two components of MapEnabledStates above.
        Ui.Lighter(map.gameObject, S(1, 1), S(4, 2), S(9, 4), S(12, 1));

        // The private overload also hands out the close and Use buttons, so the town can rewire
        // one and pass the other to Ui.Lighter.
        ui.InventoryPanel = Inventory(canvas, out var closeInventory, out var useScroll);
        // Drops inventory.OnCloseClick, which the builder put on the button, and closes through
        // ui.ClosePanel instead; the battle scene's copy keeps OnCloseClick.
        closeInventory.onClick.RemoveAllListeners();
        closeInventory.onClick.AddListener(() => ui.ClosePanel(ui.InventoryPanel));
        // Use and the inventory button share quest 9, step 1.
        Ui.Lighter(useScroll.gameObject, S(9, 1));
        Ui.Lighter(Ui.Btn("InventoryButton", bar, ui.ShowInventory).gameObject, S(9, 1));

        ui.QuestPanel = Quests(ui, canvas);
        Ui.Lighter(Ui.Btn("QuestsButton", bar, ui.ShowQuestPanel).gameObject, S(3, 1));

        ui.TutorialPanel = Ui.Panel("TutorialPanel", canvas);
        ui.TutorialPanel.AddComponent<TutorialPanelScript>();
        Ui.Label("TutorialText", ui.TutorialPanel).gameObject.AddComponent<RectTransform>();
        // The tutorial, warning, reward and forge reward panels each close through ui.ClosePanel
        // from their OK button; the rate panel below closes through RatePanelScript instead.
        Ui.Btn("TutorialOk", ui.TutorialPanel, () => ui.ClosePanel(ui.TutorialPanel));

        ui.WarningPanel = Ui.Panel("WarningPanel", canvas);
        Ui.Label("WarningText", ui.WarningPanel, "", "NoSquadWarning");
        Ui.Btn("WarningOk", ui.WarningPanel, () => ui.ClosePanel(ui.WarningPanel));

        ui.RewardPanel = Ui.Panel("RewardPanel", canvas);
        var reward = ui.RewardPanel.AddComponent<RewardPanelScript>();
        Ui.Label("RewardTitle", ui.RewardPanel, "", "Reward");
        reward.GoldText = Ui.Label("RewardGold", ui.RewardPanel);
        reward.WoodText = Ui.Label("RewardWood", ui.RewardPanel);
        Ui.Btn("RewardOk", ui.RewardPanel, () => ui.ClosePanel(ui.RewardPanel));

        ui.ForgeItemsRewardPanel = Ui.Panel("ForgeItemsRewardPanel", canvas);
        Ui.Label("ForgeRewardText", ui.ForgeItemsRewardPanel, "", "ForgeItemsReward");
        // ForgeItems values serve as indexes into ArmorSprites, so that collection needs entries
        // at the Bow and LeatherBracers positions or the lookup fails.
        Ui.Img("BowReward", ui.ForgeItemsRewardPanel, Prefabs.ArmorSprites()[(int)ForgeItems.Bow]);
        Ui.Img("BracersReward", ui.ForgeItemsRewardPanel, Prefabs.ArmorSprites()[(int)ForgeItems.LeatherBracers]);
        Ui.Btn("ForgeRewardOk", ui.ForgeItemsRewardPanel, () => ui.ClosePanel(ui.ForgeItemsRewardPanel));

        ui.RatePanel = Ui.Panel("RatePanel", canvas);
        var rate = ui.RatePanel.AddComponent<RatePanelScript>();
        Ui.Label("RateText", ui.RatePanel, "", "RateText");
        rate.RateButton = Ui.Btn("Rate", ui.RatePanel, rate.OnRateClick);
        Ui.Btn("NotNow", ui.RatePanel, rate.OnCloseClick);
    }

    // The inventory (town and battle): scrolls and armour with their counts, and the scroll's info with Use.
    public static GameObject Inventory(GameObject canvas)
    {
        // The battle scene uses this overload and discards both buttons, so its inventory closes
        // through OnCloseClick.
        return Inventory(canvas, out _, out _);
    }

    private static GameObject Inventory(GameObject canvas, out Button close, out Button use)
    {
        var go = Ui.Panel("InventoryPanel", canvas);
        var inventory = go.AddComponent<InventoryPanelScript>();
        Ui.Label("InventoryTitle", go, "", "Inventory");
        inventory.ScrollsRoot = Ui.Make("Scrolls", go).transform;
        inventory.ArmorRoot = Ui.Make("Armor", go).transform;
        // One check guards both prefabs: when _scrollPref exists, _armorPref is taken to exist
        // too.
        if (!_scrollPref)
        {
            _scrollPref = Ui.Prefab("Scroll");
            var button = _scrollPref.AddComponent<Button>();
            button.image = _scrollPref.AddComponent<Image>();
            _scrollPref.AddComponent<InventoryItemScript>();
            Ui.Label("Count", _scrollPref);
            _armorPref = Ui.Prefab("ArmorItem");
            _armorPref.AddComponent<Image>();
            _armorPref.AddComponent<InventoryArmorScript>();
            Ui.Label("Count", _armorPref);
        }
        inventory.ScrollPref = _scrollPref;
        inventory.ArmorPref = _armorPref;

        var info = Ui.Panel("ScrollInfoPanel", go).AddComponent<ScrollInfoPanelScript>();
        inventory.ScrollInfoPanel = info;
        info.ScrollNameText = Ui.Label("ScrollName", info.gameObject);
        info.DescriptionText = Ui.Label("ScrollDescription", info.gameObject);
        // The Use button is kept both as the info panel's OkButton and in the out parameter for
        // the town's caller.
        use = info.OkButton = Ui.Btn("UseScroll", info.gameObject, info.OnOkClick);
        Ui.Btn("CloseScrollInfo", info.gameObject, info.Close);
        // OnCloseClick is the listener that the town's Build removes again.
        close = Ui.Btn("CloseInventory", go, inventory.OnCloseClick);
        return go;
    }

    // The squad: the units not in battle (AvailablePanel) and the six battle positions (row 1 is the front).
    private static GameObject Units(UIManagerScript ui, GameObject canvas)
    {
        var go = Ui.Panel("UnitsPanel", canvas);
        var units = go.AddComponent<UnitsPanelScript>();
        Ui.Label("UnitsTitle", go, "", "Units");
        var available = Ui.Make("AvailablePanel", go);
        units.AvailablePanel = available.transform;
        // Twelve free slots, Slot1 holding Free1 through Slot12 holding Free12.
        for (int i = 1; i <= 12; i++) Slot("Slot" + i, "Free" + i, available);
        var battle = Ui.Make("BattlePanel", go);
        units.BattlePanel = battle.transform;
        // Row 1 is built first, so Front1 to Front3 come before Back1 to Back3; e.g. Front2 gets
        // (1, 1) and Back3 gets (0, 2).
        foreach (int row in new[] { 1, 0 })
            for (int ordinal = 0; ordinal < 3; ordinal++)
            {
                string name = (row == 1 ? "Front" : "Back") + (ordinal + 1);
                Slot(name + "Slot", name, battle).BattlePositionInd = new Vector2(row, ordinal);
            }

        // _slotPref is made under the same guard, so it shares this check.
        if (!_unitImagePref)
        {
            _unitImagePref = Ui.Prefab("UnitImage");
            _unitImagePref.AddComponent<Image>();
            var image = _unitImagePref.AddComponent<UnitImageScript>();
            image.HpText = Ui.Label("Hp", _unitImagePref);
            image.LevelText = Ui.Label("Level", _unitImagePref);
            _unitImagePref.AddComponent<DragableItemScript>();
            _unitImagePref.AddComponent<CanvasGroup>();
            _slotPref = Ui.Prefab("Slot");
            _slotPref.AddComponent<Image>().sprite = Ui.Art("HealthFill");
            Ui.Add<PlaceholderScript>("Free", _slotPref);
        }
        units.UnitImagePref = _unitImagePref;
        units.SlotPref = _slotPref;

        var info = Ui.Panel("UnitInfoPanel", go).AddComponent<UnitInfoPanelScript>();
        units.InfoPanel = info;
        info.UnitImage = Ui.Img("UnitPortrait", info.gameObject);
        info.UnitName = Ui.Label("UnitName", info.gameObject);
        info.ParamsText = Ui.Label("UnitParams", info.gameObject);
        info.UpgradePanel = Ui.Make("UpgradePanel", info.gameObject);
        Ui.Label("UpgradeTitle", info.UpgradePanel, "", "Upgrade");
        info.UpgradeUnitName = Ui.Label("UpgradeUnitName", info.UpgradePanel);
        // Exactly three requirement indicators, Required1 to Required3, each with its own "in
        // stock" label.
        info.ReqIndicators = new RequiredItemIndicatorScript[3];
        for (int i = 0; i < 3; i++)
        {
            var req = Ui.Img("Required" + (i + 1), info.UpgradePanel, null, false);
            Ui.Label("Required" + (i + 1) + "Got", req.gameObject, "in stock");
            info.ReqIndicators[i] = req.gameObject.AddComponent<RequiredItemIndicatorScript>();
        }
        info.GoldText = Ui.Label("UpgradeGold", info.UpgradePanel);
        info.UpgradeButton = Ui.Btn("UpgradeUnit", info.UpgradePanel);  // UnitInfoPanelScript adds its listener
        Ui.Btn("CloseUnitInfo", info.gameObject, units.CloseInfoPanel);

        // Stored as a GameObject rather than a Button in UnitsPanelScript.
        units.CloseButton = Ui.Btn("CloseUnits", go, () => ui.ClosePanel(go)).gameObject;
        // Submit shares quest 1 step 0 and quest 4 step 1 with the units button.
        Ui.Lighter(Ui.Btn("Submit", go, units.Submit).gameObject, S(1, 0), S(4, 1));

        // The first squad's hints (quest 1 only): the drag animation, hidden on a touch of a unit, and a note.
        units.TutorialAnimation = Ui.Img("DragHint", go).gameObject;
        units.TutorialAnimation.AddComponent<TutorialElement>();
        Ui.Label("DragHintText", units.TutorialAnimation, "drag ->");
        // Both the drag hint and this note carry TutorialElement; the note's OK calls
        // TutorialUnitsPanel.ClosePanel rather than ui.ClosePanel.
        var hint = Ui.Panel("UnitsTutorial", go, true);
        hint.AddComponent<TutorialElement>();
        var note = hint.AddComponent<TutorialUnitsPanel>();
        Ui.Label("UnitsTutorialText", hint, "", "UnitsTutorial");
        Ui.Btn("UnitsTutorialOk", hint, note.ClosePanel);
        return go;
    }

    // A slot: an Image (the health fill of the unit on it) whose first child holds the unit image.
    private static PlaceholderScript Slot(string name, string holder, GameObject parent)
    {
        // Returns the holder's PlaceholderScript, not the slot Image, so callers can set
        // BattlePositionInd; e.g. Slot("Front2Slot", "Front2", battle) returns the Front2 holder
        // made on the Front2Slot image.
        return Ui.Add<PlaceholderScript>(holder, Ui.Img(name, parent, Ui.Art("HealthFill")).gameObject);
    }

    // The map: five locations (they show 5-9 once location 4 is won); the available one starts its battle.
    private static GameObject Map(UIManagerScript ui, GameObject canvas)
    {
        var go = Ui.Panel("Map", canvas);
        Ui.Label("MapTitle", go, "", "Map");
        // LocIndex is zero-based while the names are one-based: i = 0 is Location1.
        for (int i = 0; i < 5; i++)
        {
            var loc = Ui.Btn("Location" + (i + 1), go);
            var indicator = loc.gameObject.AddComponent<LocationIndicator>();
            indicator.LocIndex = i;
            indicator.LocButton = loc;
            indicator.LocImage = loc.image;
            indicator.LocLabel = Ui.Label("Location" + (i + 1) + "Name", loc.gameObject);
            // Only the first three get a pair, the i-th of the list: Location2 (i = 1) gets quest
            // 4 step 2, which MapEnabledStates pairs with last location 1.
            if (i < 3) Ui.Lighter(loc.gameObject, new[] { S(1, 1), S(4, 2), S(9, 4) }[i]);
        }
        Ui.Btn("CloseMap", go, () => ui.ClosePanel(go));
        return go;
    }

    // The quest list: one item per quest reached; the current one shows its step's text again.
    private static GameObject Quests(UIManagerScript ui, GameObject canvas)
    {
        var go = Ui.Panel("QuestPanel", canvas);
        Ui.Label("QuestsTitle", go, "", "Quests");
        var list = Ui.Panel("QuestList", go, true);
        list.AddComponent<VerticalLayoutGroup>();
        // The quest row prefab is made once and shared by later calls.
        if (!_questPref)
        {
            _questPref = Ui.Prefab("Quest");
            _questPref.AddComponent<Button>();
            // Each quest row asks the vertical layout for a preferred height of 60.
            _questPref.AddComponent<LayoutElement>().preferredHeight = 60;
            _questPref.AddComponent<QuestPanelItemScript>();
            Ui.Img("QuestIcon", _questPref);
            Ui.Label("QuestName", _questPref);
        }
        // VerticalScrollerScript receives the prefab, so the rows are made from it later, not
        // here.
        list.AddComponent<VerticalScrollerScript>().ItemPrefab = _questPref;
        Ui.Btn("CloseQuests", go, () => ui.ClosePanel(go));
        return go;
    }

    private static Vector2 S(int quest, int step)
    {
        // quest goes to x and step to y, as in MainScene.S.
        return new Vector2(quest, step);
    }
}
