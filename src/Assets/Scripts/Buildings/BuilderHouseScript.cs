using UnityEngine;

/// <summary>
/// Class for BuilderHouse building.
/// </summary>
public class BuilderHouseScript : BuildingScript
{

}
