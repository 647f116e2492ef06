using UnityEngine;

/// <summary>
/// Class for Caserns building.
/// </summary>
public class CasernScript : UnitsProducerScript
{

}
