/*
 * Like the forge, turns finished orders into global scroll counts. The item name is parsed to a
 * ScrollType and its count is raised by one. During the tutorial, its conditions are rechecked so
 * a produced scroll can advance it.
 */
using UnityEngine;
using System;

/// <summary>
/// Class for MagicTower building.
/// </summary>
public class MagicTowerScript : ItemsProducerScript
{
    protected override void ReleaseItem(string itemName)
    {
        base.ReleaseItem(itemName);
        ScrollType? itemType = ScrollTypeConverter.GetType(itemName);

        if (!itemType.HasValue)
        {
            return;
        }

        GlobalDataScript.Instance.SetScrollCount(itemType.Value, GlobalDataScript.Instance.GetScrollCount(itemType.Value) + 1);

        if(TutorialManagerScript.IsTutorial)
        {
            TutorialManagerScript.Instance.CheckConditions();
        }
    }
}

public static class ScrollTypeConverter
{
    /// <summary>
    /// An unknown or null name makes Enum.Parse throw. The error is logged and an empty nullable is
    /// returned, so ReleaseItem adds nothing.
    /// </summary>
    public static ScrollType? GetType(string name)
    {
        object type = null;
        try
        {
            type = Enum.Parse(typeof(ScrollType), name);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            Debug.LogError(string.Format("Type with name '{0}' not found in scroll types!", name));
            return new ScrollType?();
        }

        return (ScrollType)type;
    }
}
