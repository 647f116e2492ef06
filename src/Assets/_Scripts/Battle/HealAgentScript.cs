/*
 * A battle agent that heals: when its animation ends, each pending target gets a random amount
 * between MinDamage and MaxDamage.
 */
using UnityEngine;

public class HealAgentScript : BattleAgentScript {

    public override void OnAnimEnds()
    {
        if(WaitingForAttack)
        {
            foreach(BattleAgentScript agent in CurrentTargets)
            {
                float amount = Random.Range(MinDamage, MaxDamage);
                agent.Heal(amount);
            }
            WaitingForAttack = false;
            CurrentTargets.Clear();
        }

        EndTurn();
    }

}
