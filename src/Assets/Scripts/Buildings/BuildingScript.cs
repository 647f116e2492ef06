using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Parent class for simple building. (UI buttons: info, upgrade)
/// </summary>
public class BuildingScript : MonoBehaviour
{
    /// <summary>
    /// State of building.
    /// </summary>
    public enum BuildingState
    {
        /// <summary>
        /// For build time.
        /// </summary>
        Build,

        /// <summary>
        /// After building end.
        /// </summary>
        Normal,

        /// <summary>
        /// For upgraded building.
        /// </summary>
        UpgradeInProgress
    }
    /// <summary>
    /// Real building type.
    /// </summary>
    protected BuildingTypes BType;
    /// <summary>
    /// Current level.
    /// </summary>
    protected int BLevel;
    /// <summary>
    /// Time for build (progress, if more than 0f).
    /// </summary>
    protected float BBuildTime;
    /// <summary>
    /// Current state.
    /// </summary>
    protected BuildingState BState;

    /// <summary>
    /// One child object per level, indexed by Level. When the array is not empty it needs at least
    /// Level + 1 entries.
    /// </summary>
    public GameObject[] BuildingGrades;

    /// <summary>
    /// Set by Initialize. While it is set, Start skips its own setup, and EndBuild clears it before
    /// re-initializing.
    /// </summary>
    private bool _isInited;

    /// <summary>
    /// How many time is offline normal (not boosted)?
    /// </summary>
    protected float NormalOfflineTime;

    protected LocalMenuScript LocalMenu;

    protected Animator Anim;
    /// <summary>
    /// Real building type.
    /// </summary>
    public BuildingTypes Type
    {
        get
        {
            return BType;
        }
        set
        {
            BType = value;
        }
    }
    /// <summary>
    /// Current level.
    /// </summary>
    public int Level
    {
        get
        {
            return BLevel;
        }
        set
        {
            BLevel = value;
        }
    }
    /// <summary>
    /// Time for build (progress, if more than 0f).
    /// </summary>
    public float BuildTime
    {
        get
        {
            return BBuildTime;
        }
        set
        {
            BBuildTime = value;
        }
    }
    /// <summary>
    /// Current state.
    /// </summary>
    public BuildingState State
    {
        get
        {
            return BState;
        }
        set
        {
            BState = value;
        }
    }
    /// <summary>
    /// This building description from xml file
    /// </summary>
    public XML_BuildingDescription XmlDescription { get; private set; }

    /// <summary>
    /// Awake unity method.
    /// </summary>
    protected virtual void Awake()
    {
        LocalMenu = GetComponent<LocalMenuScript>();
    }

    /// <summary>
    /// Unity method. Call on start.
    /// </summary>
    protected virtual void Start()
    {
        // Returning here also skips the animator lookup and the Appearance trigger, not just
        // Initialize.
        if (_isInited)
        {
            return;
        }

        Initialize();

        if (BuildingGrades.Any())
        {
            // The animator comes from the grade object for the current level, which is the one
            // Initialize left active.
            Anim = BuildingGrades[Level].GetComponent<Animator>();
        }
        else
        {
            Anim = GetComponentInChildren<Animator>();
        }
        Anim.SetTrigger("Appearance");
    }

    /// <summary>
    /// Unity method. Call on updates.
    /// </summary>
    protected virtual void Update()
    {
        // Both Build and UpgradeInProgress count down. Reaching zero ends the build, and only an
        // upgrade raises the level.
        if (State != BuildingState.Normal)
        {
            BuildTime -= Time.deltaTime;

            if (BuildTime <= 0f)
            {
                EndBuild();
            }
        }
    }

    /// <summary>
    /// Initialize current building.
    /// </summary>
    public virtual void Initialize()
    {
        _isInited = true;

        // Type must be assigned before this runs, because the description is looked up by it.
        XmlDescription = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(Type);

        if (XmlDescription == null)
        {
            Debug.LogError(string.Format("Building {0} with type {1} has no description.", name, Type));
        }

        if (BuildingGrades.Any())
        {
            for (int i = 0; i < BuildingGrades.Length; i++)
            {
                // Exactly one grade is active: the one whose index equals Level.
                BuildingGrades[i].SetActive(i == Level);
            }
        }
    }

    /// <summary>
    /// Calculates how long we haven't been in game and process consequences.
    /// </summary>
    public virtual void CalculateOfflineBuild()
    {
        // NormalOfflineTime is the part of the offline span after any pending build finished. With
        // BuildTime 100 and 250 seconds away it is 150 and the build ends. With 60 seconds away,
        // BuildTime drops to 40 and it is 0.
        if (!Timer.SecondsFromLastExit.HasValue)
        {
            NormalOfflineTime = 0f;
            return;
        }

        if (Timer.SecondsFromLastExit.Value <= 0f)
        {
            NormalOfflineTime = 0f;
            return;
        }

        if (BuildTime <= 0f)
        {
            NormalOfflineTime = Timer.SecondsFromLastExit.Value;
            return;
        }

        float normalTime = BuildTime - Timer.SecondsFromLastExit.Value;

        if (normalTime <= 0f)
        {
            // This must be computed before EndBuild, which resets BuildTime to zero.
            NormalOfflineTime = Timer.SecondsFromLastExit.Value - BuildTime;
            EndBuild();
        }
        else
        {
            NormalOfflineTime = 0f;
            BuildTime -= Timer.SecondsFromLastExit.Value;
        }
    }

    /// <summary>
    /// Starts building.
    /// </summary>
    /// <param name="time">Time of building upgrade.</param>
    /// <param name="state">State to start from. By default it's 'UpgradeInProgress'.</param>
    public virtual void StartBuild(float time, BuildingState state = BuildingState.UpgradeInProgress)
    {
        State = state;
        BuildTime = time;
        LocalMenu.ShowBuildIndicator(true);
        UIManagerScript.Instance.UpdateBuildersIndicator();
        SoundManager.Instance.PlaySound(SoundManager.SoundName.BuildStart);
    }

    /// <summary>
    /// Ends building function.
    /// </summary>
    public virtual void EndBuild()
    {
        if (State == BuildingState.UpgradeInProgress)
        {
            // A first-time Build finishes at the same level, and only an upgrade increments it.
            Level++;
        }

        State = BuildingState.Normal;
        BuildTime = 0f;
        // Re-running Initialize applies the new Level: it switches the active grade and lets
        // overrides reload per-level values.
        _isInited = false;
        Initialize();

        LocalMenu.ShowBuildIndicator(false);
        UIManagerScript.Instance.UpdateBuildersIndicator();

        TutorialManagerScript.Instance.CheckConditions();

        SoundManager.Instance.PlaySound(SoundManager.SoundName.BuildComplete);
    }

    protected virtual void SaveState()
    {
        BuildManagerScript.Instance.BuildingsData.UpdateItem(this);
        BuildManagerScript.Instance.SaveXml();
    }

    /// <summary>
    /// Destroy event.
    /// </summary>
    protected virtual void OnDestroy()
    {
        // State is saved whenever the object is destroyed, including on scene unload.
        SaveState();
    }
}
