/// <summary>
/// Pairs a building type name with a level, which defaults to zero.
/// </summary>
public struct BuildingRequirement
{
    public string BuildingType;
    public int Level;

    public BuildingRequirement(string buildingType, int level = 0)
    {
        BuildingType = buildingType;
        Level = level;
    }
}
