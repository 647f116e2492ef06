/*
 * Shows a magic scroll's localized name and description, and on OK activates its effect, lowers
 * its stored count and resets the inventory item that opened the panel. Init must run first, since
 * OnOkClick uses the type and item it stores.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ScrollInfoPanelScript : MonoBehaviour 
{
    public Text ScrollNameText;
    public Text DescriptionText;
    public Button OkButton;

    ScrollType _typeId;

    private InventoryItemScript _item;

    int Count 
    {
        get 
        {
            return GlobalDataScript.Instance.GetScrollCount(_typeId);
        }
        set 
        {
            GlobalDataScript.Instance.SetScrollCount(_typeId, value);
        }
    }

    public void Init(ScrollType typeId, InventoryItemScript item)
    {
        var data = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(typeId.ToString()) as XML_MagicScroll;

        // With no matching description the panel stays as it was, with the previous type and item
        // kept.
        if (data == null)
            return;

        _item = item;
        _typeId = typeId;
        ScrollNameText.text = LocalizationManager.GetText(data.Name);
        DescriptionText.text = LocalizationManager.GetText(data.Description);
        // Debuff scrolls can be confirmed only in the scene named "Battlefield"; other scrolls
        // always can.
        OkButton.interactable = !(data.IsDebuff && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Battlefield");
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OnOkClick()
    {
        EffectsManager.OnScrollActivated(_typeId);
        // The setter writes the lowered count back through GlobalDataScript.
        Count--;
        _item.Reset();
        Close();
        if(TutorialManagerScript.IsTutorial)
            TutorialManagerScript.Instance.CheckConditions();
    }
}
