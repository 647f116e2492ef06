/*
 * Drives one button in the build menu for a single building type. Init must run first: it caches
 * the Build, its cost and its XML description, fills the label, image and cost, sets the state,
 * and registers a step id with Lighter. UpdateState picks a state from requirements first, then
 * resources. SetState either marks the missing resources or hides the cost behind a blocker.
 * PerformBuild hands the Build to BuildManagerScript and closes the build panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildButtonScript : BuyItemButtonScript
{
    private BuildingTypes _buildingType;

    private Build _build;
    private XML_BuildingDescription _desc;

    public void Init(BuildingTypes buildType)
    {
        // InfoText is set here because the overridden text setters below write into it.
        InfoText = Info.GetComponent<Text>();

        _buildingType = buildType;
        _build = new Build(_buildingType);
        _desc = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(_buildingType);

        // NamesArray is indexed by level (see SetReqText), so entry 0 gives the level-0 name.
        ItemLabel.text = LocalizationManager.GetText(_desc.NamesArray[0]);
        ItemImage.sprite = BuildManagerScript.Instance.BuildingImages[(int)_buildingType];
        SetResources(_build.Cost);
        UpdateState();

		// Building types without a case register no step id with Lighter.
		switch (_buildingType)
	    {
			case BuildingTypes.BuilderHouse:
				Lighter.AddStepIds(new Vector2(0, 0)); // Дом строителей
			    break;
			 case BuildingTypes.Mine:
				Lighter.AddStepIds(new Vector2(2, 0)); // Шахта
			    break;
			case BuildingTypes.Sawmill:		
				Lighter.AddStepIds(new Vector2(2, 0)); // Лесопилка
			    break;
			case BuildingTypes.Warehouse:		
				Lighter.AddStepIds(new Vector2(2, 0)); // Склад
			    break;
			case BuildingTypes.CitizenHouse:
				Lighter.AddStepIds(new Vector2(3, 0)); // Источник жизни
			    break;
			case BuildingTypes.Casern:
				Lighter.AddStepIds(new Vector2(3, 0)); // Казарма
			    break;
			case BuildingTypes.MagicTower:
				Lighter.AddStepIds(new Vector2(8, 0)); // Магическая Башня
			    break;
			case BuildingTypes.GreatTemple:
				Lighter.AddStepIds(new Vector2(8, 0)); // Святилище
			    break;
			case BuildingTypes.Forge:
				Lighter.AddStepIds(new Vector2(8, 0)); // Кузница
			    break;
			case BuildingTypes.Archery:
				Lighter.AddStepIds(new Vector2(11, 0)); // Стрельбище
			    break;
			case BuildingTypes.Healers:
				Lighter.AddStepIds(new Vector2(11, 0)); // Дом эльфов
			    break;
			case BuildingTypes.MagicSchool:
				Lighter.AddStepIds(new Vector2(11, 0)); // Школа Магии
			    break;
	    }

    }

    public override void UpdateState()
    {
        // Requirements are checked before cost, so a building lacking both shows NoReq, not NoRes.
        if (!BuildManagerScript.Instance.CanBuild(new BuildingRequirement(_buildingType.ToString())))
        {
            SetState(States.NoReq);
        }
        else if (!GlobalDataScript.Instance.CanBuild(_build.Cost))
        {
            SetState(States.NoRes);
        }
        else
        {
            SetState(States.CanBuild);
        }
    }

    protected override void SetState(States state)
    {
        base.SetState(state);
        if (state == States.NoRes)
        {
            // Each resource is compared on its own. For example, a cost of Gold 100 with 80 held
            // turns only the gold text red.
            if (_build.Cost.Gold > GlobalDataScript.Instance.Gold)
                ResourcesTexts[(int)UIManagerScript.ResourceType.Gold].color = Color.red;
            if (_build.Cost.Wood > GlobalDataScript.Instance.Wood)
                ResourcesTexts[(int)UIManagerScript.ResourceType.Wood].color = Color.red;
            if (_build.Cost.Population > GlobalDataScript.Instance.Population)
                ResourcesTexts[(int)UIManagerScript.ResourceType.Population].color = Color.red;
            if (_build.Cost.Crystals > GlobalDataScript.Instance.Crystals)
                ResourcesTexts[(int)UIManagerScript.ResourceType.Crystals].color = Color.red;
        }
        else if (state == States.NoReq)
        {
            // A locked button hides its cost, shows the blocker, and moves to the end of its
            // parent, so it is ordered after the other buttons.
            CostPanel.gameObject.SetActive(false);
            Blocker.SetActive(true);
            transform.SetAsLastSibling();
        }
    }

    protected override void SetReqText()
    {
        base.SetReqText();

        string reqString = LocalizationManager.GetText("BuildMenuRequirements") + ": \n";
        var reqs = new System.Collections.Generic.List<string>();

        // Only the first row of Requirements2DArray is read. Each entry is shown as the required
        // building's name at the required level.
        foreach (BuildingRequirement r in _desc.Requirements2DArray[0])
        {
            XML_BuildingDescription d = BuildManagerScript.Instance.BuildingsDescriptions
                .GetDescription(BuildingTypesConverter.GetType(r.BuildingType));

            // r.Level is used as an index, so it must be within the range of that building's
            // NamesArray.
            reqs.Add(LocalizationManager.GetText(d.NamesArray[r.Level]));
        }

        foreach (string r in reqs)
        {
            reqString += r + "\n";
        }

        InfoText.text = reqString;
    }

    protected override void SetInfoText()
    {
        base.SetInfoText();
        InfoText.text = LocalizationManager.GetText(_desc.DescriptionsArray[0]);
    }

    protected override void PerformBuild()
    {
        // With no builders available, the call returns without running the base build or notifying
        // BuildManagerScript.
        if (!GlobalDataScript.Instance.IsBuildersAvailable)
        {
            return;
        }

        base.PerformBuild();
        // This runs after base.PerformBuild; the build panel is then closed.
        BuildManagerScript.Instance.OnBuild(_build);
        UIManagerScript.Instance.ClosePanel(UIManagerScript.Instance.BuildPanel);
    }
}
