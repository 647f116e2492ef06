/*
 * Fills a building info panel for one building and lets the player start its upgrade. Init shows
 * the current level's name, image and description. When a higher level exists, it also builds an
 * upgrade section: it enables or disables the upgrade button, then rebuilds the requirement rows
 * and cost rows from prefabs, tinting each one red when it is unmet. Awake wires the button to
 * OnUpgradeClick, which uses the building stored by the last Init call, so Init must run before a
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingInfoScript : MonoBehaviour {
	public Text BuildingName;
	public Image BuildingImage;
	public Text BuildingDescription;
	public GameObject UpgradeContainer;
	public Text UpgradeBuildingName;
	public Button UpgradeButton;
	public Transform ResourcesPanel;
	public Transform RequirementsPanel;
	public GameObject ResourceIndPref;
	public GameObject ReqIndPref;

	/// <summary>
	/// Set by Init and read by OnUpgradeClick; it stays null until Init has run.
	/// </summary>
	private BuildingScript _building;

	private void Awake()
	{
		UpgradeButton.onClick.AddListener(OnUpgradeClick);
	}

	public void Init(BuildingScript building)
	{
		gameObject.SetActive(true);

		_building = building;
		var descr = _building.XmlDescription;

		// Every array in the description is indexed by level, so Level 0 reads NamesArray[0],
		// DescriptionsArray[0] and so on.
		BuildingName.text = LocalizationManager.GetText(descr.NamesArray[_building.Level]);
		BuildingImage.sprite = BuildManagerScript.Instance.BuildingImages[(int)_building.Type];
		BuildingDescription.text = LocalizationManager.GetText(descr.DescriptionsArray[_building.Level]);

		// An upgrade exists only while Level is below the last index of NamesArray. For example,
		// with three names, levels 0 and 1 show the upgrade section and level 2 hides it.
		if (_building.Level < descr.NamesArray.Length - 1)
		{
			UpgradeContainer.SetActive(true);

			// The checks run in order: building requirements for the next level, then the
			// next-level cost, then free builders. The first one that fails disables the button,
			// and it is enabled only if all three pass.
			if (!BuildManagerScript.Instance.CanBuild(new BuildingRequirement(_building.Type.ToString(), _building.Level + 1)))
				UpgradeButton.interactable = false;
			else if (!GlobalDataScript.Instance.CanBuild(descr.CostsArray[_building.Level + 1]))
				UpgradeButton.interactable = false;
			else if (!GlobalDataScript.Instance.IsBuildersAvailable)
				UpgradeButton.interactable = false;
			else
				UpgradeButton.interactable = true;

			UpgradeBuildingName.text = LocalizationManager.GetText(descr.NamesArray[_building.Level + 1]).ToUpper();
            
			// The count is taken before the loop because each DestroyImmediate removes child 0 at
			// once and shrinks childCount. GetChild(0) therefore returns the next child on each
			// pass; a deferred Destroy would keep returning the same child.
			var count = RequirementsPanel.childCount;
			for (var i = 0; i < count; i++)
				DestroyImmediate(RequirementsPanel.GetChild(0).gameObject);

            
			// Each requirement names a building type and level. It is shown as that building's
			// localized name for the given level.
			var reqs = descr.Requirements2DArray[_building.Level + 1];
			foreach (var req in reqs)
			{
			    var type = BuildingTypesConverter.GetType(req.BuildingType);
			    var descr1 = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(type);
			    var text = LocalizationManager.GetText(descr1.NamesArray[req.Level]);

				var obj = Instantiate(ReqIndPref) as GameObject;
				obj.transform.SetParent(RequirementsPanel, false);

				var t = obj.GetComponentInChildren<Text>();
				t.text = text;

				// White when the required building is already built, red otherwise.
				t.color = BuildManagerScript.Instance.IsBuilded(req) ? Color.white : Color.red;
			}


			count = ResourcesPanel.childCount;
			for (var i = 0; i < count; i++)
			    DestroyImmediate(ResourcesPanel.GetChild(0).gameObject);


			// Only gold, wood and crystals with a nonzero amount get a row. A row turns red when
			// current stock is below the amount.
			var cost = descr.CostsArray[_building.Level + 1];

			if (cost.Gold > 0)
			{
				var obj = Instantiate(ResourceIndPref) as GameObject;
				obj.transform.SetParent(ResourcesPanel, false);

				var img = obj.GetComponentInChildren<Image>();
				img.sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Gold];

				var t = obj.GetComponentInChildren<Text>();
				t.text = cost.Gold.ToString();
				t.color = GlobalDataScript.Instance.Gold >= cost.Gold ? Color.white : Color.red;
			}

			if (cost.Wood > 0)
			{
				var obj = Instantiate(ResourceIndPref) as GameObject;
				obj.transform.SetParent(ResourcesPanel, false);

				var img = obj.GetComponentInChildren<Image>();
				img.sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Wood];

				var t = obj.GetComponentInChildren<Text>();
				t.text = cost.Wood.ToString();
				t.color = GlobalDataScript.Instance.Wood >= cost.Wood ? Color.white : Color.red;
			}

			if (cost.Crystals > 0)
			{
				var obj = Instantiate(ResourceIndPref) as GameObject;
				obj.transform.SetParent(ResourcesPanel, false);

				var img = obj.GetComponentInChildren<Image>();
				img.sprite = UIManagerScript.Instance.ResourcesSprites[(int)UIManagerScript.ResourceType.Crystals];

				var t = obj.GetComponentInChildren<Text>();
				t.text = cost.Crystals.ToString();
				t.color = GlobalDataScript.Instance.Crystals >= cost.Crystals ? Color.white : Color.red;
			}

		}
		else
			UpgradeContainer.SetActive(false);
	}

	private void OnUpgradeClick()
	{
		// This is the next-level cost, the same entry Init displayed.
		var cost = _building.XmlDescription.CostsArray[_building.Level + 1];

		GlobalDataScript.Instance.SubstractResources(cost.Gold, cost.Wood, cost.Population, cost.Crystals);

		// Passes the upgrade duration and the UpgradeInProgress state to the building.
		_building.StartBuild(cost.Time, BuildingScript.BuildingState.UpgradeInProgress);

		UIManagerScript.Instance.ClosePanel(gameObject);
	}

    
}
