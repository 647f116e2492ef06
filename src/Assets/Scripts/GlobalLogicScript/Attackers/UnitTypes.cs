/// <summary>
/// Names the nine unit kinds; unit descriptions are looked up by it.
/// </summary>
public enum UnitTypes
{
    Squire,
    Militia,
    Archer,
    Wolf,
    Goblin,
    GoblinArcher,
    GoblinElder,
    Healer,
    Mage
}
