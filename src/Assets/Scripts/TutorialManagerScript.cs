/*
 * Runs a linear tutorial made of numbered quests, each split into steps, and stores the current
 * quest and step in PlayerPrefs so progress survives restarts. Init builds the quest table on the
 * surviving singleton. CheckConditions tests game state for the current quest and step, and calls
 * NextStep when the condition is met. NextStep reports a metrics event, advances the step, rolls
 * over into the next quest, and sets Number to -1 after the last quest. StartStep raises
 * StartStepEvent, then shows the step's localized text and runs its action. OnFightFailed moves
 * progress back one step, except in quest 9, where the location index still advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManagerScript : MonoBehaviour
{
    /// <summary>
    /// Subscribers receive the quest number and the step index within that quest.
    /// </summary>
    public delegate void StartStepContainer(int number, int step);

    /// <summary>
    /// Set by the first Awake; later copies destroy themselves.
    /// </summary>
    public static TutorialManagerScript Instance;
    /// <summary>
    /// Code indexes this list by quest number, so the order given in Init is the quest order.
    /// </summary>
    private static List<Tutorial> TutorialList = new List<Tutorial>();

    public event StartStepContainer StartStepEvent;

    /// <summary>
    /// A fresh install reads the default 0, so it starts at quest 0; -1 means the tutorial is
    /// finished. The setter saves at once.
    /// </summary>
    public static int Number
    {
        get
        {
            return PlayerPrefs.GetInt("TutorialNumber", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("TutorialNumber", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Indexes the Steps array of TutorialList[Number] and is saved together with Number.
    /// </summary>
    public static int Step
    {
        get
        {
            return PlayerPrefs.GetInt("TutorialStep", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("TutorialStep", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Stays true until NextStep sets Number to -1 after the last quest.
    /// </summary>
    public static bool IsTutorial
    {
        get { return Number >= 0; }
    }

    /// <summary>
    /// Builds 13 quests. A step with an empty text key shows no panel and only runs its action; for
    /// example, quest 2 step 1 just calls GiveResourcesForMine when StartStep starts it.
    /// </summary>
    private void Init()
    {
        var tutorials = new Tutorial[]
        {
            new Tutorial(0, new TutorialStep(0, "Step00")),

            new Tutorial(1,
                new TutorialStep(0, "Step10", AddSquire),
                new TutorialStep(1, "Step11")),

            new Tutorial(2, new TutorialStep(0, "Step20"),
                new TutorialStep(1, "", GiveResourcesForMine),
                new TutorialStep(2, "Step22")),

            new Tutorial(3,
                new TutorialStep(0, "Step30"),
                new TutorialStep(1, "Step31")),

            new Tutorial(4,
                new TutorialStep(0, "Step40"),
                new TutorialStep(1, "Step41"),
                new TutorialStep(2, "Step42")),

            new Tutorial(5, new TutorialStep(0, "", GiveForgeItems)),

            new Tutorial(6,
                new TutorialStep(0, "Step60"),
                new TutorialStep(1, "", GiveResourcesForGoblins)),

            new Tutorial(7,
                new TutorialStep(0, "Step70"),
                new TutorialStep(1, "Step71")),

            new Tutorial(8,
                new TutorialStep(0, "Step80"),
                new TutorialStep(1, "Step81")),

            new Tutorial(9, new TutorialStep(0, "Step90"),
                new TutorialStep(1, "Step91"),
                new TutorialStep(2, "Step92"),
                new TutorialStep(3, "Step93"),
                new TutorialStep(4, "Step94"),
                new TutorialStep(5, "Step95")),

            new Tutorial(10,
                new TutorialStep(0, "Step100"),
                new TutorialStep(1, "", ShowRatePanel)),

            new Tutorial(11,
                new TutorialStep(0, "Step110"),
                new TutorialStep(1, "Step111"),
                new TutorialStep(2, "Step112")),

            new Tutorial(12,
                new TutorialStep(0, "Step120"),
                new TutorialStep(1, "Step121"))
        };

        // Clearing first leaves the static list with exactly these entries, even if Init runs
        // again.
        TutorialList.Clear();
        TutorialList.AddRange(tutorials);
    }

    #region Conditions

    /// <summary>
    /// Each branch calls NextStep at most once, so one call advances at most one step, and the next
    /// step is tested on a later call. Steps that advance unconditionally (2.1, 9.3, 12.0 and all
    /// of quests 5 and 6) pass on the next check. When Number is -1, no case matches and nothing
    /// happens.
    /// </summary>
    public void CheckConditions()
    {
        switch (Number)
        {
            case 0:
                if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("BuilderHouse")))
                {
                    NextStep();
                }
                break;

            case 1:
                if (Step == 0)
                {
                    List<UnitScript> battleUnits = UnitsManagerScript.Instance.GetBattleUnits();
                    // The AddSquire action on this step supplies a squire if the player has none.
                    if (battleUnits.Any(u => u.TypeId == UnitTypes.Squire))
                    {
                        NextStep();
                    }
                }
                else if (Step == 1) //Если внутренний шаг == 1, то условия следующие:
                {
                    // BattleEndPanelScript increments CurrentLocationIndex on each win, so a value
                    // above 0 means the first location was beaten.
                    if (MapManagerScript.Instance.CurrentLocationIndex > 0)
                    {
                        NextStep();
                    } //Выиграно сражение с 1 врагом
                }
                break;

            case 2:
                if (Step == 0)
                {
                    if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Sawmill"))
                        && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Mine"))
                        && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Warehouse")))
                        NextStep();
                }
                else if (Step == 1)
                {
                    // This step exists only to run its reward action, so the next check moves past
                    // it.
                    NextStep();
                }
                else if (Step == 2) //Если внутренний шаг == 2, то условия следующие:
                {
                    if (BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("Sawmill"))
                        && BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("Mine"))
                        && BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("Warehouse")))
                    {
                        NextStep();
                    } //Закончить постройку склада, пилы и шахты
                }
                break;

            case 3: //Если номер квеста == 3, то условия следующие:
                if (Step == 0)
                {
                    BuildManagerScript bldgs = BuildManagerScript.Instance;
                    if (bldgs.IsBuilded(new BuildingRequirement("CitizenHouse"))
                        && bldgs.IsBuilded(new BuildingRequirement("Casern")))
                        NextStep();
                }
                else if (PlayerData.QuestShowed)
                {
                    NextStep();
                }
                break;

            case 4:
                if (Step == 0)
                {
                    // A count above 1 means at least two units.
                    if (UnitsManagerScript.Instance.GetAllUnits().Count(u => u.TypeId == UnitTypes.Militia) > 1) //Нанято 2 ополченцев
                    {
                        NextStep();
                    }
                }
                else if (Step == 1)
                {
                    // A count above 2 means at least three units are selected for battle.
                    if (UnitsManagerScript.Instance.GetBattleUnits().Count > 2)
                    {
                        NextStep();
                    } //Выбраны 3 ополченца в сражение
                }
                else if (Step == 2) //Если внутренний шаг == 2, то условия следующие:
                {
                    if (MapManagerScript.Instance.CurrentLocationIndex > 1)
                    {
                        NextStep();
                    } //Выиграно сражение с 2 врагом
                }
                break;

            case 5:
                // Quest 5 has a single action-only step, so any check moves on to quest 6.
                NextStep(); /*Автоматический переход на следующий шаг (учебное оружие)*/
                break;

            case 6:
                NextStep(); /*Автоматический переход на следующий шаг (награда за гоблинов)*/
                break;

            case 7:
                if (Step == 0)
                {
                    if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("MainBuilding", 1)))
                        NextStep();
                    //Построить ратушу 2 уровня
                }
                else if (Step == 1)
                {
                    if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Sawmill", 1))
                        && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Mine", 1))
                        && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Warehouse", 1)))
                        NextStep();
                }
                break;

            case 8:
                if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("MagicTower"))
                    && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("GreatTemple"))
                    && BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("Forge")))
                    NextStep(); /*Построить магическую башню, святилище и кузницу*/
                break;

            case 9:
                if (Step == 0)
                {
                    if (GlobalDataScript.Instance.GetScrollCount(ScrollType.StoneSkin) > 0) /*Получить "Каменную кожу"*/
                        NextStep();
                }
                else if (Step == 1)
                {
                    // Waits until the StoneSkin scrolls obtained in step 0 are used up.
                    if (GlobalDataScript.Instance.GetScrollCount(ScrollType.StoneSkin) == 0)
                        NextStep(); /*Использовать каменную кожу*/
                }
                else if (Step == 2)
                {
                    if (GlobalDataScript.Instance.GetArmorCount(ForgeItems.OneHandedSword) > 0
                        && GlobalDataScript.Instance.GetArmorCount(ForgeItems.LeatherBreastplate) > 0)
                        NextStep(); /*Получить кузнечные вещи*/
                }
                else if (Step == 3)
                    NextStep();
                else if (Step == 4)
                {
                    if (MapManagerScript.Instance.CurrentLocationIndex > 2)
                        NextStep();
                }
                else if (Step == 5)
                {
                    // All returns true on an empty unit list, so having no units also passes.
                    if (UnitsManagerScript.Instance.GetAllUnits().All(u => u.Hp == u.MaxHp))
                        NextStep(); //Все юниты полностью здоровы
                }
                break;

            case 10:
                if (Step == 0)
                {
                    if (BuildManagerScript.Instance.IsBuilded(new BuildingRequirement("MainBuilding", 2)))
                        NextStep();
                    //Построить ратушу 3 уровня
                }
                break;

            case 11:
                if (Step == 0)
                {
                    if (BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("Archery")))
                        NextStep();
                }
                else if (Step == 1)
                {
                    if (BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("Healers")))
                        NextStep();
                }
                else if (Step == 2)
                {
                    if (BuildManagerScript.Instance.IsCompleted(new BuildingRequirement("MagicSchool")))
                        NextStep();
                }
                break;

            case 12:
                if (Step == 0)
                {
                    NextStep();
                }
                else if (Step == 1)
                {
                    // The Unity bool check skips the test when no map manager exists in the
                    // current scene.
                    if (MapManagerScript.Instance && MapManagerScript.Instance.CurrentLocationIndex > 6)
                        NextStep();
                }
                break;
        }
    }

    /// <summary>
    /// Builds a squire only when none exists, so the step can restart after PrevStep without adding
    /// a second one. Find then returns the new squire, which receives an Inspiration effect.
    /// </summary>
    private void AddSquire()
    {
        if (UnitsManagerScript.Instance.GetAllUnits().All(u => u.TypeId != UnitTypes.Squire))
        {
            UnitsManagerScript.Instance.OnUnitBuild(UnitTypes.Squire);
            UnitScript squire = UnitsManagerScript.Instance.GetAllUnits()
                .Find(u => u.TypeId == UnitTypes.Squire);
            EffectsManager.AddEffect(squire, ScrollType.Inspiration);
        }
    }

    private void GiveResourcesForMine()
    {
        UIManagerScript.Instance.ShowRewardPanel(8000, 8000);
    }

    private void GiveForgeItems()
    {
        // Sets the counts to 1 rather than adding to them.
        GlobalDataScript.Instance.SetArmorCount(ForgeItems.Bow, 1);
        GlobalDataScript.Instance.SetArmorCount(ForgeItems.LeatherBracers, 1);
        UIManagerScript.Instance.ShowForgeItemsReward();
    }

    private void GiveResourcesForGoblins()
    {
        UIManagerScript.Instance.ShowRewardPanel(8000, 5000);
    }

    private void ShowRatePanel()
    {
        UIManagerScript.Instance.ShowRatePanel();
    }

    #endregion

    /// <summary>
    /// The first instance persists across scene loads and builds the quest table; duplicates in
    /// later scenes are destroyed.
    /// </summary>
    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Init();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Snapshots progress, then checks conditions. If the check advanced, NextStep has already
    /// called StartStep (or ended the tutorial), so the delayed call is skipped to avoid starting a
    /// step twice. Otherwise the restored step is started again after 0.5 seconds.
    /// </summary>
    private void Start()
    {
        int number = Number;
        int step = Step;

        CheckConditions();

        if (Number != number || Step != step)
        {
            return;
        }

        Invoke("StartStep", 0.5f);
    }

    /// <summary>
    /// The persistent object does not get Start again on a scene change, so Start is rerun by hand
    /// when MainScene loads.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        if (SceneManager.GetActiveScene().name == "MainScene")
        {
            Start();
        }
    }

    private void StartStep()
    {
        // The guard stops TutorialList[-1] from being read once the tutorial is finished.
        if (Number < 0)
        {
            return;
        }

        // With no subscribers the event is null and Invoke throws; the catch logs the message, so
        // the text and action below still run.
        try
        {
            StartStepEvent.Invoke(Number, Step);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        Tutorial t = TutorialList[Number];

        if (t.Steps[Step].GotText)
        {
            UIManagerScript.Instance.ShowTutorialPanel(LocalizationManager.GetText(t.Steps[Step].TextKey));
        }

        if (t.Steps[Step].GotAction)
        {
            t.Steps[Step].Action();
        }
    }

    /// <summary>
    /// questNumber must be a valid index into the quest table.
    /// </summary>
    public string GetQuestName(int questNumber)
    {
        return LocalizationManager.GetText(TutorialList[questNumber].NameTextKey);
    }

    /// <summary>
    /// Re-shows the current step's text and closes the quest panel first. The sound plays even when
    /// the step has no text.
    /// </summary>
    public void ShowText()
    {
        Tutorial quest = TutorialList[Number];

        if (quest.Steps[Step].GotText)
        {
            UIManagerScript.Instance.ClosePanel(UIManagerScript.Instance.QuestPanel);
            UIManagerScript.Instance.ShowTutorialPanel(LocalizationManager.GetText(quest.Steps[Step].TextKey));
        }

        SoundManager.Instance.PlaySound(SoundManager.SoundName.NewWindowTask);
    }

    /// <summary>
    /// Steps back and crosses quest boundaries without restarting the step. Example: quest 4 step 0
    /// gives Step -1, so Number becomes 3 and Step becomes 2 - 1 = 1. At quest 0 step 0 it clamps
    /// to 0, 0.
    /// </summary>
    public void PrevStep()
    {
        Step--;
        if (Step < 0)
        {
            Number--;
            if (Number < 0)
            {
                Number = 0;
                Step = 0;
            }
            else
            {
                Step = TutorialList[Number].Steps.Length - 1;
            }
        }
    }

    /// <summary>
    /// The metrics event carries the values from before the advance. Example: quest 1 has 2 steps,
    /// so Number 1 Step 1 becomes Step 2 &gt;= 2, then Step 0, Number 2, and StartStep runs. From
    /// quest 12 step 1, Number becomes 13 &gt;= 13 and then -1, and it returns without StartStep or
    /// sound.
    /// </summary>
    public void NextStep()
    {
        MetricaEventsManager.ReportTutorialEvent(Number, Step);

        Step++;
        if (Step >= TutorialList[Number].Steps.Length)
        {
            Step = 0;
            Number++;
            if (Number >= TutorialList.Count)
            {
                Number = -1; //-1 - квест завершен
                return;
            }
        }

        StartStep();

        // Guarded because the sound manager may not exist in the current scene.
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.MissionComplete);
        }
    }

    /// <summary>
    /// Does nothing once the tutorial is finished. In quest 9 a lost fight still advances the
    /// location, so step 4's index check can pass. Elsewhere progress goes back one step. In quest
    /// 4, failing at step 2 returns to step 1, and the units are restored and the battle selection
    /// cleared, so the player picks three units again.
    /// </summary>
    public void OnFightFailed()
    {
        if (!IsTutorial) return;
        if (Number == 9)
        {
            MapManagerScript.Instance.CurrentLocationIndex++;
        }
        else
        {
            PrevStep();
            if (Number == 4)
            {
                UnitsManagerScript.Instance.RestoreUnits();
                UnitsManagerScript.Instance.SetBattleUnits(new UnitScript[0]);
            }
        }
    }
}
