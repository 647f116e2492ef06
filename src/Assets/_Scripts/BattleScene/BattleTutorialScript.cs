/*
 * Runs the battle tutorial through public hooks for battle start, player turn, unit death, damage
 * and a failed attack. Each hook uses the location index, the round number and flags saved in
 * PlayerPrefs to decide whether to open a step. Opening a step gives the panel text localized by
 * the step's name and raises StepStart, which BattleTutorialElement listeners use to show their
 * hints. OnStepEnd raises StepEnd for the remembered step, hides the panel and resets to None.
 */
using System.Linq;
using UnityEngine;

public class BattleTutorialScript : MonoBehaviour {

    public static BattleTutorialScript Instance;

    public enum TutorialSteps
    {
        None,
        Attack,
        Block,
        Wait,
        Death, 
        Surrender,
        Range
    }

    public delegate void EventContainer(TutorialSteps step);

    public event EventContainer StepStart;

    public event EventContainer StepEnd;

    private TutorialSteps _currentStep;

    public TutorialPanelScript TutorialPanel;
    /// <summary>
    /// Stored in PlayerPrefs, so the Wait hint shows only once until the prefs are cleared. Save
    /// writes the value at once.
    /// </summary>
    bool IsWaitShown
    {
        get
        {
            return PlayerPrefs.GetInt("WaitShown", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("WaitShown", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    bool IsSurrenderShown
    {
        get
        {
            return PlayerPrefs.GetInt("SurrenderShown", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("SurrenderShown", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    bool IsRangeShown
    {
        get
        {
            return PlayerPrefs.GetInt("RangeShown", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("RangeShown", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    void Awake()
    {
        Instance = this;
    }

    public void OnBattleStarted()
    {
        // Attack opens only at location index 0. Later locations get the one-time Surrender and
        // Range hints instead.
        if (MapManagerScript.Instance.CurrentLocationIndex == 0)
        {
            OnStepStart(TutorialSteps.Attack);
        }
    }

    public void OnPlayerTurn()
    {
        if (MapManagerScript.Instance.CurrentLocationIndex > 0)
            return;

        // Block opens on round 2 each time location 0 is played. Wait opens on round 3, and only
        // once ever.
        if (BattleManagerScript.Instance.RoundNumber == 2)
        {
            OnStepStart(TutorialSteps.Block);
        }
        else if(BattleManagerScript.Instance.RoundNumber == 3 && !IsWaitShown)
        {
            OnStepStart(TutorialSteps.Wait);
            IsWaitShown = true;
        }
    }

    public void OnUnitDie()
    {
        if (MapManagerScript.Instance.CurrentLocationIndex > 0)
            return;
        // Death opens only while at least one enemy is still alive, so the kill that empties the
        // enemy side opens nothing.
        if(BattleManagerScript.Instance.AgentsList.Count(a => !a.IsPlayer && !a.IsDead) >= 1)
        {
            OnStepStart(TutorialSteps.Death);
        }
    }

    public void OnUnitDamaged()
    {
        if (MapManagerScript.Instance.CurrentLocationIndex > 0 && !IsSurrenderShown)
        {
            OnStepStart(TutorialSteps.Surrender);
            IsSurrenderShown = true;
        }
    }

    public void OnUnitCantAttack()
    {
        if(MapManagerScript.Instance.CurrentLocationIndex > 0 && !IsRangeShown)
        {
            OnStepStart(TutorialSteps.Range);
            IsRangeShown = true;
        }
    }

    private void OnStepStart(TutorialSteps step)
    {
        TutorialPanel.Init(LocalizationManager.GetText(step.ToString()));
        StepStart(step);
        // OnStepEnd reads this to know which step to end. Opening a new step overwrites it without
        // raising StepEnd for the old one.
        _currentStep = step;
    }

    public void OnStepEnd()
    {
        if (_currentStep == TutorialSteps.None)
            return;
        StepEnd(_currentStep);
        CloseTutorialPanel();
        _currentStep = TutorialSteps.None;
    }

    public void CloseTutorialPanel()
    {
        TutorialPanel.gameObject.SetActive(false);
    }
}
