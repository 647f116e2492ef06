/*
 * Turns a finished forge order into stock. ReleaseItem maps the item name to a ForgeItems value
 * through ArmorTypeConverter and adds one to the global armor count for that value.
 */
using UnityEngine;
using System;

/// <summary>
/// Class for Forge building.
/// </summary>
public class ForgeScript : ItemsProducerScript
{
    protected override void ReleaseItem(string itemName)
    {
        base.ReleaseItem(itemName);
        ForgeItems? itemType = ArmorTypeConverter.GetType(itemName);

        if (!itemType.HasValue)
        {
            return;
        }

        GlobalDataScript.Instance.SetArmorCount(itemType.Value, GlobalDataScript.Instance.GetArmorCount(itemType.Value) + 1);
    }
}

public static class ArmorTypeConverter
{
    /// <summary>
    /// Enum.Parse matches the name case-sensitively and throws for an unknown or null name. The
    /// catch logs the error and returns an empty nullable, which ReleaseItem treats as nothing to
    /// add.
    /// </summary>
    public static ForgeItems? GetType(string name)
    {
        object type = null;
        try
        {
            type = Enum.Parse(typeof(ForgeItems), name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.LogError(string.Format("Type with name '{0}' not found in armor types!", name));
            return new ForgeItems?();
        }

        return (ForgeItems)type;
    }
}
