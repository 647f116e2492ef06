/*
 * Per-building menu logic that lives on the building's object and drives the shared building menu.
 * A click opens the menu when it is not already showing this building and closes it otherwise.
 * While the building is in any state other than Normal, a click instead hides the menu and opens
 * the acceleration panel, and Update keeps the remaining-time text current. When shown, the shared
 * menu calls InitLocalButtons, and each button action hides the menu before opening its panel.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LocalMenuScript : MonoBehaviour, IPointerClickHandler 
{
    public BuildingScript Building { get; private set; }

    protected GameObject MenuCanvas;

    public GameObject BuildPanel;

    public Text BuildRemainTimeText;

    protected virtual void Awake()
    {
        Building = GetComponent<BuildingScript>();
    }

    protected virtual void Start()
    {
        FindMenuCanvas();
        ShowBuildIndicator(Building.State != BuildingScript.BuildingState.Normal);
    }

    /// <summary>
    /// Inits menu buttons.
    /// </summary>
    public virtual void InitLocalButtons()
    {
        // Sprite 0 is the info button. The upgrade button needs a next name to exist: with three
        // names, levels 0 and 1 get it and level 2 does not.
        UIManagerScript.Instance.BuildingMenu.InitButton(0, OnInfoClick);
        // upgrade button if possible
        if (Building.Level < Building.XmlDescription.NamesArray.Length - 1)    // can be upgraded only building with xml level lower than max
            UIManagerScript.Instance.BuildingMenu.InitButton(4, OnUpgradeClick);
    }

    /// <summary>
    /// Find canvas with menu in children.
    /// </summary>
    protected virtual void FindMenuCanvas()
    {
        Canvas menuCanvas = GetComponentInChildren<Canvas>(true);
        // Without a child canvas an error is logged and MenuCanvas stays null.
        if (!menuCanvas)
        {
            Debug.LogError(string.Format("LocalMenu: {0} has no child canvas.", name));
            return;
        }
        MenuCanvas = menuCanvas.gameObject;
        MenuCanvas.GetComponent<Canvas>().worldCamera = Camera.main;
    }

	protected virtual void Update () 
    {
        // Only non-Normal states refresh the text; the panel's visibility is set separately
        // through ShowBuildIndicator.
        if(Building.State == BuildingScript.BuildingState.Normal)
            return;

        SetBuildRemainText();
	}

    /// <summary>
    /// Indicator when building is under construction/upgrade.
    /// </summary>
    public virtual void ShowBuildIndicator(bool show)
    {
        BuildPanel.SetActive(show);
    }

    protected void SetBuildRemainText()
    {
        // BuildTime is read as seconds and zero parts are skipped: 3725 gives "1 h 2 m 5 s", 3600
        // gives "1 h ", and 0 gives an empty string.
        var time = Building.BuildTime;
        TimeSpan timeSpan = TimeSpan.FromSeconds(time);
        
        string timeText = string.Empty;
        
        if (timeSpan.Days != 0)
            timeText += timeSpan.Days + " d ";
        if (timeSpan.Hours != 0)
            timeText += timeSpan.Hours + " h ";
        if (timeSpan.Minutes != 0)
            timeText += timeSpan.Minutes + " m ";
        if (timeSpan.Seconds != 0)
            timeText += timeSpan.Seconds + " s";
        
        BuildRemainTimeText.text = timeText;
    }

    /// <summary>
    /// Shows building details.
    /// </summary>
    protected virtual void Show(bool show)
    {
        if (show)
            OnMenuShow();
        else
            OnMenuHide();
    }

    protected virtual void OnMenuShow()
    {
        UIManagerScript.Instance.ShowBuildingMenu(true,this);
    }

    protected virtual void OnMenuHide()
    {
        UIManagerScript.Instance.ShowBuildingMenu(false,null);
    }

    /// <summary>
    /// On click by any mouse button.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(Building.State != BuildingScript.BuildingState.Normal)
        {
            Show(false);
            UIManagerScript.Instance.ShowAcceleartionPanel(Building);
            return;
        }

        // Opens the menu unless the building menu or the resources menu already holds this one, so
        // a second click on the same building closes it.
        Show(UIManagerScript.Instance.BuildingMenu.CurrentLocalMenu != this
                                          && UIManagerScript.Instance.ResourcesMenu.CurrentLocalMenu != this);
    }

    protected virtual void OnInfoClick()
    {
        OnMenuHide();
        UIManagerScript.Instance.ShowBuildingInfo(Building);
    }

    protected virtual void OnUpgradeClick()
    {
        OnMenuHide();
        UIManagerScript.Instance.ShowUpgradeInfo(Building);
    }
}
