/*
 * Central controller for the menu scene's HUD and pop-up panels, reached through the static
 * Instance set in Awake. It keeps at most one panel as the active one. Every Show method goes
 * through OnMenuEnabled, which closes the previous panel before recording the new one and raising
 * the static CamDisabled flag. ClosePanel and HideBuildingMenu clear that state again. It also
 * refreshes the resource labels, sliders and crystal icon, and the builders counter, from
 * GlobalDataScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;

public class UIManagerScript : MonoBehaviour
{
    /// <summary>
    /// Backed by int, so Gold is 0, Wood 1, Population 2 and Crystals 3.
    /// </summary>
    public enum ResourceType : int
    {
        Gold, Wood, Population, Crystals
    }

    public static UIManagerScript Instance;
    /// <summary>
    /// Static, so it is true whenever any panel opened through this class is still open, and other
    /// code can read it without a reference.
    /// </summary>
    public static bool CamDisabled;
    public Text GoldLabel;
    public Text WoodLabel;
    public Text PopulationLabel;
    public Text CrystalsLabel;
    public Text BuildersText;
    public Slider GoldSlider;
    public Slider WoodSlider;
    public Image CrystalsImage;
    public Sprite[] CrystalsIndicatorSprites;

    public Sprite[] ResourcesSprites;
    public Sprite[] LocationSprites;
    public Sprite[] BuildingMenuButtonSprites;
    public Sprite[] QuestSprites;
    public BuildingMenuScript BuildingMenu;
    public BuildingMenuScript ResourcesMenu;
    public GameObject BuildPanel, HirePanel, EquipmentPanel, GreatTemplePanel, UnitsPanel, Map, InventoryPanel, QuestPanel, WarningPanel, TutorialPanel, RewardPanel, ForgeItemsRewardPanel, RatePanel;
    public AccelerationPanelScript AccelerationPanel;
    public BuildingInfoScript BuildingInfoPanel;
    public UpgradePanelScript UpgradeInfoPanel;

    private ScrollerScript _buildContent;
    private GameObject _activePanel;

    private void Awake()
    {
        // A static field outlives a scene reload, so it is reset here so that a stale value from
        // the previous load is cleared.
        CamDisabled = false;
        Instance = this;
        _buildContent = BuildPanel.GetComponentInChildren<ScrollerScript>();
    }

    public void UpdateBuildersIndicator()
    {
        BuildersText.text = GlobalDataScript.Instance.BuildsInProgress + "/" + GlobalDataScript.Instance.BuildersCount;
    }

    public void LoadMenu()
    {
        GlobalDataScript.Instance.LoadMenu();
    }

    //Panels
    private void OnMenuEnabled(GameObject menu)
    {
        // Building menus close through their own Hide. Every other panel goes through ClosePanel,
        // which also clears state, plays a click and runs the tutorial check.
        if (_activePanel)
        {
            BuildingMenuScript bld = _activePanel.GetComponent<BuildingMenuScript>();
            if (bld)
            {
                bld.Hide();
            }
            else
            {
                ClosePanel(_activePanel);
            }
        }
        // Must come after the close above, because ClosePanel sets _activePanel to null and
        // CamDisabled to false.
        _activePanel = menu;
        CamDisabled = true;
    }

    public void ShowBuildingMenu(bool show, LocalMenuScript menu = null)
    {
        if (show)
        {
            // A null menu fails this type test, so it goes to the general BuildingMenu.
            if (menu is ResourcesProducerMenuScript)
            {
                OnMenuEnabled(ResourcesMenu.gameObject);
                ResourcesMenu.Init(menu);
            }
            else
            {
                OnMenuEnabled(BuildingMenu.gameObject);
                BuildingMenu.Init(menu);
            }
        }
        else
        {
            // HideBuildingMenu hides both building menus, whichever one was open.
            HideBuildingMenu();
        }
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void HideBuildingMenu()
    {
        _activePanel = null;
        CamDisabled = false;
        BuildingMenu.Hide();
        ResourcesMenu.Hide();
    }

    public void OnBuildClick()
    {
        // Reopening the already active build panel does nothing, which avoids closing and
        // rebuilding it.
        if (_activePanel == BuildPanel)
        {
            return;
        }
        OnMenuEnabled(BuildPanel);
        BuildingTypes[] buildings = BuildManagerScript.Instance.GetAvailableBuildings();
        // The scroller is sized to the list first, so Items has one entry per building index used
        // in the loop.
        _buildContent.Init(buildings.Length);
        for (int i = 0; i < buildings.Length; i++)
        {
            _buildContent.Items[i].GetComponent<BuildButtonScript>().Init(buildings[i]);
        }
        BuildPanel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowItemProductionMenu(ItemsProducerScript producer)
    {
        GameObject panel;
        // The panel is chosen by producer type. Any producer that is not a units, forge or magic
        // tower producer falls through to the Great Temple panel.
        if (producer is UnitsProducerScript)
        {
            panel = HirePanel;
        }
        else if (producer is ForgeScript || producer is MagicTowerScript)
        {
            panel = EquipmentPanel;
        }
        else
        {
            panel = GreatTemplePanel;
        }

        OnMenuEnabled(panel);

        ScrollerScript uiContent = panel.GetComponentInChildren<ScrollerScript>();
        string[] items = producer.GetAvailableItems();
        uiContent.Init(items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            uiContent.Items[i].GetComponent<BuyItemButtonScript>().Init(items[i], producer);
        }
        panel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void OnUnitsClick()
    {
        if (_activePanel == UnitsPanel)
        {
            return;
        }

        OnMenuEnabled(UnitsPanel);
        UnitsPanel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowInventory()
    {
        if (_activePanel == InventoryPanel)
        {
            return;
        }

        OnMenuEnabled(InventoryPanel);
        InventoryPanel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowGreatTemplePanel()
    {
        if (_activePanel == GreatTemplePanel)
        {
            return;
        }

        OnMenuEnabled(GreatTemplePanel);
        GreatTemplePanel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowMap()
    {
        // With no battle units the warning panel opens instead of the map. There is no
        // already-open check here, so the map reinitializes on each call.
        if (!UnitsManagerScript.Instance.GetBattleUnits().Any())
        {
            ShowWarningPanel();
            return;
        }
        OnMenuEnabled(Map);
        Map.SetActive(true);
        MapManagerScript.Instance.UpdateIndicators();
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowQuestPanel()
    {
        if (_activePanel == QuestPanel)
        {
            return;
        }

        OnMenuEnabled(QuestPanel);
        // The quest list gets one more entry than the tutorial step number. At step 3, for
        // example, it shows four entries and marks the quest as seen.
        QuestPanel.GetComponentInChildren<VerticalScrollerScript>().Init(TutorialManagerScript.Number + 1);
        QuestPanel.SetActive(true);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
        if (TutorialManagerScript.Number == 3)
        {
            PlayerData.QuestShowed = true;
        }
    }

    public void ShowBuildingInfo(BuildingScript building)
    {
        OnMenuEnabled(BuildingInfoPanel.gameObject);
        BuildingInfoPanel.Init(building);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowUpgradeInfo(BuildingScript building)
    {
        OnMenuEnabled(UpgradeInfoPanel.gameObject);
        UpgradeInfoPanel.Init(building);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ShowTutorialPanel(string text)
    {
        OnMenuEnabled(TutorialPanel);
        TutorialPanel.GetComponent<TutorialPanelScript>().Init(text);
    }

    public void ShowAcceleartionPanel(BuildingScript building)
    {
        OnMenuEnabled(AccelerationPanel.gameObject);
        AccelerationPanel.Init(building);
    }

    public void ShowRewardPanel(int gold, int wood)
    {
        OnMenuEnabled(RewardPanel);
        RewardPanelScript rwd = RewardPanel.GetComponent<RewardPanelScript>();
        rwd.Init(gold, wood);
        RewardPanel.SetActive(true);
    }

    public void ShowForgeItemsReward()
    {
        OnMenuEnabled(ForgeItemsRewardPanel);
        ForgeItemsRewardPanel.SetActive(true);
    }

    public void ShowWarningPanel()
    {
        OnMenuEnabled(WarningPanel);
        WarningPanel.SetActive(true);
    }

    public void ShowRatePanel()
    {
        OnMenuEnabled(RatePanel);
        RatePanel.SetActive(true);
    }

    public void ClosePanel(GameObject panel)
    {
        _activePanel = null;
        panel.SetActive(false);
        CamDisabled = false;
        // The tutorial conditions are checked after every panel close, including the closes that
        // OnMenuEnabled triggers when it switches panels.
        TutorialManagerScript.Instance.CheckConditions();
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void ToBattle()
    {
        GlobalDataScript.Instance.LoadBattlefield();
    }

    public void OnResourcesUpdates()
    {
        // The Battlefield scene skips this refresh, so these labels only update in the menu scene.
        if (SceneManager.GetActiveScene().name == "Battlefield")
        {
            return;
        }
        int gold = (int)GlobalDataScript.Instance.Gold;
        int wood = (int)GlobalDataScript.Instance.Wood;
        int cry = GlobalDataScript.Instance.Crystals;
        GoldLabel.text = gold.ToString();
        // Each slider shows the resource amount relative to the shared GlobalCapacity.
        GoldSlider.value = gold / GlobalDataScript.Instance.GlobalCapacity;
        WoodLabel.text = wood.ToString();
        WoodSlider.value = wood / GlobalDataScript.Instance.GlobalCapacity;
        PopulationLabel.text = GlobalDataScript.Instance.Population.ToString();
        CrystalsLabel.text = cry.ToString();
        // Sprite 1 is used when there are any crystals, sprite 0 when there are none.
        CrystalsImage.sprite = CrystalsIndicatorSprites[cry > 0 ? 1 : 0];
    }
}
