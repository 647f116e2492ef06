// Scene "Battlefield" (build index 2): the battle manager with its twelve panels and placeholders, the
// controllers, the start, end and surrender panels, the battle hints and the inventory for scrolls.
// The player's units come from UnitsManagerScript's UnitsRoot, the enemies from the location's data; both
// are put on PlaceholdersRoot/<Side>Place<row><ordinal> (row 1 is the front). A target is clicked on the
// unit, e.g. `click EnemyPlace11/Goblin(Clone)`, or on its panel, e.g. `click EnemyPanel11`.
using UnityEngine;
using UnityEngine.UI;
using Steps = BattleTutorialScript.TutorialSteps;

public static class BattleScene
{
    public static void Build()
    {
        Audio.Build();
        // Awake: each sets its Instance (the controllers take the squad and make the enemies);
        // Start of BattleManagerScript then gathers both, fills the panels and places the units.
        var manager = Ui.Make("BattleManager").AddComponent<BattleManagerScript>();
        var player = Ui.Make("PlayerController").AddComponent<BattlePlayerControllerScript>();
        Ui.Make("AIController").AddComponent<BattleAIControllerScript>();
        var tutorial = Ui.Make("BattleTutorial").AddComponent<BattleTutorialScript>();

        var canvas = Ui.Make("Canvas");
        canvas.AddComponent<Canvas>();
        manager.Canvas = canvas;
        manager.BattleMarkers = Ui.Arts("ActiveMarker", "AttackMarker");
        var sides = new[] { Ui.Make("PlayerSide", canvas), Ui.Make("EnemySide", canvas) };
        var places = Ui.Make("PlaceholdersRoot");
        manager.PlaceholdersRoot = places.transform;
        foreach (bool enemy in new[] { false, true })
            for (int row = 0; row < 2; row++)
                for (int ordinal = 0; ordinal < 3; ordinal++)
                {
                    string side = enemy ? "Enemy" : "Player", at = "" + row + ordinal;
                    var position = new Vector2(row, ordinal);
                    Panel(side + "Panel" + at, sides[enemy ? 1 : 0], position, enemy);
                    var place = Ui.Add<BattlePositionPlaceholderScript>(side + "Place" + at, places);
                    place.BattlePosition = position;
                    place.IsDefender = enemy;
                    place.transform.localPosition = new Vector3((enemy ? 1 : -1) * (4 - 2 * row), 0, 2 * (ordinal - 1));
                }

        var hud = Ui.Make("Hud", canvas);
        var defence = Ui.Btn("DefenceButton", hud, player.OnDefenceButton);
        var wait = Ui.Btn("WaitButton", hud, player.OnWaitButton);
        var surrender = Ui.Panel("SurrenderPanel", canvas).AddComponent<SurrendPanelScript>();
        var surrenderButton = Ui.Btn("SurrenderButton", hud, surrender.Enable);
        Ui.Label("SurrenderText", surrender.gameObject, "", "Surrender");
        Ui.Btn("SurrenderYes", surrender.gameObject, player.Surrend).onClick.AddListener(surrender.Close);
        Ui.Btn("SurrenderNo", surrender.gameObject, surrender.Close);
        var inventory = PlayerPanels.Inventory(canvas).GetComponent<InventoryPanelScript>();
        Ui.Btn("InventoryButton", hud, inventory.Enable);

        var start = Ui.Panel("StartPanel", canvas, true).AddComponent<BattleStartPanelScript>();
        start.LocationLabel = Ui.Label("LocationLabel", start.gameObject);
        start.RewardPanel = Reward("Start", start.gameObject, out start.GoldText, out start.WoodText);
        start.StartButton = Ui.Btn("StartButton", start.gameObject, manager.StartBattle);

        var end = Ui.Panel("EndPanel", canvas).AddComponent<BattleEndPanelScript>();
        manager.EndPanel = end;
        end.EndLabel = Ui.Label("EndLabel", end.gameObject);
        end.RewardPanel = Reward("End", end.gameObject, out end.GoldText, out end.WoodText);
        Ui.Btn("HomeButton", end.gameObject, player.GoHome);

        // The hints (first battle; surrender and range later): the text panel, and a pointer at the control each hint speaks of.
        tutorial.TutorialPanel = Ui.Panel("TutorialPanel", canvas).AddComponent<TutorialPanelScript>();
        Ui.Label("TutorialText", tutorial.TutorialPanel.gameObject).gameObject.AddComponent<RectTransform>();
        Hint(Steps.Attack, sides[1]);
        Hint(Steps.Block, defence.gameObject);
        Hint(Steps.Wait, wait.gameObject);
        Hint(Steps.Death, sides[1]);
        Hint(Steps.Surrender, surrenderButton.gameObject);
        Hint(Steps.Range, defence.gameObject);
    }

    // A battle panel: a button showing the unit at (row, ordinal) of its side, its HP and markers.
    private static void Panel(string name, GameObject side, Vector2 position, bool enemy)
    {
        var go = Ui.Btn(name, side).gameObject;
        var panel = go.AddComponent<BattlePanelScript>();
        panel.RepresentedPosition = position;
        panel.IsDefence = enemy;
        panel.UnitImage = Ui.Img("Unit", go);
        panel.MarkerImage = Ui.Img("Marker", go);
        panel.HpbarImage = Ui.Img("HpLost", go);
        panel.HpText = Ui.Label("Hp", go);
        panel.DeathImage = Ui.Label("Dead", go, "dead").gameObject;
        panel.DeathImage.SetActive(false);
        panel.ExpGainedPanel = Ui.Make("Exp", go, false);
        Ui.Label("ExpText", panel.ExpGainedPanel);
        panel.DamageIndicator = Ui.Add<DamageIndicatorScript>("Damage", go, false);
        panel.DamageIndicator.TextField = Ui.Label("DamageText", panel.DamageIndicator.gameObject);
    }

    // A reward panel with gold and wood, each text in a box of its own (the scripts hide the box).
    private static GameObject Reward(string prefix, GameObject parent, out Text gold, out Text wood)
    {
        var reward = Ui.Make(prefix + "Reward", parent);
        Ui.Label(prefix + "RewardTitle", reward, "", "Reward");
        gold = Ui.Label(prefix + "Gold", Ui.Make(prefix + "GoldBox", reward));
        wood = Ui.Label(prefix + "Wood", Ui.Make(prefix + "WoodBox", reward));
        return reward;
    }

    private static void Hint(Steps step, GameObject control)
    {
        Ui.Label("Hint" + step, control, "<- here").gameObject.AddComponent<BattleTutorialElement>().TutorialStep = step;
    }
}
