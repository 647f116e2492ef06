/*
 * A shop button for hiring one unit type, built on BuyItemButtonScript. Init converts the item
 * name to UnitTypes, loads the unit description, shows its name, image and cost, sets the state,
 * and registers a tutorial step for archers. UpdateState checks required items before cost, so
 * NoReq takes priority over NoRes. In NoReq the cost panel is hidden, a blocker is shown and the
 * button moves to the end of its siblings; clicking it then lists the required equipment.
 */
using UnityEngine;
using UnityEngine.UI;

public class HireButtonScript : BuyItemButtonScript
{
	protected UnitTypes UnitType;
	protected XML_UnitDescription Desc;

	public override void Init(string item, ItemsProducerScript producer)
	{
		base.Init(item, producer);

		ItemType = item;
		UnitType = UnitsTypeConverter.GetType(item).Value;

		Desc = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(UnitType);

		ItemLabel.text = LocalizationManager.GetText(Desc.Name);
		ItemImage.sprite = UnitsManagerScript.Instance.UnitImages[(int) UnitType];

		SetResources(Desc.Cost);
		UpdateState();

		switch (UnitType)
		{
			case UnitTypes.Archer:
				Lighter.AddStepIds(new Vector2(4, 0));
				Lighter.DontDisable = true;
				break;
		}
	}

	public override void UpdateState()
	{
		// Missing required items gives NoReq even when the unit is also unaffordable.
		if (!GlobalDataScript.Instance.CanHire(Desc.RequiredItems))
		{
			SetState(States.NoReq);
			return;
		}

		if (!GlobalDataScript.Instance.CanBuild(Desc.Cost))
		{
			SetState(States.NoRes);
			return;
		}

		SetState(States.CanBuild);
	}

	protected override void SetState(States state)
	{
		base.SetState(state);

		if (state == States.NoRes)
		{
			if (Desc.Cost.Gold > GlobalDataScript.Instance.Gold)
			{
				ResourcesTexts[(int)UIManagerScript.ResourceType.Gold].color = Color.red;
			}
			if (Desc.Cost.Wood > GlobalDataScript.Instance.Wood)
			{
				ResourcesTexts[(int)UIManagerScript.ResourceType.Wood].color = Color.red;
			}
			if (Desc.Cost.Population > GlobalDataScript.Instance.Population)
			{
				ResourcesTexts[(int)UIManagerScript.ResourceType.Population].color = Color.red;
			}
			if (Desc.Cost.Crystals > GlobalDataScript.Instance.Crystals)
			{
				ResourcesTexts[(int)UIManagerScript.ResourceType.Crystals].color = Color.red;
			}
		}
		else if (state == States.NoReq)
		{
			CostPanel.gameObject.SetActive(false);
			Blocker.SetActive(true);
			// Makes this the last child of its parent.
			transform.SetAsLastSibling();
		}
	}

	protected override void SetReqText()
	{
		base.SetReqText();

		// Builds a header line followed by one localized equipment name per line.
		var text = LocalizationManager.GetText("HireMenuRequirements") + ": \n";
		foreach (var item in Desc.RequiredItems)
		{
			var descr = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(item);

			text += LocalizationManager.GetText(descr.Name) + "\n";
		}
		InfoText.text = text;
	}

	protected override void SetInfoText()
	{
		base.SetInfoText();
		InfoText.text = LocalizationManager.GetText(Desc.Description);
	}

	protected override void PerformBuild()
	{
		base.PerformBuild();

		// Both cost and requirements are checked again at click time before the order is queued.
		if (!GlobalDataScript.Instance.CanBuild(Desc.Cost))
			return;

		if (!GlobalDataScript.Instance.CanHire(Desc.RequiredItems))
			return;

		// The order is named by the unit type's enum name, not by the original item string.
		Producer.AddOrder(new Order(UnitType.ToString(), Desc.Cost.Time), Desc.Cost);
	}

}
