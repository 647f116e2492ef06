/*
 * Shows a resource producer's building menu with a stored-amount slider, an icon chosen by
 * building type and a crystal-paid boost with its remaining time. Init fills every field from the
 * building in the given local menu and is called again after each boost, so the view is rebuilt
 * rather than patched. Update only redraws the boost timer, and stays idle until Init has set the
 * building.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class ResourcesMenuScript : BuildingMenuScript 
{
    public Button GatherResourcesButton;
    public Slider ResourceSlider;
    public Text ResourcesText;
    public Image ResourceIcon;
    public Image SliderFill;
    public Sprite[] ResourceSliderImages;
    public GameObject TimePanel;
    public Text TimeText;
    public Text CrystalText;
    public Button AccelerateButton;
    protected ResourcesProducerScript _building;
    private const int CrystalsCost = 15;
    
    /// <summary>
    /// Init common part. Add button GatherResources listener.
    /// </summary>
    public override void Init(LocalMenuScript localMenu)
    {
        base.Init(localMenu);
        // Clearing first keeps GatherResources from being attached once more on each call, since
        // Accelerate calls Init again.
        GatherResourcesButton.onClick.RemoveAllListeners();
        GatherResourcesButton.onClick.AddListener(GatherResources);
        _building = localMenu.Building as ResourcesProducerScript;
        // A sawmill gets the wood icon and slider image 1, and a mine gets gold and image 0; any
        // other producer keeps the sprites already set.
        if (_building is SawmillScript)
        {
            ResourceIcon.sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Wood];
            SliderFill.sprite = ResourceSliderImages[1];
        }
        else if (_building is MineScript)
        {
            ResourceIcon.sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Gold];
            SliderFill.sprite = ResourceSliderImages[0];
        }
        var res = _building.ResourceCount;
        var max = (_building.XmlDescription as XML_ResourcesProducerDescription).CapacityArray[_building.Level];
        // The slider shows the filled share of the capacity for the current level, e.g. 50 stored
        // of 200 gives 0.25.
        ResourceSlider.value = res / max;
        ResourcesText.text = (int)res + "/" + max;
        CrystalText.text = CrystalsCost.ToString();
        CrystalText.color = GlobalDataScript.Instance.Crystals >= CrystalsCost ? Color.white : Color.red;
        AccelerateButton.interactable = GlobalDataScript.Instance.Crystals >= CrystalsCost;
        TimePanel.SetActive(_building.BoostTime > 0);
    }
    
    protected virtual void Update()
    {
        // Until Init has set the building, this Unity null check skips the redraw.
        if (!_building)
        {
            return;
        }
        
        TimeSpan timeSpan = TimeSpan.FromSeconds(_building.BoostTime);
        // Total hours are not capped at 24 and fields are not zero-padded: 93784 s gives 26 hours,
        // 3 minutes, 4 seconds, shown as "26:3:4".
        TimeText.text = string.Format("{0}:{1}:{2}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
    }
    
    protected virtual void GatherResources()
    {
        _building.CollectResources();
        UIManagerScript.Instance.HideBuildingMenu();
    }
    
    public void Accelerate()
    {
        // 86400 seconds is one day of boost.
        _building.AddBoostTime(86400f);
        GlobalDataScript.Instance.SubstractResources(0, 0, 0, CrystalsCost);
        MetricaEventsManager.ReportCrystalsEvent(false, CrystalsCost);
        // Re-running Init refreshes the crystal text colour, the button state and the time panel
        // after the crystals were spent.
        Init(CurrentLocalMenu);
    }
}
