/*
 * Shows one scroll type as an inventory button with its count and sprite, both read through
 * GlobalDataScript; clicking opens the parent inventory panel's scroll info panel for that type.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemScript : MonoBehaviour
{
	private ScrollType _typeId;
	private Text _countText;
	private Button _itemButton;

	private int Count
	{
		get { return GlobalDataScript.Instance.GetScrollCount(_typeId); }
		set { GlobalDataScript.Instance.SetScrollCount(_typeId, value); }
	}

	/// <summary>
	/// Init must run before Start, because the listener is added to the button that Init looks up.
	/// </summary>
	private void Start()
	{
		_itemButton.onClick.AddListener(OnClick);
	}

	public void Init(ScrollType typeId)
	{
		_itemButton = GetComponent<Button>();
		_countText = GetComponentInChildren<Text>();

		_typeId = typeId;
		_countText.text = Count.ToString();
		_itemButton.image.sprite = GlobalDataScript.Instance.ScrollSprites[(int)typeId];
	}

	public void Reset()
	{
		if (Count <= 0)
		{
			gameObject.SetActive(false);
			return;
		}

		_countText.text = Count.ToString();
	}

	private void OnClick()
	{
		// Only types whose description is an XML_MagicScroll open the info panel.
		var scroll = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(_typeId.ToString()) as XML_MagicScroll;
		if (scroll == null)
		{
			return;
		}

		GetComponentInParent<InventoryPanelScript>().ScrollInfoPanel.Init(_typeId, this);
	}
}
