/*
 * Static stats of one unit kind read from XML: identity, cost, required item ids, upgrade targets,
 * combat numbers, experience values and Tir. XmlSerializer fills the properties from elements of
 * the same names.
 */
using System.Xml.Serialization;

[XmlType("UnitDescription")]
public class XML_UnitDescription
{
    /// <summary>
    /// XmlSerializer reads enum values by member name, so an unknown name in the file makes
    /// deserialization throw InvalidOperationException.
    /// </summary>
    public UnitTypes TypeId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public XML_Cost Cost { get; set; }

    [XmlArray("RequiredItems"), XmlArrayItem("Item")]
    public string[] RequiredItems { get; set; }

    [XmlArray("UpgradesArray"), XmlArrayItem("Upgrade")]
    public UnitTypes[] UpgradesArray { get; set; }

    public int MaxHp { get; set; }
    public int MinDamage { get; set; }
    public int MaxDamage { get; set; }
    public float ArmorClass { get; set; }
    //вероятность попадания от 0 до 1
    public float Accuracy { get; set; }
    public int Initiative { get; set; }
    public UnitsSourceTypes Source { get; set; }
    public UnitsSourceTypes Defence { get; set; }
    public UnitsSourceTypes Immune { get; set; }
    public int TargetsCount { get; set; }
    public UnitsAttackTypes AttackRange { get; set; }
    public int LevelingExp { get; set; }
    public int RewardExp { get; set; }
    public int Tir { get; set; }
}
