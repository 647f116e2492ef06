/*
 * Adds population when a citizen house finishes building or upgrading, based on its description's
 * capacity array.
 */
using UnityEngine;

/// <summary>
/// Class for CitizenHouse building.
/// </summary>
public class CitizenHouseScript : BuildingScript
{

    public override void EndBuild()
    {
        float[] capacity = (XmlDescription as XML_ResourcesStorageDescription).CapacityArray;

        if (State == BuildingState.Build)
        {
            GlobalDataScript.Instance.AddPopulation((int)capacity[Level]);
        }
        else if(State == BuildingState.UpgradeInProgress)
        {
            // Adds only the gain from the upgrade. For example, capacities of 10 and 25 add 15.
            // Level is read here before base.EndBuild runs.
            GlobalDataScript.Instance.AddPopulation((int)(capacity[Level + 1] - capacity[Level]));
        }

        base.EndBuild();
    }
}
