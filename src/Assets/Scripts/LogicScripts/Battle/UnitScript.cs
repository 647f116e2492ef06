/*
 * Holds one unit's live state (type, level, experience, health, squad flag, effects) and derives
 * its combat stats from the XML description that UnitsManagerScript looks up by TypeId. Initialize
 * must run before the stat properties are used, since they all read XmlDescription. Combat calls
 * (TakeDamage, Die, Surrend) report deaths to the battle manager, while AddExp and LevelUp grow
 * the unit. Upgrade changes the type and hands the unit to UnitsManagerScript.ReplaceUnit. On
 * destroy the state is written back to the manager's data and saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UnitScript : MonoBehaviour {

    /// <summary>
    /// Seconds left until a dead unit comes back; Initialize counts it down by the time the game
    /// was closed.
    /// </summary>
    protected float ResTime;
    private bool _isInited;
    public List<BuffScript> EffectsList = new List<BuffScript>();
    public UnitTypes TypeId {get; set;}
    public int Level {get; set;}
    public float Exp {get; set;}
    public float Hp {get; set;}
    public bool IsInSquad {get; set;}
    public Vector2 BattlePosition {get; set;}
    public float RessurectionTime
    {
        get
        {
            return ResTime;
        }
        set
        {
            ResTime = value;
        }
    }
    public int MaxHp
    {
        get
        {
            // Each level past the first adds 10% of the base value, rounded up; base 15 at level 2
            // gives 15 + ceil(1.5) = 17, and base 100 at level 3 gives 120.
            return XmlDescription.MaxHp + Mathf.CeilToInt((Level - 1) * XmlDescription.MaxHp * 0.1f);
        }
    }
    public int MinDmg
    {
        get
        {
            return XmlDescription.MinDamage + Mathf.CeilToInt((Level - 1) * XmlDescription.MinDamage * 0.1f);
        }
    }
    public int MaxDmg
    {
        get
        {
            return XmlDescription.MaxDamage + Mathf.CeilToInt((Level - 1) * XmlDescription.MaxDamage * 0.1f);
        }
    }
    public float ArmorClass
    {
        get
        {
            // The global armor bonus is added to every unit's base armor class.
            return XmlDescription.ArmorClass + GlobalDataScript.Instance.ArmorClass;
        }
    }
    public bool IsDead { get; private set; }
    
    public XML_UnitDescription XmlDescription { get; private set; }

    protected virtual void Awake()
    {
        // Skips a second initialization when Initialize has already run on this instance before
        // Awake.
        if (_isInited)
        {
            return;
        }
        Initialize();
    }
    
    public virtual void Initialize()
    {
        _isInited = true;
        XmlDescription = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(TypeId);
        // Death is decided purely from the stored Hp, so a unit loaded with 0 Hp starts dead.
        IsDead = Hp <= 0;
        if (IsDead && RessurectionTime > 0)
        {
            if (Timer.SecondsFromLastExit == null)
            {
                return;
            }
            // With 300 seconds left and 120 seconds elapsed since the last exit, 180 remain; with
            // 400 elapsed the value turns negative and the unit is resurrected at once.
            RessurectionTime -= Timer.SecondsFromLastExit.Value;
            if (RessurectionTime <= 0)
            {
                Ressurection();
            }
        }
    }
    
    protected virtual void LevelUp(float overExp)
    {
        // Level 5 is the cap: experience is pinned to the leveling threshold and any overflow is
        // dropped.
        if (Level == 5)
        {
            Exp = XmlDescription.LevelingExp;
            return;
        }
        Level++;
        if (overExp >= XmlDescription.LevelingExp)
        {
            overExp = overExp - XmlDescription.LevelingExp;
            // Recursion consumes large gains: with a threshold of 100, AddExp(250) at level 1 goes
            // to level 2 with 150 left, then level 3 with Exp 50.
            LevelUp(overExp);
        }
        else
        {
            Exp = overExp;
        }
    }
        
    public virtual void AddExp(float exp)
    {
        if (IsDead)
        {
            Debug.LogError(string.Format("Trying to exp dead unit {0}!", name));
            return;
        }
        Exp += exp;
        if (Exp >= XmlDescription.LevelingExp)
        {
            LevelUp(Exp - XmlDescription.LevelingExp);
        }
    }

    public virtual void Upgrade(UnitTypes upgradedType)
    {
        if (IsDead)
        {
            Debug.LogError(string.Format("Trying to upgrade dead unit {0}!", name));
            return;
        }
        // Units below level 2 cannot upgrade; the call simply returns without charging anything.
        if (Level < 2)
        {
            return;
        }
        var desc = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(upgradedType);
        GlobalDataScript.Instance.SubstractResources(desc.Cost.Gold, 0);
        // Each required item name is tried as an armor type first, then as a scroll type, and one
        // of the matching item is taken away; names that are neither are only logged.
        foreach (var itemType in desc.RequiredItems)
        {
            var armor = ArmorTypeConverter.GetType(itemType);
            if (armor != null)
            {
                GlobalDataScript.Instance.SetArmorCount(armor.Value, GlobalDataScript.Instance.GetArmorCount(armor.Value) - 1);
                continue;
            }
            var scroll = ScrollTypeConverter.GetType(itemType);
            if (scroll != null)
            {
                GlobalDataScript.Instance.SetScrollCount(scroll.Value, GlobalDataScript.Instance.GetScrollCount(scroll.Value) - 1);
                continue;
            }
            Debug.Log(string.Format("Rquired item with type {0} is not found.", itemType));
        }
        // The new type starts at level 1 with full base health. These fields are set before
        // ReplaceUnit, because ReplaceUnit first passes this unit to UpdateState before building
        // the new prefab from the stored data and destroying this object.
        Level = 1;
        Exp = 0;
        TypeId = upgradedType;
        XmlDescription = desc;
        Hp = MaxHp;
        UnitsManagerScript.Instance.ReplaceUnit(this, upgradedType);
    }

    public virtual void Heal(float heal)
    {
        if (IsDead)
        {
            Debug.LogError(string.Format("Trying to heal dead unit {0}!", name));
            return;
        }
        Hp += heal;
        // Healing is clamped to MaxHp, so overhealing is lost.
        if (Hp > MaxHp)
        {
            Hp = MaxHp;
        }
    }

    public virtual void TakeDamage(float damage)
    {
        if (IsDead)
        {
            Debug.LogError(string.Format("Trying to damage dead unit {0}!", name));
            return;
        }
        Hp -= damage;
        if (Hp <= 0)
        {
            Die();
        }
    }

    protected virtual void Die()
    {
        IsDead = true;
        Hp = 0;
        // The battle manager is notified only when one exists, so deaths outside a battle just set
        // the flags.
        if (BattleManagerScript.Instance)
        {
            BattleManagerScript.Instance.OnUnitDied();
        }
    }

    public virtual void Revive()
    {
        IsDead = false;
        // Unlike Ressurection, this brings the unit back with only 1 Hp and leaves
        // RessurectionTime as it was.
        Hp = 1;
    }
    
    protected virtual void OnDestroy()
    {
        // Every destruction writes this unit into the shared units data and saves the file.
        UpdateState();
    }

    public void UpdateState()
    {
        UnitsManagerScript.Instance.UnitsData.UpdateItem(this);
        UnitsManagerScript.Instance.SaveXml();
    }
    /// <summary>
    /// Отступление во время боя.
    /// </summary>
    public void Surrend()
    {
        // Fleeing always costs half the current health. The death chance is (100 - Initiative) /
        // 200: Initiative 40 gives 0.3, so a 30% chance to die.
        Hp /= 2;
        float chance = (100 - XmlDescription.Initiative) / 200f;
        float die = UnityEngine.Random.value;
        if (die <= chance)
        {
            Die();
        }
    }
    /// <summary>
    /// Применяет срабатывающий свиток или добавляет активный в список. Только при первичном добавлении.
    /// </summary>
    public virtual void AddEffect(BuffScript effect)
    {
        //мгновенные свитки отдельно
        if (effect is InstantCast)
        {
            (effect as InstantCast).ApplyEffect(GetComponent<BattleAgentScript>());
            // Instant scrolls act once on the BattleAgentScript and are never stored in
            // EffectsList.
            return;
        }
        // Only one effect of each TypeId may be active at once; a repeat is logged and ignored.
        if (EffectsList.Any(e => e.TypeId == effect.TypeId))
        {
            Debug.LogError(string.Format("EffectsList of {0} already contains effect {1}.", name, effect));
            return;
        }
        EffectsList.Add(effect);
    }
    /// <summary>
    /// Удаляет действие всех свитков.
    /// </summary>
    public virtual void RemoveEffects()
    {
        EffectsList.Clear();
    }
    /// <summary>
    /// Воскрешает юнита во время боя.
    /// </summary>
    public virtual void Ressurection()
    {
        RessurectionTime = 0;
        IsDead = false;
        Hp = MaxHp;
    }
    /// <summary>
    /// Восстанавливает здоровье после боя.
    /// </summary>
    public virtual void RestoreHealth()
    {
        Hp = MaxHp;
    }
}
