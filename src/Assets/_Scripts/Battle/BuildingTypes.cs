/// <summary>
/// Building kinds; each value indexes Prefabs' script table and prefab array.
/// </summary>
public enum BuildingTypes
{
    MainBuilding,
    BuilderHouse,
    CitizenHouse,
    Warehouse,
    Mine,
    Sawmill,
    Casern,
    Archery,
    Healers,
    MagicSchool,
    Forge,
    MagicTower,
    GreatTemple
}
