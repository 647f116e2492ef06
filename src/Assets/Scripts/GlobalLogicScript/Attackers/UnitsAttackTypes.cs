/// <summary>
/// Whether a unit attacks in melee or at range.
/// </summary>
public enum UnitsAttackTypes
{
    Melee,
    Range
}
