/*
 * Lists the scrolls and armor the player owns each time the panel becomes active, creating one
 * prefab instance per type whose count is above zero. Deactivating the panel closes the scroll
 * info panel and destroys every listed item, so each reopening rebuilds both lists from the
 * current counts. Enable and OnCloseClick only toggle the object and rely on these two callbacks
 * to do the work.
 */
using UnityEngine;

public class InventoryPanelScript : MonoBehaviour 
{
    public Transform ScrollsRoot;
    public Transform ArmorRoot;
    
    public GameObject ScrollPref;
    public GameObject ArmorPref;

    public ScrollInfoPanelScript ScrollInfoPanel;

    void OnEnable()
    {
        var items = System.Enum.GetValues(typeof(ScrollType));
        foreach (var val in items)
        {
            if(GlobalDataScript.Instance.GetScrollCount((ScrollType)val) > 0)
            {
                GameObject go = Instantiate(ScrollPref);
                go.GetComponent<InventoryItemScript>().Init((ScrollType)val);
                go.transform.SetParent(ScrollsRoot, false);

            }
        }

        var armorItems = System.Enum.GetValues(typeof(ForgeItems));
        foreach (var val in armorItems)
        {
            if(GlobalDataScript.Instance.GetArmorCount((ForgeItems)val) > 0)
            {
                GameObject go = Instantiate(ArmorPref);
                go.GetComponent<InventoryArmorScript>().Init((ForgeItems)val);
                go.transform.SetParent(ArmorRoot, false);

            }
        }
    }

    void OnDisable()
    {
        ScrollInfoPanel.Close();
        ClearPanel(ScrollsRoot);
        ClearPanel(ArmorRoot);
    }

    private void ClearPanel(Transform panel)
    {
        // The count is captured first because DestroyImmediate removes children immediately, so
        // the loop always takes index 0.
        int count = panel.childCount;
        for(int  i =0; i < count; i++)
        {
            DestroyImmediate(panel.GetChild(0).gameObject);
        }
    }

    public void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }
}
