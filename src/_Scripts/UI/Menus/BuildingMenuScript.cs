/*
 * Fills the shared building pop-up menu with buttons for whichever local menu opened it. Init
 * clears old buttons, records the local menu, sets the label from the building's name for its
 * current level, then lets the local menu call back into InitButton for each button it wants.
 * InitButton depends on CurrentLocalMenu already being set, because it reads the building type to
 * tag tutorial highlights. Hide deactivates the menu and clears both the buttons and
 * CurrentLocalMenu, which local menus compare against to decide whether a click opens or closes
 * it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuildingMenuScript :MonoBehaviour 
{
    /// <summary>
    /// Null while the menu is hidden; set by Init and cleared by Reset.
    /// </summary>
    public LocalMenuScript CurrentLocalMenu { get; private set; }

    public GameObject ButtonPrefab;

    public Transform ButtonsRoot;

    public Text BuildingLabel;

    public virtual void Init(LocalMenuScript localMenu)
    {
        Reset();
        // Must be assigned before InitLocalButtons below, because each InitButton call reads the
        // building type through it.
        CurrentLocalMenu = localMenu;

        // Names are indexed by building level, so level 0 shows the first entry.
        BuildingLabel.text = LocalizationManager.GetText( localMenu.Building.XmlDescription.NamesArray[localMenu.Building.Level] );

        localMenu.InitLocalButtons();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Create common button and add listener.
    /// steps of tutorial:
    /// 4: Casern
    /// 7: MainBuilding (upgrade), Mine, Sawmill, Warehouse
    /// 9: MagicTower (Shop), Forge, GreatTemple
    /// 10: MainBuilding (upgrade)
    /// </summary>
    public virtual void InitButton(int spriteIndex, UnityAction clickAction)
    {
        GameObject go = Instantiate(ButtonPrefab);
        Button butt = go.GetComponent<Button>();
        go.transform.SetParent(ButtonsRoot, false);

        Sprite sprite = UIManagerScript.Instance.BuildingMenuButtonSprites[spriteIndex];
        butt.image.sprite = sprite;
        // The prefab's second child image shows the same sprite as the button itself.
        butt.transform.GetChild(1).GetComponent<Image>().sprite = sprite;
        butt.onClick.AddListener(clickAction);

        // Inactive children are searched too. Sprite index 1 is the shop button and 4 the upgrade
        // button as the local menus pass them, and each Vector2 below is a pair of tutorial ids
        // that should highlight that button.
        TutorialLighter light = butt.GetComponentInChildren<TutorialLighter>(true);

        switch (CurrentLocalMenu.Building.Type)
        {
            case BuildingTypes.Casern:
                {
                    if (spriteIndex == 1)
                        light.AddStepIds(new Vector2(4, 0));
                    break;
                }
            case BuildingTypes.MainBuilding:
                {
                    if (spriteIndex == 4)
                        light.AddStepIds(new Vector2(7, 0), new Vector2(10, 0));
                    break;
                }
            case BuildingTypes.Mine:
            {
                if (spriteIndex == 4)
                    light.AddStepIds(new Vector2(7, 1));
                break;
            }
            case BuildingTypes.Sawmill:
            {
                if (spriteIndex == 4)
                    light.AddStepIds(new Vector2(7, 1));
                break;
            }
            case BuildingTypes.Warehouse:
            {
                if (spriteIndex == 4)
                    light.AddStepIds(new Vector2(7, 1));
                break;
            }
            case BuildingTypes.MagicTower:
            {
                if (spriteIndex == 1)
                    light.AddStepIds(new Vector2(9, 0));
                break;
            }
            case BuildingTypes.Forge:
                {
                    if (spriteIndex == 1)
                        light.AddStepIds(new Vector2(9, 2));
                    break;
                }
            case BuildingTypes.GreatTemple:
            {
                if (spriteIndex == 1)
                    light.AddStepIds(new Vector2(9, 5));
                break;
            }
        }
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        Reset();
    }

    protected virtual void Reset()
    {
        // The count is read once because DestroyImmediate removes each child at once, shifting the
        // next one to index 0; with three buttons the loop destroys child 0 three times.
        int buttonsCount = ButtonsRoot.childCount;
        for(int i = 0; i < buttonsCount; i++)
        {
            DestroyImmediate(ButtonsRoot.GetChild(0).gameObject);
        }
        CurrentLocalMenu = null;
    }
}
