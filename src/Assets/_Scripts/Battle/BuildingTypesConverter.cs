/*
 * Turns a building type name into a BuildingTypes value. An unrecognised name logs an error and
 * returns MainBuilding rather than throwing.
 */
using System;
using UnityEngine;
public static class BuildingTypesConverter
{
    public static BuildingTypes GetType(string name)
    {
        object result;
        try
        {
            result = Enum.Parse(typeof(BuildingTypes), name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.LogError(string.Format("Type with name '{0}' not found in bulding types", name));
            return BuildingTypes.MainBuilding;
        }
        return (BuildingTypes)result;
    }
}
