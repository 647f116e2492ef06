/// <summary>
/// Source kinds for a unit's attack, defence and immunity; None is first, so it is the zero value.
/// </summary>
public enum UnitsSourceTypes
{
    None,
    Weapon,
    Life,
    Air
}
