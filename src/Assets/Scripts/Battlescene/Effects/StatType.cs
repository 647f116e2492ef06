/// <summary>
/// Names the three unit stats a scroll's buff or debuff targets.
/// </summary>
public enum StatType
{
    Initiative,
    MinDmg,
    ArmorClass
}
