/*
 * Rebuilds a vertical panel of quest item rows. It clears the old children, sizes the panel to fit
 * the rows, then adds one prefab copy per index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VerticalScrollerScript : MonoBehaviour
{
    public GameObject ItemPrefab;
    RectTransform _rect;
    LayoutElement _item;
    VerticalLayoutGroup _layoutGroup;
    [HideInInspector]
    public List<GameObject> Items = new List<GameObject>();

    public void Init(int itemsCount)
    {
        // Zero returns early and leaves the old rows in place.
        if (itemsCount == 0)
        {
            Debug.LogError("Trying to init panel with 0 items!");
            return;
        }
        _rect = GetComponent<RectTransform>();
        _layoutGroup = GetComponent<VerticalLayoutGroup>();
        _item = ItemPrefab.GetComponent<LayoutElement>();
        Items.Clear();
        int childs = _rect.childCount;
        for (int i = childs - 1; i >= 0; i--)
        {
            // DestroyImmediate removes the child at once, so index 0 is always the next one left.
            GameObject.DestroyImmediate(_rect.GetChild(0).gameObject);
        }
        float totalItemHieght = _item.preferredHeight;
        // For example, rows of 100, 3 rows, spacing 10 and vertical padding 20 give 300 + 20 + 20
        // = 340.
        float newHeight = totalItemHieght * itemsCount + _layoutGroup.spacing * (itemsCount - 1) + _layoutGroup.padding.vertical;
        _rect.sizeDelta = new Vector2(_rect.rect.width, newHeight);
        for (int i = 0; i < itemsCount; i++)
        {
            GameObject obj = Instantiate(ItemPrefab) as GameObject;
            obj.GetComponent<QuestPanelItemScript>().Init(i);
            Items.Add(obj);
            obj.transform.SetParent(_rect, false);
            // Each new row goes to the top, so row 0 ends up last on screen while Items keeps
            // creation order.
            obj.transform.SetAsFirstSibling();
        }
    }

}
