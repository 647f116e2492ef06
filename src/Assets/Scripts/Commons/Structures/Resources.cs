/// <summary>
/// Mutable pair of gold and wood amounts.
/// </summary>
public struct Resources
{
    public float Gold;
    public float Wood;

    public Resources(float gold, float wood)
    {
        Gold = gold;
        Wood = wood;
    }
}
