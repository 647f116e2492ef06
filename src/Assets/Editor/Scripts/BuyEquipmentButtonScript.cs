/*
 * A shop button for one equipment item or magic scroll, built on BuyItemButtonScript. Init looks
 * up the item's description and takes its sprite from the scroll list or the armor list, depending
 * on whether the description is an XML_MagicScroll. It then shows the cost, sets the state and
 * registers tutorial steps for a few items. This button never enters NoReq: it is either CanBuild
 * or NoRes. A click in CanBuild rechecks affordability before queuing an order with the producer.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyEquipmentButtonScript : BuyItemButtonScript
{
	protected XML_Equipment Desc;
	protected bool IsScroll;

	public override void Init(string item, ItemsProducerScript producer)
	{
		base.Init(item, producer);

		ItemType = item;

		Desc = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(ItemType);
		// Chooses which converter and sprite array are used for the image below.
		IsScroll = Desc is XML_MagicScroll;

		ItemLabel.text = LocalizationManager.GetText(Desc.Name);
		ItemImage.sprite = IsScroll
			? GlobalDataScript.Instance.ScrollSprites[(int)ScrollTypeConverter.GetType(item).Value]
			: GlobalDataScript.Instance.ArmorSprites[(int)ArmorTypeConverter.GetType(item).Value];

		SetResources(Desc.Cost);

		UpdateState();

		// StoneSkin registers step (9,0); OneHandedSword and LeatherBreastplate register (9,2).
		// Other items register nothing.
		Lighter.DontDisable = true;
		switch (ItemType)
		{
			case "StoneSkin":
				Lighter.AddStepIds(new Vector2(9,0));
				break;
			case "OneHandedSword":
			case "LeatherBreastplate":
				Lighter.AddStepIds(new Vector2(9,2));
				break;
		}
	}

	public override void UpdateState()
	{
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
			// The base SetState has already reset every text to white, so only resources whose
			// cost exceeds current stock turn red here.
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
	}

	protected override void SetInfoText()
	{
		base.SetInfoText();
		InfoText.text = LocalizationManager.GetText(Desc.Description);
	}

	protected override void PerformBuild()
	{
		base.PerformBuild();

		// Affordability is checked again because resources may have changed since the state was
		// last set.
		if (!GlobalDataScript.Instance.CanBuild(Desc.Cost))
			return;

		Producer.AddOrder(new Order(ItemType, Desc.Cost.Time), Desc.Cost);
	}
}
