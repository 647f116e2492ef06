/*
 * Runs a turn-based battle between player agents and AI agents kept in one shared list. Start
 * gathers agents from both controllers, pairs each with a UI panel and a scene placeholder, then
 * waits: StartBattle must be called before any round begins. Each round resets the agents, and
 * NextTurn hands control to one agent at a time by initiative, starting a new round once every
 * agent reports NotActive. Deaths reported through OnUnitDied test for a wiped-out side, and OnEnd
 * awards experience on a win, returns units and opens the end panel.
 */
using AndroidNotificationPlugin;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleManagerScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts, including the player controller, can reach the running
    /// battle.
    /// </summary>
    public static BattleManagerScript Instance;

    private List<BattlePanelScript> _indicators = new List<BattlePanelScript>();
    public GameObject Canvas;
    public BattleEndPanelScript EndPanel;
    public Sprite[] BattleMarkers;

    public List<BattleAgentScript> AgentsList = new List<BattleAgentScript>();
    /// <summary>
    /// Set by OnEnd; the player input handlers check it to ignore input once the battle is decided.
    /// </summary>
    public bool End;

    public BattleAgentScript CurrentAgent { get; private set; }

    public Transform PlaceholdersRoot;

    public bool IsStarted;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Player agents are added before AI agents, so when initiative and roll still tie, the
        // player agent earlier in AgentsList takes the turn.
        AddAgents(BattlePlayerControllerScript.Instance.GetAgents());
        AddAgents(BattleAIControllerScript.Instance.GetAgents());
        SetIndicators();
        PlaceUnits();
        // Music is silenced here and restored in StartBattle.
        SoundManager.Instance.SetMusicVolume(0);
        SoundManager.Instance.PlaySound(SoundManager.SoundName.BattleBegin);
    }

    private void SetIndicators()
    {
        _indicators.AddRange(Canvas.GetComponentsInChildren<BattlePanelScript>());
        foreach (BattlePanelScript ind in _indicators)
        {
            // With _isPlayerAttack true this reduces to a.IsPlayer != ind.IsDefence, so player
            // agents fill the non-defence panels and AI agents fill the defence panels.
            var row = AgentsList.FindAll(a => (a.IsPlayer && _isPlayerAttack) != ind.IsDefence);
            BattleAgentScript agent = null;
            foreach(BattleAgentScript a in row)
            {
                int rowIndex = a.RowIndex;
                int positionIndex = a.OrdinalNumber;

                float xPos = ind.RepresentedPosition.x;
                float yPos = ind.RepresentedPosition.y;
                // A panel matches the agent whose RowIndex equals its position's x and whose
                // OrdinalNumber equals its y.
                if(rowIndex == xPos && positionIndex == yPos)
                {
                    agent = a;
                    break;
                }
            }

            // Panels with no matching agent are still initialised, with null.
            ind.Init(agent);
            if(agent)
            {
                agent.Indicator = ind;
                ind.SetHp(agent.Hp, agent.MaxHp);
            }
        }
    }

    private void PlaceUnits()
    {
        var placeholders = PlaceholdersRoot.GetComponentsInChildren<BattlePositionPlaceholderScript>();

        IEnumerable<UnitScript> playerUnits = AgentsList.FindAll(a => a.IsPlayer).Select(ag => ag.GetComponent<UnitScript>());
        foreach(UnitScript unit in playerUnits)
        {
            // Player units go to placeholders whose IsDefender differs from _isPlayerAttack and
            // enemies to those where it matches, so the two sides use separate placeholders; a
            // unit with no placeholder is logged and left unplaced.
            BattlePositionPlaceholderScript ph = placeholders.FirstOrDefault(p => p.BattlePosition == unit.BattlePosition && p.IsDefender != _isPlayerAttack);
            if(!ph)
            {
                Debug.LogError(string.Format("No placheholder for unit on {0} postion!", unit.BattlePosition));
                continue;
            }

            ph.PlaceUnit(unit);
        }

        IEnumerable<UnitScript> enemyUnits = AgentsList.FindAll(a => !a.IsPlayer).Select(ag => ag.GetComponent<UnitScript>());
        foreach (UnitScript unit in enemyUnits)
        {
            BattlePositionPlaceholderScript ph = placeholders.FirstOrDefault(p => p.BattlePosition == unit.BattlePosition && p.IsDefender == _isPlayerAttack);
            if (!ph)
            {
                Debug.LogError(string.Format("No placheholder for unit on {0} postion!", unit.BattlePosition));
                continue;
            }
            ph.PlaceUnit(unit);
        }
    }

    /// <summary>
    /// Until this sets IsStarted, the player controller ignores every button and click.
    /// </summary>
    public void StartBattle()
    {
        BattleTutorialScript.Instance.OnBattleStarted();
        IsStarted = true;
        foreach (BattleAgentScript agent in AgentsList)
        {
            agent.OnStartBattle();
        }
        NextRound();
        SoundManager.Instance.SetMusicVolume(1);
    }

    private void AddAgents(BattleAgentScript[] agents)
    {
        AgentsList.AddRange(agents);
    }

    public int RoundNumber { get; private set; }
    private bool _isPlayerAttack = true;
    /// <summary>
    /// Each round raises RoundNumber and lets every agent reset through OnPreRound before the first
    /// turn is chosen.
    /// </summary>
    private void NextRound()
    {
        RoundNumber++;
        foreach (BattleAgentScript agent in AgentsList)
        {
            agent.OnPreRound();
        }

        NextTurn();
    }

    public void NextTurn()
    {
        foreach(BattleAgentScript a in AgentsList)
        {
            a.SetAttackMarker(false);
        }

        // When every agent, dead or alive, reports NotActive, the round is over and a new one
        // begins.
        if (AgentsList.All(a => a.NotActive))
        {
            NextRound();
            return;
        }

        // Living agents that neither acted nor chose to wait come first. The highest Initiative
        // wins, ties go to the highest RolledNumber, and further ties go to the earliest agent in
        // AgentsList. For example, initiatives 5, 7 and 7, with rolls 3 and 6 on the sevens, give
        // the turn to the agent that rolled 6.
        var active = AgentsList.FindAll(a => !a.NotActive && !a.IsWaiting && !a.IsDead);
        if (active.Any())
        {
            int maxInitiative = active.Max(a => a.Initiative);
            var withMaxInit = AgentsList.FindAll(a => !a.NotActive && !a.IsWaiting && !a.IsDead && a.Initiative == maxInitiative);
            if (withMaxInit.Count == 1)
            {
                CurrentAgent = withMaxInit[0];
                CurrentAgent.StartTurn();
            }
            else if (withMaxInit.Count > 1)
            {
                int maxRoll = withMaxInit.Max(a => a.RolledNumber);
                var withMaxRoll = withMaxInit.FindAll(a => a.RolledNumber == maxRoll);
                CurrentAgent = withMaxRoll[0];
                CurrentAgent.StartTurn();
            }
        }
        else
        {
            // Waiting agents act only after everyone else, in reverse order: lowest Initiative
            // first, then lowest RolledNumber.
            Debug.Log("No active and not waiting units.");
            var waitList = AgentsList.FindAll(a => a.IsWaiting && !a.IsDead);
            if (!waitList.Any())
            {
                // Reached when nobody can act but not every agent is NotActive; no turn is
                // started.
                Debug.LogError("SOMETHING WRONG!!! not active " + AgentsList.Count(a => a.NotActive) + " waiting " + AgentsList.Count(a => a.IsWaiting));
                return;
            }
            var initList = waitList.FindAll(a => a.Initiative == waitList.Min(ag => ag.Initiative));
            if (initList.Count == 1)
            {
                CurrentAgent = initList[0];
                CurrentAgent.StartTurn();
            }
            else if (initList.Count > 1)
            {
                var rollList = initList.FindAll(a => a.RolledNumber == initList.Min(ag => ag.RolledNumber));
                CurrentAgent = rollList[0];
                CurrentAgent.StartTurn();
            }
        }
    }

    public void OnUnitDied()
    {
        BattleTutorialScript.Instance.OnUnitDie();
        CheckEnd();
    }

    /// <summary>
    /// Returns the agents the given agent may hit, or null when it cannot attack at all; row 1
    /// serves as the front row and row 0 as the back row.
    /// </summary>
    public List<BattleAgentScript> GetTargets(BattleAgentScript agent)
    {
        bool isOppositeFirstRow = GetRow(1, !agent.IsPlayer).Count != 0;
        bool isFirstRow = GetRow(1, agent.IsPlayer).Count != 0;
        if (agent.AttackRange == UnitsAttackTypes.Range)
        {
            // Ranged agents reach any living agent: healers reach their own side and all others
            // reach the opposing side.
            if(agent is HealAgentScript)
                return AgentsList.FindAll(a => a.IsPlayer == agent.IsPlayer && !a.IsDead);
            else
                return AgentsList.FindAll(a => a.IsPlayer != agent.IsPlayer && !a.IsDead);
        }

        // A melee agent in the back row is blocked while its own front row has a living unit.
        if (agent.RowIndex == 0 && isFirstRow)
        {
            return null;
        }

        // Ordinal 1 reaches the whole opposing front row, or the back row once the front row is
        // empty.
        if (agent.OrdinalNumber == 1)
        {
            return GetRow(isOppositeFirstRow ? 1 : 0, !agent.IsPlayer);
        }

        // Other melee agents reach living enemies within one ordinal of their own, so ordinal 3
        // hits ordinals 2, 3 and 4. If none are alive there, the whole reachable row is returned.
        var toRet = AgentsList.FindAll(a => a.RowIndex == (isOppositeFirstRow ? 1 : 0) && 
                                            Mathf.Abs(a.OrdinalNumber - agent.OrdinalNumber) < 2 && 
                                            a.IsPlayer != agent.IsPlayer && !a.IsDead);

        return toRet.Count == 0 ? GetRow(isOppositeFirstRow ? 1 : 0, !agent.IsPlayer) : toRet;
    }

    private List<BattleAgentScript> GetRow(int index, bool isPlayer)
    {
        return AgentsList.FindAll(a => a.RowIndex == index && a.IsPlayer == isPlayer && !a.IsDead);
    }

    private void CheckEnd()
    {
        var enemies = AgentsList.FindAll(a => !a.IsPlayer);
        var player = AgentsList.FindAll(a => a.IsPlayer);

        // Enemies are checked first, so if both sides are wiped out the battle counts as a win.
        if(enemies.All(a => a.IsDead))
        {
            OnEnd(true);
        }
        else if(player.All(a => a.IsDead))
        {
            OnEnd(false);
        }
    }

    public void OnEnd(bool win)
    {
        // Set first so the input handlers stop reacting during the end sequence.
        End = true;
        if(win)
        {
            CalculateExp();
            SoundManager.Instance.PlaySound(SoundManager.SoundName.WinBattle);
        }
        else
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.LoseBattle);
        }

        UnitsManagerScript.Instance.ReturnUnits();
        if (!win)
        {
            TutorialManagerScript.Instance.OnFightFailed();
        }
        EndPanel.gameObject.SetActive(true);
        EndPanel.Init(win);
    }

    public delegate void EventContainer();

    /// <summary>
    /// Each survivor gets, for every enemy, that enemy's RewardExp split evenly among the survivors
    /// and scaled by enemy Tir over the survivor's Tir. For example, one enemy with RewardExp 30
    /// and Tir 2, and two survivors with Tir 1 each, gives each survivor 30 / 2 * 2 / 1 = 30.
    /// </summary>
    private void CalculateExp()
    {
        var enemies = AgentsList.FindAll(a => !a.IsPlayer);
        var alives = AgentsList.FindAll(a => a.IsPlayer && !a.IsDead);
        int countOfAliveUnits = alives.Count;
        foreach (var alive in alives)
        {
            float exp = 0;
            foreach (var enemy in enemies)
            {
                exp += (float)enemy.RewardExp / countOfAliveUnits * enemy.Tir / alive.Tir;
            }

            // The panel shows the value rounded up, while AddExp receives the unrounded amount.
            alive.Indicator.ShowExp(Mathf.CeilToInt(exp));
            alive.AddExp(exp);
        }
    }
}
