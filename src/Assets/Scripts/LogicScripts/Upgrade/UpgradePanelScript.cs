/*
 * Fills the upgrade panel for one building with the next level's name, its building requirements
 * and its resource costs, each shown in red when unmet. Init must be called before a click,
 * because it stores the building that OnUpgradeClick later charges and starts. Every lookup uses
 * Level + 1, the level the upgrade would reach. The button is enabled only when requirements,
 * resources and free builders all allow the upgrade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanelScript : MonoBehaviour
{
    public Text UpgradeBuildingName;
    public Button UpgradeButton;
    public Transform ResourcesPanel;
    public Transform RequirementsPanel;
    public GameObject ResourceIndPref;
    public GameObject ReqIndPref;
    private BuildingScript _building;
    void Awake()
    {
        // The listener is added once here, so repeated Init calls on the reused panel do not stack
        // handlers.
        UpgradeButton.onClick.AddListener(OnUpgradeClick);
    }
    public void Init(BuildingScript building)
    {
        gameObject.SetActive(true);
        _building = building;
        XML_BuildingDescription desc = _building.XmlDescription;
        // The three checks run in order, and the first one that fails disables the button; all
        // must pass for it to stay interactable.
        if (!BuildManagerScript.Instance.CanBuild(new BuildingRequirement(_building.Type.ToString(), _building.Level+1)))
        {
            UpgradeButton.interactable = false;
        }
        else if (!GlobalDataScript.Instance.CanBuild(desc.CostsArray[_building.Level + 1]))
        {
            UpgradeButton.interactable = false;
        }
        else if (!GlobalDataScript.Instance.IsBuildersAvailable)
        {
            UpgradeButton.interactable = false;
        }
        else
        {
            UpgradeButton.interactable = true;
        }
        UpgradeBuildingName.text = LocalizationManager.GetText(desc.NamesArray[_building.Level + 1]).ToUpper();
        int childs = RequirementsPanel.childCount;
        // DestroyImmediate removes the child at once, so index 0 always points at the next
        // remaining child until the count taken beforehand runs out.
        for (int i = childs - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(RequirementsPanel.GetChild(0).gameObject);
        }
        BuildingRequirement[] reqs = desc.Requirements2DArray[_building.Level+1];
        foreach (var req in reqs)
        {
            BuildingTypes type = BuildingTypesConverter.GetType(req.BuildingType);
            XML_BuildingDescription d = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(type);
            string levelName = LocalizationManager.GetText(d.NamesArray[req.Level]);
            GameObject reqInd = Instantiate(ReqIndPref) as GameObject;
            reqInd.transform.SetParent(RequirementsPanel, false);
            Text txt = reqInd.GetComponentInChildren<Text>();
            txt.text = levelName;
            // A requirement is white when that building level is already built and red otherwise.
            txt.color = BuildManagerScript.Instance.IsBuilded(req) ? Color.white : Color.red;
        }
        childs = ResourcesPanel.childCount;
        for (int i = childs - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(ResourcesPanel.GetChild(0).gameObject);
        }
        BuildCost cost = desc.CostsArray[_building.Level + 1];
        // Only resources with a non-zero cost get an indicator, and it is red when the player
        // holds less than the cost.
        if (cost.Gold > 0)
        {
            GameObject ind = Instantiate(ResourceIndPref) as GameObject;
            ind.transform.SetParent(ResourcesPanel, false);
            ind.GetComponentInChildren<Image>().sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Gold];
            Text txt = ind.GetComponentInChildren<Text>();
            txt.text = cost.Gold.ToString();
            txt.color = GlobalDataScript.Instance.Gold >= cost.Gold ? Color.white : Color.red;
        }
        if (cost.Wood > 0)
        {
            GameObject ind = Instantiate(ResourceIndPref) as GameObject;
            ind.transform.SetParent(ResourcesPanel, false);
            ind.GetComponentInChildren<Image>().sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Wood];
            Text txt = ind.GetComponentInChildren<Text>();
            txt.text = cost.Wood.ToString();
            txt.color = GlobalDataScript.Instance.Wood >= cost.Wood ? Color.white : Color.red;
        }
        if (cost.Crystals > 0)
        {
            GameObject ind = Instantiate(ResourceIndPref) as GameObject;
            ind.transform.SetParent(ResourcesPanel, false);
            ind.GetComponentInChildren<Image>().sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Crystals];
            Text txt = ind.GetComponentInChildren<Text>();
            txt.text = cost.Crystals.ToString();
            txt.color = GlobalDataScript.Instance.Crystals >= cost.Crystals ? Color.white : Color.red;
        }
    }
    void OnUpgradeClick()
    {
        BuildCost cost = _building.XmlDescription.CostsArray[_building.Level + 1];
        // Costs are read again at click time, and population is subtracted along with gold, wood
        // and crystals even though Init shows no population indicator.
        GlobalDataScript.Instance.SubstractResources(cost.Gold, cost.Wood, cost.Population, cost.Crystals);
        // The building itself runs the upgrade for cost.Time in the UpgradeInProgress state, and
        // the panel closes right after.
        _building.StartBuild(cost.Time, BuildingScript.BuildingState.UpgradeInProgress);
        UIManagerScript.Instance.ClosePanel(gameObject);
    }
}
