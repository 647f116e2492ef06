/*
 * Converts a unit type name to UnitTypes with Enum.Parse; a name that fails to parse is logged
 * twice and yields null instead of throwing.
 */
using System;
using UnityEngine;

public static class UnitsTypeConverter
{
    public static UnitTypes? GetType(string name)
    {
        object result;
        try
        {
            result = Enum.Parse(typeof(UnitTypes), name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.LogError(string.Format("Type with name '{0}' not found in unit types!", name));
            return null;
        }
        return (UnitTypes)result;
    }
}
