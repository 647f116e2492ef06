using System.Linq;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class for GreatTemple building.
/// </summary>
public class GreatTempleScript : BuildingScript
{
    /// <summary>
    /// Max crystals in warehouse.
    /// </summary>
    private const int MaxCrystals = 3;

    private float _timeBetweenCrystals = 86400f;
    /// <summary>
    /// On crystal timer to max crystals count.
    /// </summary>
    public float CrystalTimer { get; set; }

    /// <summary>
    /// All units, which are waitning for ressurection in queue.
    /// </summary>
    private List<UnitScript> _resUnits = new List<UnitScript>();

    /// <summary>
    /// When application resumes, calculate offline changes all os all units.
    /// </summary>
    public override void CalculateOfflineBuild()
    {
        base.CalculateOfflineBuild();

        CalculateOfflineCrystals();
        CalculateOfflineRessurection();
    }

    public void CalculateOfflineCrystals()
    {
        if (!Timer.SecondsFromLastExit.HasValue)
        {
            return;
        }

        float onCrystalTime = CrystalTimer + NormalOfflineTime;
        if (onCrystalTime > _timeBetweenCrystals * MaxCrystals)
        {
            onCrystalTime = _timeBetweenCrystals * MaxCrystals;
        }

        if (onCrystalTime > _timeBetweenCrystals)
        {
            while (true)
            {
                onCrystalTime -= _timeBetweenCrystals;
                if (onCrystalTime >= 0f)
                {
                    AddCrystal();
                }
                else
                {
                    CrystalTimer = onCrystalTime + _timeBetweenCrystals;
                    break;
                }
            }
        }
        else
        {
            CrystalTimer = onCrystalTime;
        }
    }

    /// <summary>
    /// Check if some units are were finished recovering.
    /// </summary>
    public void CalculateOfflineRessurection()
    {
        _resUnits.Clear();

        var deadUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => u.IsDead);

        if (deadUnits.Any())
        {
            var resUnits = deadUnits.FindAll(u => u.RessurectionTime > 0f);
            _resUnits.AddRange(resUnits);
        }

        foreach (UnitScript u in _resUnits)
        {
            u.RessurectionTime -= NormalOfflineTime;

            if (u.RessurectionTime <= 0f)
            {
                u.Ressurection();
            }
        }

        if (_resUnits.Any())
        {
            _resUnits.RemoveAll(u => u.RessurectionTime <= 0f);
        }
    }
    /// <summary>
    /// Unity method. Call on each frame update.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        CrystalTimer += Time.deltaTime;

        if (CrystalTimer >= _timeBetweenCrystals)
        {
            AddCrystal();
        }

        foreach (UnitScript u in _resUnits)
        {
            u.RessurectionTime -= Time.deltaTime;

            if (u.RessurectionTime <= 0f)
            {
                u.RessurectionTime = 0f;
                u.Ressurection();
            }
        }

        if(_resUnits.Any())
        {
            _resUnits.RemoveAll(u => u.RessurectionTime <= 0f);
        }
    }

    /// <summary>
    /// Add crystal to storage and reset crystal timer.
    /// </summary>
    private void AddCrystal()
    {
        GlobalDataScript.Instance.AddCrystals(1);
        CrystalTimer = 0f;
    }

    /// <summary>
    /// Add unit to ressurection queue.
    /// </summary>
    /// <param name="unit"></param>
    public void AddUnitToRes(UnitScript unit)
    {
        _resUnits.Add(unit);
    }

    /// <summary>
    /// Get ressurection cost for unit.
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public static int GetRessurectionCost(UnitScript unit)
    {
        return 100 * (int)Mathf.Pow(unit.XmlDescription.Tir, 2);
    }

    public static int GetHealCost(UnitScript unit)
    {
        return 50 * (int)Mathf.Pow(unit.XmlDescription.Tir, 2);
    }

    public static float GetRessurectionTime(UnitScript unit)
    {
        return 120 * (unit.Level + 2) * Mathf.Pow(unit.XmlDescription.Tir, 2);
    }
}
