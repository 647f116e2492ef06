public struct BuildCost
{
    public readonly int Gold;
    public readonly int Wood;
    public readonly int Population;
    public readonly float Time;
    public readonly int Crystals;

    public BuildCost(int gold, int wood, int population, float time, int crystals)
    {
        Gold = gold;
        Wood = wood;
        Population = population;
        Time = time;
        Crystals = crystals;
    }
}
