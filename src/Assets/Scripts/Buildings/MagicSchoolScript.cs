using UnityEngine;

/// <summary>
/// Class for MagicSchool building.
/// </summary>
public class MagicSchoolScript : UnitsProducerScript
{

}
