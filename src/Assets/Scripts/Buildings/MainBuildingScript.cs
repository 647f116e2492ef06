/*
 * Sets the player's armor class from the main building's level, and adds population when an
 * upgrade completes.
 */
using UnityEngine;

/// <summary>
/// Class for MainBuilding building.
/// </summary>
public class MainBuildingScript : ResourcesStorageScript
{
    public override void Initialize()
    {
        base.Initialize();
        // The armor class comes from ArmorBonusArray at the current level.
        GlobalDataScript.Instance.ArmorClass = (XmlDescription as XML_MainBuildingDescription).ArmorBonusArray[Level];
    }

    public override void EndBuild()
    {
        int[] populationArray = (XmlDescription as XML_MainBuildingDescription).PopulationCapacityArray;

        if(State == BuildingState.UpgradeInProgress)
        {
            // Only upgrades add population here; the starting population is set in
            // BuildManagerScript.SetDefault.
            GlobalDataScript.Instance.AddPopulation(populationArray[Level + 1] - populationArray[Level]);
        }

        base.EndBuild();
    }
}
