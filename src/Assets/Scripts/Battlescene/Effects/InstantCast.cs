/*
 * Deals spell damage to one agent, with the amount drawn at random from a range written as
 * "min-max" in the value text, and passes the scroll's source along.
 */
using System;
using UnityEngine;

public class InstantCast : BuffScript
{
    public float MinValue
    {
        get
        {
            // Keeps the text before the first '-', so "10-20" gives 10; text without any '-' makes
            // Remove throw.
            var str = BuffValueRaw.Remove(BuffValueRaw.IndexOf("-"));
            return float.Parse(str);

        }
    }

    public float MaxValue
    {
        get
        {
            // Keeps the text after the first '-', so "10-20" gives 20.
            var str = BuffValueRaw.Substring(BuffValueRaw.IndexOf("-") + 1);
            return float.Parse(str);
        }
    }

    public virtual void ApplyEffect(BattleAgentScript agent)
    {
        // Unity's float Random.Range includes both ends, so the damage lies between MinValue and
        // MaxValue inclusive.
        var rngNumber = UnityEngine.Random.Range(MinValue, MaxValue);
        agent.TakeSpellDamage(rngNumber, Source);
    }
}
