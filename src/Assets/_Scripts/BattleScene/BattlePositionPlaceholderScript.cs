/*
 * Marks a battlefield slot. Placing a unit makes it a child of the slot and puts it at the slot's
 * origin.
 */
using UnityEngine;

public class BattlePositionPlaceholderScript : MonoBehaviour
{
    public Vector2 BattlePosition;

    public bool IsDefender;

    public void PlaceUnit(UnitScript unit)
    {
        unit.transform.SetParent(transform, false);
        unit.transform.localPosition = Vector3.zero;
    }
}
