/*
 * Fills a unit-selection panel each time it is enabled and empties it each time it is disabled.
 * Units already in battle get images in the placeholders whose index matches their BattlePosition.
 * Surviving units not in battle are laid out in the available grid, which grows or shrinks in rows
 * of three slots. Submit reads back whatever images sit in the battle placeholders, stores their
 * positions and hands them to UnitsManagerScript. UpdatePanel tears down and refills the panel
 * while it stays open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class UnitsPanelScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken panel.
    /// </summary>
    public static UnitsPanelScript Instance;

    public GameObject TutorialAnimation;
    public Transform AvailablePanel;
    public Transform BattlePanel;
    public GameObject UnitImagePref;
    public GameObject SlotPref;
    public UnitInfoPanelScript InfoPanel;
    public GameObject CloseButton;

    void Awake()
    {
        Instance = this;
    }
    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        List<UnitScript> inBattle = UnitsManagerScript.Instance.GetBattleUnits();
        PlaceholderScript[] inBattlePlaceholders = BattlePanel.GetComponentsInChildren<PlaceholderScript>();
        foreach (UnitScript unit in inBattle)
        {
            // First throws if no placeholder carries the unit's BattlePosition.
            PlaceholderScript placeholder = inBattlePlaceholders.First(s => s.BattlePositionInd == unit.BattlePosition);
            GameObject newUnitImage = Instantiate(UnitImagePref);
            newUnitImage.transform.SetParent(placeholder.transform, false);
            newUnitImage.GetComponent<UnitImageScript>().Init(unit);
        }
        // Battle units stay in this list, so the grid is sized for every living unit even though
        // only non-battle ones get images below.
        List<UnitScript> availableUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => !u.IsDead);
        int childs = AvailablePanel.transform.childCount;
        // Shrinks only above the 12-slot minimum, down to the unit count rounded up to a row of
        // three: 20 units with 30 slots gives max(12, 21) = 21, so slots 21 to 29 go. Destroy
        // takes effect at frame end, so childCount and indices stay valid through the loop.
        if (childs > availableUnits.Count && childs > 12)
        {
            int s = Math.Max(12, (availableUnits.Count + 2) / 3 * 3);
            for (int i = s; i < childs; i ++)
            {
                Destroy(AvailablePanel.transform.GetChild(i).gameObject);
            }
        }
        else if (childs < availableUnits.Count)
        {
            // Adds the shortfall rounded up to whole rows: 7 units with 2 slots gives 5 missing, 5
            // / 3 = 1 plus 1 for the remainder, so 6 slots are added.
            int s = (availableUnits.Count - childs) / 3 + ((availableUnits.Count - childs) % 3 == 0 ? 0 : 1);
            for (int i = 0; i < s * 3; i++)
            {
                GameObject panel = Instantiate(SlotPref);
                panel.transform.SetParent(AvailablePanel, false);
            }
        }
        int childCounter = 0;
        foreach (UnitScript unit in availableUnits)
        {
            // Skipped units do not advance childCounter, so images fill slots from the first with
            // no gaps.
            if (inBattle.Contains(unit))
            {
                continue;
            }
            GameObject newUnitImage = Instantiate(UnitImagePref);
            // Each slot's first child is the holder that receives the unit image.
            newUnitImage.transform.SetParent(AvailablePanel.GetChild(childCounter).GetChild(0), false);
            newUnitImage.GetComponent<UnitImageScript>().Init(unit);
            childCounter++;
        }
    }

    public void Submit()
    {
        List<UnitScript> BattleUnits = new List<UnitScript>();
        for (int i = 0; i < BattlePanel.childCount; i++)
        {
            // Each battle slot's first child holds the PlaceholderScript, and an empty placeholder
            // means that position is left unassigned.
            PlaceholderScript placeholder = BattlePanel.GetChild(i).GetChild(0).GetComponent<PlaceholderScript>();
            DragableItemScript dragable = placeholder.GetComponentInChildren<DragableItemScript>();
            if (!dragable)
            {
                continue;
            }
            UnitScript unit = dragable.LinkedUnit;
            // The placeholder's index becomes the unit's battle position, which Init later matches
            // to put the image back.
            unit.BattlePosition = placeholder.BattlePositionInd;
            BattleUnits.Add(unit);
        }
        UnitsManagerScript.Instance.SetBattleUnits(BattleUnits.ToArray());
        UIManagerScript.Instance.ClosePanel(gameObject);
    }

    void OnDisable()
    {
        CloseInfoPanel();
        ClearPanels();
    }

    /// <summary>
    /// Removes only the unit image in each slot holder, leaving slots and placeholders in place for
    /// the next Init.
    /// </summary>
    private void ClearPanels()
    {
        for (int i = 0; i < AvailablePanel.childCount; i++)
        {
            if (AvailablePanel.GetChild(i).GetChild(0).childCount != 0)
            {
                Destroy(AvailablePanel.GetChild(i).GetChild(0).GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < BattlePanel.childCount; i++)
        {
            if (BattlePanel.GetChild(i).GetChild(0).childCount != 0)
            {
                Destroy(BattlePanel.GetChild(i).GetChild(0).GetChild(0).gameObject);
            }
        }
    }

    public void ShowInfoPanel(UnitScript unit)
    {
        // The close button is hidden while the info panel is showing, and CloseInfoPanel brings it
        // back.
        CloseButton.SetActive(false);
        InfoPanel.Init(unit);
    }

    public void CloseInfoPanel()
    {
        CloseButton.SetActive(true);
        InfoPanel.gameObject.SetActive(false);
    }

    public void UpdatePanel()
    {
        CloseInfoPanel();
        ClearPanels();
        Init();
    }

}
