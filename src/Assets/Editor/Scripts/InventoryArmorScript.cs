/*
 * Displays one armor type's owned count and sprite in the inventory. The enum value doubles as the
 * index into ArmorSprites.
 */
using UnityEngine;

using UnityEngine.UI;


public class InventoryArmorScript : MonoBehaviour
{
	private ForgeItems _typeId;
	private Text _countText;

	private int Count
	{
		get { return GlobalDataScript.Instance.GetArmorCount(_typeId); }
		set { GlobalDataScript.Instance.SetArmorCount(_typeId, value); }
	}

	public void Init(ForgeItems typeId)
	{
		_countText = GetComponentInChildren<Text>();

		_typeId = typeId;
		_countText.text = Count.ToString();
		GetComponent<Image>().sprite = GlobalDataScript.Instance.ArmorSprites[(int)typeId];
	}
}
