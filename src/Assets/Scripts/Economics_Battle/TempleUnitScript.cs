/*
 * Shows a single unit in the temple and lets a click resurrect it or heal it for gold. Init
 * chooses one of three displays: everything hidden when there is no unit, a death indicator with a
 * resurrection cost or progress when the unit is dead, or health and heal cost when it is alive.
 * Costs and times come from static helpers on GreatTempleScript. The click handler spends the gold
 * and changes the unit without touching the UI, then asks GreatTemplePanel to refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TempleUnitScript : MonoBehaviour, IPointerClickHandler
{
    public Image DeathIndicator;
    public Image HealthIndicator;
    public Image UnitImage;
    public Text HealthText;
    public Text GoldText;
    public GameObject GoldContainer;

    private UnitScript _unit;
    /// <summary>
    /// True only while a started resurrection is shown, and it lets Update redraw progress every
    /// frame.
    /// </summary>
    private bool _isResInProgress;
    private float ResFullTime
    {
        get
        {
            return GreatTempleScript.GetRessurectionTime(_unit);
        }
    }

    private int ResCost
    {
        get
        {
            return GreatTempleScript.GetRessurectionCost(_unit);
        }
    }
    private int HealCost
    {
        get
        {
            return GreatTempleScript.GetHealCost(_unit);
        }
    }

    public void Init(UnitScript unit)
    {
        _unit = unit;
        if (!_unit)
        {
            GoldContainer.SetActive(false);
            UnitImage.enabled = false;
            HealthIndicator.gameObject.SetActive(false);
            DeathIndicator.gameObject.SetActive(false);
            HealthText.gameObject.SetActive(false);
            return;
        }
        UnitImage.sprite = UnitsManagerScript.Instance.UnitSmallImages[(int)_unit.TypeId];
        if (_unit.IsDead)
        {
            HealthIndicator.gameObject.SetActive(false);
            HealthText.gameObject.SetActive(false);
            DeathIndicator.gameObject.SetActive(true);

            GoldText.text = ResCost.ToString();
            // Red marks a cost the current gold cannot cover.
            GoldText.color = GlobalDataScript.Instance.Gold >= ResCost ? Color.white : Color.red;

            // A positive RessurectionTime means a resurrection has been started, so the cost is
            // hidden and progress is shown instead.
            if (_unit.RessurectionTime <= 0)
            {
                _isResInProgress = false;
                DeathIndicator.fillAmount = 1;
                GoldContainer.SetActive(true);
            }
            else
            {
                _isResInProgress = true;
                // Fill is the remaining time over the full time: 4 of 10 gives 0.4, and a fresh
                // start gives 1.
                DeathIndicator.fillAmount = _unit.RessurectionTime / ResFullTime;
                GoldContainer.SetActive(false);
            }
        }
        else
        {
            HealthIndicator.gameObject.SetActive(true);
            HealthText.gameObject.SetActive(true);
            DeathIndicator.gameObject.SetActive(false);

            GoldContainer.SetActive(true);
            GoldText.text = HealCost.ToString();
            GoldText.color = GlobalDataScript.Instance.Gold >= HealCost ? Color.white : Color.red;
            // Rounded up, so 29.2 hp shows as 30.
            HealthText.text = System.Math.Ceiling(_unit.Hp).ToString();
            // Fills the missing share of health: 30 of 120 hp gives 0.75.
            HealthIndicator.fillAmount = 1 - (_unit.Hp / _unit.MaxHp);
            _isResInProgress = false;
        }
    }

    void Update()
    {
        if (!_isResInProgress)
        {
            return;
        }
        // Remains active until Init runs again, since nothing here clears the flag.
        DeathIndicator.fillAmount = _unit.RessurectionTime / ResFullTime;
    }

    public void PerformAction()
    {
        if (!_unit)
        {
            return;
        }

        if (_unit.IsDead)
        {
            // A dead unit already being resurrected, or a cost the player cannot afford, makes the
            // click do nothing.
            if (_isResInProgress || !GlobalDataScript.Instance.CanBuild(new BuildCost(ResCost)))
            {
                return;
            }
            // Starting the timer at the full time makes Init and Update treat the resurrection as
            // in progress.
            _unit.RessurectionTime = ResFullTime;
            GlobalDataScript.Instance.SubstractResources(ResCost);
            (BuildManagerScript.Instance.GetBuildingByType(BuildingTypes.GreatTemple) as GreatTempleScript).AddUnitToRes(_unit);
        }
        else
        {
            if (!GlobalDataScript.Instance.CanBuild(new BuildCost(HealCost)))
            {
                return;
            }
            _unit.RestoreHealth();
            GlobalDataScript.Instance.SubstractResources(HealCost);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        PerformAction();
        // PerformAction changes no UI, so this refresh is what shows the new gold and unit state.
        GreatTemplePanel.Instance.UpdateUnits();
    }
}
