/// <summary>
/// Lists four forgeable item kinds, from Bow to LeatherBreastplate.
/// </summary>
public enum ForgeItems
{
    Bow,
    LeatherBracers,
    OneHandedSword,
    LeatherBreastplate
}
