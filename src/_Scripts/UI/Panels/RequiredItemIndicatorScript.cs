/*
 * Shows one required item given by an id. The id is tried as an armor type first and then as a
 * scroll type, and the sprite is taken from the matching enum's numeric value. The first child
 * acts as a check mark, shown when the player owns at least one. An id matching neither type only
 * logs a message and leaves the sprite and check mark unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class RequiredItemIndicatorScript : MonoBehaviour 
{
    private GameObject _checker;
    private Image _img;

    public void Init(string itemTypeId)
    {
        gameObject.SetActive(true);

        _checker = transform.GetChild(0).gameObject;
        _img = GetComponent<Image>();

        ForgeItems? type = ArmorTypeConverter.GetType(itemTypeId);
        if (type != null)
        {
            _img.sprite = GlobalDataScript.Instance.ArmorSprites[(int)type.Value];
            _checker.SetActive (GlobalDataScript.Instance.GetArmorCount (type.Value) > 0);
        }
        else
        {
            ScrollType? scrollType = ScrollTypeConverter.GetType(itemTypeId);
            if (scrollType != null)
            {
                _img.sprite = GlobalDataScript.Instance.ScrollSprites[(int)scrollType.Value];
                _checker.SetActive(GlobalDataScript.Instance.GetScrollCount(scrollType.Value) > 0);
            }
            else
            {
                Debug.Log(string.Format("Rquired item with type {0} is not found.", itemTypeId));
            }

        }
    }
}
