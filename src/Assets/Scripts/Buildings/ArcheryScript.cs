using UnityEngine;

/// <summary>
/// Class for Archery building.
/// </summary>
public class ArcheryScript : UnitsProducerScript
{

}
