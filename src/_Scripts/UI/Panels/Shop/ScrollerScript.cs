/*
 * Builds a horizontal row of shop items from a prefab and resizes its own rect to fit them. Init
 * destroys the existing children and then creates itemsCount copies, which it records in Items.
 * UpdateItems asks each copy's BuyItemButtonScript to refresh itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollerScript : MonoBehaviour 
{
    public GameObject ItemPrefab;

    [HideInInspector] public List<GameObject> Items = new List<GameObject>();

    private RectTransform _rect;
    private Sprite _itemImage;

    private HorizontalLayoutGroup _layoutGroup;

    public void Init(int itemsCount)
    {
        // With zero items it only logs an error and returns, so the previous items stay in place.
        if (itemsCount == 0)
        {
            Debug.LogError("Trying to init panel with 0 items!");
            return;
        }

        _rect = GetComponent<RectTransform>();
        _layoutGroup = GetComponent<HorizontalLayoutGroup>();
        _itemImage = ItemPrefab.GetComponent<Image>().sprite;

        Items.Clear();

        var itemsCountCur = _rect.transform.childCount;
        for (int i = 0; i < itemsCountCur; i++)
        {
            DestroyImmediate(_rect.GetChild(0).gameObject);
        }

        int width = _itemImage.texture.width;
        // The width adds the prefab sprite's texture width per item, the spacing between items and
        // the horizontal padding: three 200 px items with spacing 10 and padding 20 give 600 + 20
        // + 20 = 640.
        float totalWidth = width*itemsCount + _layoutGroup.spacing*(itemsCount - 1) + _layoutGroup.padding.horizontal;
        _rect.sizeDelta = new Vector2(totalWidth, _rect.rect.height);

        for (int i = 0; i < itemsCount; i++)
        {
            GameObject go = Instantiate(ItemPrefab);
            Items.Add(go);
            go.transform.SetParent(_rect, false);
        }
    }

    public void UpdateItems()
    {
        foreach (var item in Items)
        {
            item.GetComponent<BuyItemButtonScript>().UpdateState();
        }
    }
}
