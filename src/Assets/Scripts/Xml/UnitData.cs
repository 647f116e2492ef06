/*
 * Holds the saved state of one unit and moves it between the XML record and its UnitScript. Update
 * reads level, experience, health, squad flag, position, effect types and resurrection time, and
 * Estate writes them back, reapplies effects and initializes the unit.
 */
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("UnitData")]
public class XML_UnitData
{
    /// <summary>
    /// The units manager sets this right after instantiating a prefab and before Estate.
    /// </summary>
    UnitScript _inst;
    //не сохраняем и не загружаем
    [XmlIgnore]
    public UnitScript Inst
    {
        get
        {
            return _inst;
        }
        set
        {
            _inst = value;
        }
    }

    public UnitTypes TypeId { get; set; }

    public int Level { get; set; }

    public float Exp { get; set; }

    public float Hp { get; set; }

    public bool IsInSquad { get; set; }

    public Vector2 BattlePosition { get; set; }
    /// <summary>
    /// Only effect type ids are saved, and effects are recreated from them on load.
    /// </summary>
    public ScrollType[] Effects { get; set; }

    public float RessurectionTime { get; set; }

    public XML_UnitData()
    {

    }

    /// <summary>
    /// New units start outside the squad at position zero, with no resurrection pending and Effects
    /// left null.
    /// </summary>
    public XML_UnitData(UnitTypes type, int level, float exp, float hp)
    {
        TypeId = type;
        Level = level;
        Exp = exp;
        Hp = hp;
        IsInSquad = false;
        BattlePosition = Vector2.zero;

        RessurectionTime = 0;
    }
    /// <summary>
    /// Обновляет данные.
    /// </summary>
    public virtual void Update()
    {
        if (!_inst)
        {
            return;
        }
        TypeId = Inst.TypeId;
        Level = Inst.Level;
        Exp = Inst.Exp;
        Hp = Inst.Hp;
        IsInSquad = Inst.IsInSquad;
        BattlePosition = Inst.BattlePosition;
        // Reduces the live effect list to its type ids.
        Effects = Inst.EffectsList.Select(e => e.TypeId).ToArray();
        RessurectionTime = Inst.RessurectionTime;
    }
    /// <summary>
    /// Устанавливает объекту данные из заполненного класса.
    /// </summary>
    public virtual void Estate()
    {
        Inst.TypeId = TypeId;
        Inst.Level = Level;
        Inst.Exp = Exp;
        Inst.Hp = Hp;
        Inst.IsInSquad = IsInSquad;
        Inst.BattlePosition = BattlePosition;
        Inst.RessurectionTime = RessurectionTime;
        // Null Effects, as on a newly built unit, adds no effects.
        if (Effects != null)
        {
            foreach (var eff in Effects)
            {
                EffectsManager.AddEffect(Inst, eff);
            }
        }
        // Runs last so initialization sees every restored value.
        Inst.Initialize();
    }
}
