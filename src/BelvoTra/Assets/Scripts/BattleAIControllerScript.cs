/*
 * Spawns the AI units for the current map location and picks each one's action when its turn
 * starts. Awake builds and stores the agents from the location's AI unit list. OnStartTurn gets
 * targets from the battle manager. With no targets the unit defends; otherwise it marks the
 * targets and attacks them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleAIControllerScript : MonoBehaviour {
    public static BattleAIControllerScript Instance;
    private readonly List<BattleAgentScript> _agents = new List<BattleAgentScript>();
    
	void Awake () {
	    Instance = this;
        var loc = MapManagerScript.Instance.LocDescriptions.GetDescription(MapManagerScript.Instance.CurrentLocationIndex);
        foreach (var t in loc.AiUnitsArray)
	    {
	        // The TypeId is cast to an index into UnitPrefabs, so the prefab order must match
	        // TypeId values.
	        var unit = Instantiate(UnitsManagerScript.Instance.UnitPrefabs[(int) t.TypeId]);
	        var us = unit.GetComponent<UnitScript>();
	        var bas = unit.GetComponent<BattleAgentScript>();
	        var xud = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(t.TypeId);
            us.TypeId = xud.TypeId;
            us.Level = 1;
            // Every spawned unit starts at level 1 with full HP, and Initialize runs after these
            // are set.
            us.Hp = xud.MaxHp;
            us.Initialize();
	        us.BattlePosition = t.BattlePosition;
            _agents.Add(bas);
        }
	}

    public BattleAgentScript[] GetAgents()
    {
        return _agents.ToArray();
    }

    public void OnStartTurn(BattleAgentScript agent) {
        if (BattleManagerScript.Instance.End)
            return;
        var targets = BattleManagerScript.Instance.GetTargets(agent);
        // Both a null target list and an empty one fall back to Defence.
        if (targets == null) {
            agent.Defence();
            return;   
        }
        if (!targets.Any()) {
            agent.Defence();
            return;
        }

        foreach (var target in targets)
            target.SetAttackMarker(true);
        
		// A unit that can hit more than one target attacks every target at once.
		if (agent.AttackTargetsCount > 1)
	    {
		    agent.Attack(targets.ToArray());
		    return;
		}
		// For HPs 5, 3, 3 this keeps both units with 3, and the first of them in GetTargets order
		// is attacked.
		List<BattleAgentScript> min = targets.FindAll(a => a.Hp == targets.Min(ag => ag.Hp));
		agent.Attack(min [0]);
    }
}
