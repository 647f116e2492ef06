// Scene "MainScene" (build index 1): the town. The kept managers, the canvas with the top bar and the building
// panels (the player's panels come from PlayerPanels), the camera rig, then the buildings (BuildManagerScript).
// Listed items are clones: `click BuildItem(Clone)#2/BuyButton`; a building's menu: `click Mine(Clone)`, then
// `click MenuItem(Clone)#1` (info; then upgrade where there is a next level, then the shop).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the town scene's objects in one pass: the audio rig, then GlobalDataScript fed with
/// equipment and building data and sprites. Next comes a canvas whose UIManagerScript receives the
/// panels made by the private builders, and last the tutorial, map, units and build managers with
/// their data and prefabs. The builders share static prefab fields through Cached, so shop items,
/// the info panel and the upgrade panel all end up with one resource indicator prefab. TopBar has
/// to run before PlayerPanels.Build, which looks the bar up on the canvas.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Prefabs that several builders receive; they are static, so a later Build reuses them as long
    /// as Cached's check still finds an object in the field.
    /// </summary>
    private static GameObject _buildItem, _hireItem, _equipmentItem, _menuButton, _resourceInd, _reqInd, _templeUnit;

    public static void Build()
    {
        Audio.Build();
        var global = Ui.Add<GlobalDataScript>("GlobalData", null);
        global.XmlEquipmentDescription = Data.Equipment;
        // Data's properties read the file on every access, so this TextAsset and the one given to
        // BuildManagerScript below are separate objects with the same text.
        global.XmlBuildingDescription = Data.Buildings;
        global.ScrollSprites = Prefabs.ScrollSprites();
        global.ArmorSprites = Prefabs.ArmorSprites();

        var canvas = Ui.Make("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<UIManagerScript>();
        // Must come before PlayerPanels.Build below, which finds TopBar under the canvas and adds
        // its own buttons to it.
        TopBar(ui, canvas);
        // Each shop gets its own panel, but its item prefab comes from the static cache; build
        // items pass false, so they get no progress image or order count.
        ui.BuildPanel = Shop(ui, canvas, "BuildPanel", "BuildTitle", Cached(ref _buildItem, () => Item<BuildButtonScript>("BuildItem", false)));
        ui.HirePanel = Shop(ui, canvas, "HirePanel", "HireTitle", Cached(ref _hireItem, () => Item<HireButtonScript>("HireItem", true)));
        ui.EquipmentPanel = Shop(ui, canvas, "EquipmentPanel", "EquipmentTitle", Cached(ref _equipmentItem, () => Item<BuyEquipmentButtonScript>("EquipmentItem", true)));
        ui.GreatTemplePanel = Temple(ui, canvas);
        ui.AccelerationPanel = Acceleration(ui, canvas);
        ui.BuildingInfoPanel = Info(ui, canvas);
        ui.UpgradeInfoPanel = Upgrade(ui, canvas);
        ui.BuildingMenu = Menu<BuildingMenuScript>(ui, canvas, "BuildingMenu");
        ui.ResourcesMenu = ResourcesMenu(ui, canvas);
        PlayerPanels.Build(ui, canvas);

        Ui.Make("TutorialManager").AddComponent<TutorialManagerScript>();
        Ui.Add<MapManagerScript>("MapManager", null).XmlLocationDescriptions = Data.Locations;
        var units = Ui.Add<UnitsManagerScript>("UnitsManager", null);
        units.XmlUnitsDescription = Data.Units;
        units.UnitPrefabs = Prefabs.Units();
        units.UnitImages = Prefabs.UnitImages();
        units.UnitSmallImages = Prefabs.UnitSmallImages();
        units.UnitsRoot = Ui.Make("UnitsRoot", units.gameObject, false).transform;
        Prefabs.CameraRig();
        var build = Ui.Add<BuildManagerScript>("BuildManager", null);
        build.XmlDescription = Data.Buildings;
        build.BuildingPrefabs = Prefabs.Buildings();
        build.BuildingImages = Prefabs.BuildingImages();
    }

    // Top bar: resources, builders, and the build, menu and camera buttons (PlayerPanels adds its own).
    private static void TopBar(UIManagerScript ui, GameObject canvas)
    {
        var bar = Ui.Make("TopBar", canvas);
        ui.GoldLabel = Ui.Label("Gold", bar);
        ui.GoldSlider = Ui.Slide("GoldBar", bar);
        ui.WoodLabel = Ui.Label("Wood", bar);
        ui.WoodSlider = Ui.Slide("WoodBar", bar);
        ui.PopulationLabel = Ui.Label("Population", bar);
        ui.CrystalsLabel = Ui.Label("Crystals", bar);
        ui.CrystalsImage = Ui.Img("CrystalsIcon", bar);
        ui.BuildersText = Ui.Label("Builders", bar);
        ui.CrystalsIndicatorSprites = Ui.Arts("NoCrystals", "Crystals");
        ui.ResourcesSprites = Ui.Arts("GoldIcon", "WoodIcon", "PopulationIcon", "CrystalIcon");
        ui.LocationSprites = Ui.Arts("LocationCompleted", "LocationAvailable", "LocationLocked");
        ui.BuildingMenuButtonSprites = Ui.Arts("InfoIcon", "ShopIcon", "CollectIcon", "BoostIcon", "UpgradeIcon");
        ui.QuestSprites = Ui.Arts("QuestActive", "QuestDone");
        // Vectors from S are (quest, step) pairs, e.g. S(8, 0) is quest 8, step 0; this button is
        // given five of them.
        Ui.Lighter(Ui.Btn("BuildButton", bar, ui.OnBuildClick).gameObject, S(0, 0), S(2, 0), S(3, 0), S(8, 0), S(11, 0));
        Ui.Btn("MenuButton", bar, ui.LoadMenu);
        // The lambda reads OrbitCamScript.Instance when clicked rather than now, because the
        // camera rig is only made later in Build.
        Ui.Btn("CameraHome", bar, () => OrbitCamScript.Instance.ToDefault());
    }

    // A shop (build, hire, equipment): ScrollerScript lists its items, which build themselves from their Init.
    private static GameObject Shop(UIManagerScript ui, GameObject canvas, string name, string title, GameObject item)
    {
        var panel = Ui.Panel(name, canvas);
        Ui.Label(name + "Title", panel, "", title);
        // The item prefab is handed to ScrollerScript rather than copied here; the horizontal
        // layout spaces the items 10 apart.
        var items = Ui.Panel("Items", panel, true);
        items.AddComponent<HorizontalLayoutGroup>().spacing = 10;
        items.AddComponent<ScrollerScript>().ItemPrefab = item;
        // Replace strips Panel from the name, so BuildPanel gives CloseBuild and EquipmentPanel
        // gives CloseEquipment.
        Close(ui, panel, "Close" + name.Replace("Panel", ""));
        return panel;
    }

    // A shop item: label, image, cost, info (or requirements) text, blocker, progress of the orders, buy button.
    private static GameObject Item<T>(string name, bool orders) where T : BuyItemButtonScript
    {
        var item = Ui.Prefab(name);
        item.AddComponent<Image>().sprite = new Sprite(name, 200, 300);
        var buy = item.AddComponent<T>();
        // Both background sprite names come from the prefab name, e.g. HireItem and HireItemInfo.
        buy.BackgroundSprites = Ui.Arts(name, name + "Info");
        buy.ItemLabel = Ui.Label("ItemLabel", item);
        buy.ItemImage = Ui.Img("ItemImage", item);
        buy.CostPanel = Ui.Make("Cost", item).transform;
        // Shares _resourceInd with Info and Upgrade; whichever runs first creates it, which in
        // Build is the build shop's item.
        buy.ResourceIndicatorPref = Cached(ref _resourceInd, () => Indicator("Resource", true));
        buy.Info = Ui.Label("Info", item).gameObject;
        // Info and Blocker are switched off on the prefab itself, so every copy made from it
        // starts with both off.
        buy.Info.SetActive(false);
        // orders picks the text: hire and equipment items both pass true and get
        // HireMenuRequirements, while build items get BuildMenuRequirements.
        buy.Blocker = Ui.Label("Blocker", item, "", orders ? "HireMenuRequirements" : "BuildMenuRequirements").gameObject;
        buy.Blocker.SetActive(false);
        // Only items with orders get ProgressImage and OrdersCountText; for build items both
        // fields stay unassigned here.
        if (orders)
        {
            buy.ProgressImage = Filled("Progress", item, false);
            buy.OrdersCountText = Ui.Label("Orders", buy.ProgressImage.gameObject);
        }
        buy.InfoButton = Ui.Btn("InfoButton", item);
        buy.BuyButton = Ui.Btn("BuyButton", item);
        Ui.Lighter(buy.BuyButton.gameObject);
        return item;
    }

    // An indicator of a cost (icon and count) or of a requirement (text).
    private static GameObject Indicator(string name, bool icon)
    {
        // With icon false no Image is added, so a requirement indicator has only its label, named
        // RequirementText.
        var ind = Ui.Prefab(name);
        if (icon) ind.AddComponent<Image>();
        Ui.Label(name + "Text", ind);
        return ind;
    }

    // The great temple: damaged units to heal, dead ones to resurrect (click a unit, or all), speed up with crystals.
    private static GameObject Temple(UIManagerScript ui, GameObject canvas)
    {
        var panel = Ui.Panel("GreatTemplePanel", canvas);
        var temple = panel.AddComponent<GreatTemplePanel>();
        Ui.Label("TempleTitle", panel, "", "TempleTitle");
        temple.HealContainer = Ui.Make("HealContainer", panel).transform;
        temple.ResContainer = Ui.Make("ResContainer", panel).transform;
        // The TempleUnit method is passed as the factory and only runs when the cache field is
        // empty.
        temple.TempleUnitPrefab = Cached(ref _templeUnit, TempleUnit);
        temple.CrystalsText = Ui.Label("ResCrystals", panel);
        temple.AccelerateButton = Ui.Btn("AccelerateRes", panel, temple.AccelerateRes);
        // HealAll is tied to quest 9, step 5.
        Ui.Lighter(Ui.Btn("HealAll", panel, temple.HealAll).gameObject, S(9, 5));
        Ui.Btn("ResAll", panel, temple.ResAll);
        Close(ui, panel, "CloseTemple");
        return panel;
    }

    /// <summary>
    /// Builds the temple's unit slot prefab: a portrait, two filled images for wounds and
    /// resurrection progress, an HP label, and the gold price label inside its Price container.
    /// </summary>
    private static GameObject TempleUnit()
    {
        var slot = Ui.Prefab("TempleUnit");
        slot.AddComponent<Image>();
        var unit = slot.AddComponent<TempleUnitScript>();
        unit.UnitImage = Ui.Img("UnitImage", slot);
        unit.HealthIndicator = Filled("Wounds", slot, true);
        unit.DeathIndicator = Filled("Resurrection", slot, true);
        unit.HealthText = Ui.Label("Hp", slot);
        unit.GoldContainer = Ui.Make("Price", slot);
        unit.GoldText = Ui.Label("Gold", unit.GoldContainer);
        return slot;
    }

    // Speeds a construction up for crystals.
    private static AccelerationPanelScript Acceleration(UIManagerScript ui, GameObject canvas)
    {
        var panel = Ui.Panel("AccelerationPanel", canvas);
        var acceleration = panel.AddComponent<AccelerationPanelScript>();
        Ui.Label("AccelerationTitle", panel, "", "AccelerationTitle");
        acceleration.BuildingNameText = Ui.Label("AccelerationBuilding", panel);
        acceleration.CrystalsCountText = Ui.Label("AccelerationCrystals", panel);
        acceleration.AccelerateButton = Ui.Btn("Accelerate", panel, acceleration.Accelerate);
        Close(ui, panel, "CloseAcceleration");
        return acceleration;
    }

    // A building's description, and its next level with cost, requirements and the upgrade button.
    private static BuildingInfoScript Info(UIManagerScript ui, GameObject canvas)
    {
        var panel = Ui.Panel("BuildingInfoPanel", canvas);
        var info = panel.AddComponent<BuildingInfoScript>();
        info.BuildingName = Ui.Label("InfoBuildingName", panel);
        info.BuildingImage = Ui.Img("InfoBuildingImage", panel);
        info.BuildingDescription = Ui.Label("InfoDescription", panel);
        info.UpgradeContainer = Ui.Make("NextLevel", panel);
        info.UpgradeBuildingName = Ui.Label("InfoNextName", info.UpgradeContainer);
        info.ResourcesPanel = Ui.Make("InfoCost", info.UpgradeContainer).transform;
        info.RequirementsPanel = Ui.Make("InfoRequirements", info.UpgradeContainer).transform;
        info.UpgradeButton = Ui.Btn("InfoUpgrade", info.UpgradeContainer);
        // Same cached indicators as Upgrade below; the resource one already exists from the shop
        // items, and the requirement one is first made here.
        info.ResourceIndPref = Cached(ref _resourceInd, () => Indicator("Resource", true));
        info.ReqIndPref = Cached(ref _reqInd, () => Indicator("Requirement", false));
        Close(ui, panel, "CloseInfo");
        return info;
    }

    // The next level of a building: cost, requirements and the upgrade button.
    private static UpgradePanelScript Upgrade(UIManagerScript ui, GameObject canvas)
    {
        var panel = Ui.Panel("UpgradeInfoPanel", canvas);
        var upgrade = panel.AddComponent<UpgradePanelScript>();
        Ui.Label("UpgradeInfoTitle", panel, "", "Upgrade");
        upgrade.UpgradeBuildingName = Ui.Label("UpgradeName", panel);
        upgrade.ResourcesPanel = Ui.Make("UpgradeCost", panel).transform;
        upgrade.RequirementsPanel = Ui.Make("UpgradeRequirements", panel).transform;
        upgrade.UpgradeButton = Ui.Btn("UpgradeBuilding", panel);
        // The upgrade button carries three (quest, step) pairs: quest 7 steps 0 and 1, and quest
        // 10 step 0.
        Ui.Lighter(upgrade.UpgradeButton.gameObject, S(7, 0), S(7, 1), S(10, 0));
        upgrade.ResourceIndPref = Cached(ref _resourceInd, () => Indicator("Resource", true));
        upgrade.ReqIndPref = Cached(ref _reqInd, () => Indicator("Requirement", false));
        Close(ui, panel, "CloseUpgrade");
        return upgrade;
    }

    // A building's menu: its name and the buttons its LocalMenuScript asks for (info, shop, upgrade).
    private static T Menu<T>(UIManagerScript ui, GameObject canvas, string name) where T : BuildingMenuScript
    {
        var panel = Ui.Panel(name, canvas);
        // AddComponent<T> lets ResourcesMenu get its subclass while these base fields are filled
        // in the same way.
        var menu = panel.AddComponent<T>();
        menu.BuildingLabel = Ui.Label(name + "Label", panel);
        menu.ButtonsRoot = Ui.Make(name + "Buttons", panel).transform;
        // BuildingMenu and ResourcesMenu share one MenuItem prefab.
        menu.ButtonPrefab = Cached(ref _menuButton, MenuButton);
        // Unlike the other panels, this close button goes through HideBuildingMenu rather than
        // ClosePanel.
        Ui.Btn("Close" + name, panel, ui.HideBuildingMenu);
        return menu;
    }

    // A menu button: its image and, as second child, its icon (both get the sprite), and a highlight.
    private static GameObject MenuButton()
    {
        var button = Ui.Prefab("MenuItem");
        var image = button.AddComponent<Image>();
        // The root Image becomes the Button's target graphic, so state changes tint that image.
        button.AddComponent<Button>().image = image;
        // Frame is added first, which makes Icon the second child.
        Ui.Img("Frame", button);
        Ui.Img("Icon", button);
        Ui.Lighter(button);
        return button;
    }

    // The mine's and sawmill's menu: produce and capacity, gather, and a day's double production for crystals.
    private static ResourcesMenuScript ResourcesMenu(UIManagerScript ui, GameObject canvas)
    {
        // Starts from the generic menu, then adds the resource widgets to the same panel object.
        var menu = Menu<ResourcesMenuScript>(ui, canvas, "ResourcesMenu");
        var panel = menu.gameObject;
        menu.ResourceIcon = Ui.Img("ResourceIcon", panel);
        menu.ResourceSlider = Ui.Slide("Produced", panel);
        // The fill image is made on the slider's object; ResourceSliderImages holds two sprites,
        // gold then wood.
        menu.SliderFill = Ui.Img("ProducedFill", menu.ResourceSlider.gameObject);
        menu.ResourceSliderImages = Ui.Arts("GoldFill", "WoodFill");
        menu.ResourcesText = Ui.Label("ProducedText", panel);
        menu.GatherResourcesButton = Ui.Btn("Gather", panel);
        menu.TimePanel = Ui.Make("BoostTime", panel, false);
        menu.TimeText = Ui.Label("BoostTimeLeft", menu.TimePanel);
        menu.CrystalText = Ui.Label("BoostCrystals", panel);
        menu.AccelerateButton = Ui.Btn("Boost", panel, menu.Accelerate);
        return menu;
    }

    private static Image Filled(string name, GameObject parent, bool active)
    {
        var image = Ui.Img(name, parent, null, active);
        // Filled makes the Image draw according to its fill amount, so it can show a fraction.
        image.type = Image.Type.Filled;
        return image;
    }

    private static void Close(UIManagerScript ui, GameObject panel, string name)
    {
        // The lambda captures this panel, so each close button closes only the panel it was made
        // for.
        Ui.Btn(name, panel, () => ui.ClosePanel(panel));
    }

    private static GameObject Cached(ref GameObject cache, System.Func<GameObject> make)
    {
        // Creates the object only when the field holds none; later callers with the same field get
        // the first object, and their own make is never run.
        if (!cache) cache = make();
        return cache;
    }

    private static Vector2 S(int quest, int step)
    {
        // quest goes to x and step to y.
        return new Vector2(quest, step);
    }
}
