/*
 * Maps each scroll type to an effect class, builds one instance per target from the scroll's
 * description, and hands it to units. OnScrollActivated chooses targets by the description's
 * debuff flag. Debuffs go to the battle agents not flagged as player, and other scrolls go to the
 * player's battle units. AddEffect looks up the class, creates it through its parameterless
 * constructor, fills it with Init and passes it to UnitScript.AddEffect.
 */
using System;
using System.Linq;

public static class EffectsManager
{
    /// <summary>
    /// Several scroll types share one class and differ only by their description data; a scroll
    /// type missing from this table makes GetScriptById throw.
    /// </summary>
    private static readonly ScrollScriptContainer[] EffectScripts = new[]
    {
        new ScrollScriptContainer(ScrollType.WindDefence, typeof(AddDefenceBuff)),
        new ScrollScriptContainer(ScrollType.Haste, typeof(IncreaseStatByPercentBuff)),
        new ScrollScriptContainer(ScrollType.Inspiration, typeof(IncreaseStatBuff)),
        new ScrollScriptContainer(ScrollType.StoneSkin, typeof(IncreaseStatBuff)),
        new ScrollScriptContainer(ScrollType.Might, typeof(IncreaseStatByPercentBuff)),
        new ScrollScriptContainer(ScrollType.Lightning, typeof(InstantCast))
    };

    private static Type GetScriptById(ScrollType typeId)
    {
        // First throws InvalidOperationException when no entry matches the requested type.
        return EffectScripts.First(a => a.TypeId == typeId).Script;
    }

    public static void AddEffect(UnitScript target, ScrollType typeId)
    {
        var script = GetScriptById(typeId);
        var descr = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(typeId.ToString()) as XML_MagicScroll;
        var scriptObj = Activator.CreateInstance(script);
        (scriptObj as BuffScript).Init(typeId, descr.Source, descr.BuffStat, descr.BuffValue, descr.IsDebuff);
        target.AddEffect(scriptObj as BuffScript);
    }

    public static void OnScrollActivated(ScrollType typeId)
    {
        var descr = GlobalDataScript.Instance.EquipmentDescriptions.GetDescription(typeId.ToString()) as XML_MagicScroll;

        if (descr.IsDebuff)
        {
            // With no battle manager in the current scene, a debuff scroll affects nothing.
            if (!BattleManagerScript.Instance) return;
            var agents = BattleManagerScript.Instance.AgentsList;
            // Every agent not flagged as player counts as an enemy and is expected to carry a
            // UnitScript component.
            var enemies = agents.FindAll(a => !a.IsPlayer);
            foreach (var enemy in enemies)
            {
                AddEffect(enemy.GetComponent<UnitScript>(), typeId);
            }
        }
        else
        {
            var units = UnitsManagerScript.Instance.GetBattleUnits();
            foreach (var unit in units)
            {
                AddEffect(unit, typeId);
            }
        }
    }
}
