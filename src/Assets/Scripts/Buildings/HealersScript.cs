using UnityEngine;

/// <summary>
/// Class for Healers building.
/// </summary>
public class HealersScript : UnitsProducerScript
{

}
