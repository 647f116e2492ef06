/*
 * Turns the player's button presses and agent clicks into actions for the battle's current agent.
 * Awake collects the battle units from the units manager and marks their agents as player-owned,
 * and the battle manager reads them through GetAgents in its Start. The handlers ignore input
 * before the battle starts, after it ends, or while the current agent is not the player's or is
 * NotActive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattlePlayerControllerScript : MonoBehaviour {

    public static BattlePlayerControllerScript Instance;
    private List<BattleAgentScript> _agents = new List<BattleAgentScript>();

    void Awake()
    {
        Instance = this;

        foreach (UnitScript unit in UnitsManagerScript.Instance.GetBattleUnits())
        {
            BattleAgentScript ag = unit.GetComponent<BattleAgentScript>();
            ag.IsPlayer = true;
            _agents.Add(ag);
        }
    }

    /// <summary>
    /// Returns a new array, so callers cannot change the internal list.
    /// </summary>
    public BattleAgentScript[] GetAgents()
    {
        return _agents.ToArray();
    }

    public void OnDefenceButton()
    {
        if (BattleManagerScript.Instance.End || !BattleManagerScript.Instance.IsStarted) 
            return;
        BattleAgentScript ag = BattleManagerScript.Instance.CurrentAgent;
        if (ag.IsPlayer == false || ag.NotActive) return;
        ag.Defence();
        BattleTutorialScript.Instance.OnStepEnd();
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void OnWaitButton()
    {
        if (BattleManagerScript.Instance.End || !BattleManagerScript.Instance.IsStarted) return;
        BattleAgentScript ag = BattleManagerScript.Instance.CurrentAgent;
        // Waiting is refused when the agent already waits.
        if (!ag.IsPlayer || ag.IsWaiting || ag.NotActive) return;
        ag.Wait();
        BattleTutorialScript.Instance.OnStepEnd();
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    /// <summary>
    /// Surrender gives up every living battle unit and ends the battle as a loss, unless it has
    /// already ended.
    /// </summary>
    public void Surrend()
    {
        var alive = UnitsManagerScript.Instance.GetBattleUnits().FindAll(u => !u.IsDead);
        foreach (UnitScript u in alive)
        {
            u.Surrend();
        }

        if (!BattleManagerScript.Instance.End)
            BattleManagerScript.Instance.OnEnd(false);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.ButtonClick);
    }

    public void OnAgentClicked(BattleAgentScript agent)
    {
        if (BattleManagerScript.Instance.End || !BattleManagerScript.Instance.IsStarted || 
            !BattleManagerScript.Instance.CurrentAgent.IsPlayer || BattleManagerScript.Instance.CurrentAgent.NotActive || agent.IsDead) 
            return;
        //IsPlayer check ^^
        if (BattleManagerScript.Instance.GetTargets(BattleManagerScript.Instance.CurrentAgent) == null) 
            return;
        // A click counts only on an agent from GetTargets; a null list means the current melee
        // agent is blocked from attacking.
        if (!BattleManagerScript.Instance.GetTargets(BattleManagerScript.Instance.CurrentAgent).Contains(agent)) 
            return;
        // Agents with more than one target slot hit the whole target list, whichever target was
        // clicked; other agents hit only the clicked agent.
        if (BattleManagerScript.Instance.CurrentAgent.AttackTargetsCount > 1)
        {
            BattleManagerScript.Instance.CurrentAgent.Attack(BattleManagerScript.Instance.GetTargets(BattleManagerScript.Instance.CurrentAgent).ToArray());

        }
        else
        {
            BattleManagerScript.Instance.CurrentAgent.Attack(agent);
        }

        BattleTutorialScript.Instance.OnStepEnd();
    }

    /// <summary>
    /// Leaves the battle by loading the main scene by name.
    /// </summary>
    public void GoHome()
    {
        SceneManager.LoadScene("MainScene");
    }
}
