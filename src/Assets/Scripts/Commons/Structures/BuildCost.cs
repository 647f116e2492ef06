/// <summary>
/// Read-only cost of a build or hire; only gold is required by the constructor, and CanBuild
/// compares every field except Time.
/// </summary>
public struct BuildCost
{
    public readonly int Gold;
    public readonly int Wood;
    public readonly int Population;
    public readonly float Time;
    public readonly int Crystals;

    public BuildCost(int gold, int wood = 0, int population = 0, float time = 0, int crystals = 0)
    {
        Gold = gold;
        Wood = wood;
        Population = population;
        Time = time;
        Crystals = crystals;
    }
}
