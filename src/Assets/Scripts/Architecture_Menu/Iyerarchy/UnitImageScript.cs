/*
 * Shows one unit as a draggable icon with its HP, level and type sprite, and fills the Image two
 * levels up the hierarchy to show the unit's missing health. Init must run before any pointer or
 * drag callback, because it caches the tutorial animation, drag component and unit that they read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class UnitImageScript : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
    private DragableItemScript _dragable;
    private UnitScript _unit;

    public Text HpText;
    public Text LevelText;

    private GameObject _tutorialAnim;

    private Image HealthIndicator
    {
        get
        {
            return transform.parent.parent.GetComponent<Image>();
        }
    }

    public void Init(UnitScript unit)
    {
        _tutorialAnim = GetComponentInParent<UnitsPanelScript>().TutorialAnimation;
        _dragable = GetComponent<DragableItemScript>();
        _unit = unit;
        _dragable.LinkedUnit = _unit;
        // HP is rounded up, so a unit at 0.2 HP still shows "1" rather than "0".
        HpText.text = Math.Ceiling(unit.Hp).ToString();
        LevelText.text = unit.Level.ToString();
        GetComponent<Image>().sprite = UnitsManagerScript.Instance.UnitSmallImages[(int)_unit.TypeId];
        SetHealthIndicator(GetHealthRate());
    }

    private void ShowInfo()
    {
        UnitsPanelScript.Instance.ShowInfoPanel(_unit);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_tutorialAnim.activeSelf)
        {
            _tutorialAnim.SetActive(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ShowInfo();
    }

    private void SetHealthIndicator (float healthRate)
    {
        HealthIndicator.fillAmount = healthRate;
    }

    private float GetHealthRate()
    {
        // The fill is the missing share of health: Hp 30 of MaxHp 120 gives 1 - 0.25 = 0.75.
        return (1 - _unit.Hp / _unit.MaxHp);
    }

    public void OnBeginDrag()
    {
        SetHealthIndicator(0);
    }

    public void OnEndDrag()
    {
        SetHealthIndicator(GetHealthRate());
    }

    void OnDestroy()
    {
        // The grandparent's Image may already be destroyed during teardown, so the indicator is
        // only reset while it still exists.
        if (HealthIndicator)
        {
            SetHealthIndicator(0);
        }
    }
}
