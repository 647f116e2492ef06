/*
 * Accumulates a resource up to a per-level capacity, at double rate while boost time remains.
 * Initialize reads capacity and hourly production for the level, and Update adds production each
 * frame. CalculateOfflineBuild credits the offline time left after the base class settles any
 * pending build. OnDestroy saves state and schedules a notification for when the store would fill,
 * and Start cancels it under the same id.
 */
using System;
using UnityEngine;

/// <summary>
/// Class for a building produces resources (e.g. mines).
/// </summary>
public class ResourcesProducerScript : BuildingScript
{
    /// <summary>
    /// Resources production boost.
    /// </summary>
    protected const float BoostValue = 2f;

    /// <summary>
    /// Finished with this boost time.
    /// </summary>
    public float BoostTime {get;set;}

    protected float Capacity;
    protected float Produced;
    protected float Production;
    /// <summary>
    /// Production per second
    /// </summary>
    protected float PPS;

    public ResourcesIndicatorScript ResIndicator;

    /// <summary>
    /// To access produced resources count.
    /// </summary>
    public float ResourceCount
    {
        get
        {
            return Produced;
        }
        set
        {
            Produced = value;
        }
    }

    /// <summary>
    /// Initialize current building.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        // The description is cast to both the storage and the producer description types. If it is
        // not both, `as` yields null and the index throws.
        Capacity = (XmlDescription as XML_ResourcesStorageDescription).CapacityArray[Level];
        Production = (XmlDescription as XML_ResourcesProducerDescription).ProductionArray[Level];
        // Production is per hour, e.g. 360 per hour gives 0.1 per second.
        PPS = Production / 3600f;
    }

    /// <summary>
    /// Calculates how long we haven't been in game and process consequences.
    /// </summary>
    public override void CalculateOfflineBuild()
    {
        base.CalculateOfflineBuild();

        CalculateOfflineProduction();
    }

    /// <summary>
    /// Check for production offline. Calculates offline production.
    /// </summary>
    public virtual void CalculateOfflineProduction()
    {
        if (!Timer.SecondsFromLastExit.HasValue)
        {
            return;
        }

        float normal, boost;

        // Boost covers the start of the offline span, e.g. 600 s offline with 200 s of boost gives
        // 200 boosted and 400 normal seconds.
        if (BoostTime >= NormalOfflineTime)
        {
            boost = NormalOfflineTime;
            normal = 0f;
        }
        else
        {
            boost = BoostTime;
            normal = NormalOfflineTime - boost;
        }

        float newProduction = normal * PPS + boost * PPS * BoostValue;

        if (Produced + newProduction > Capacity)
        {
            Produced = Capacity;
        }
        else
        {
            Produced += newProduction;
        }

        // Boost is counted down by the whole offline span, including any part spent finishing a
        // build, and is clamped at zero.
        BoostTime -= Timer.SecondsFromLastExit.Value;

        if (BoostTime < 0f)
        {
            BoostTime = 0f;
        }
    }

    /// <summary>
    /// Called each frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        CheckResIndicator();

        if (BoostTime > 0f)
        {
            BoostTime -= Time.deltaTime;
        }

        // Production stops only in the Build state. An upgrade keeps producing at the old level's
        // rate until EndBuild reinitializes the building.
        if (State == BuildingState.Build || Produced >= Capacity)
        {
            return;
        }


        Produced += PPS * Time.deltaTime * (BoostTime > 0f ? BoostValue : 1f);

        if (Produced >= Capacity)
        {
            Produced = Capacity;
        }
    }

    /// <summary>
    /// Checks res indicator, and show it on appropriate conditions
    /// </summary>
    protected virtual void CheckResIndicator()
    {
        if(!ResIndicator)
        {
            return;
        }

        if (State != BuildingState.Normal)
        {
            ResIndicator.EnableIndicator(false);
            return;
        }

        // The collect indicator appears once a tenth of capacity has accumulated.
        ResIndicator.EnableIndicator(Produced >= (Capacity / 10f));
    }

    public virtual void CollectResources()
    {
    }
    protected virtual void OnStoragesOverflowed()
    {
        Debug.Log("Storages overflowed!");
    }
    /// <summary>
    /// Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        NotificationManager.Cancel(_notificationId);
    }
    /// <summary>
    /// Action on destroy.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Produced >= Capacity)
        {
            return;
        }

        string title = LocalizationManager.GetText(XmlDescription.NamesArray[Level]) + " " + LocalizationManager.GetText("ResourcesNotificationName");
        string explain = LocalizationManager.GetText("ResourcesNotificationLabel");
        Notification notification = new Notification(title, explain);

        float remainsProduction = Capacity - Produced;
        float secs = 0f;
        // Example: capacity 1000, produced 400, PPS 1, boost 100 s. Of the 600 remaining, full
        // boost would need 300 s, which is more than the boost left. So 200 come from 100 boosted
        // seconds and 400 from 400 normal seconds, for 500 s in total.
        float boostedSecs = remainsProduction / PPS / BoostValue;

        if (boostedSecs <= BoostTime)
        {
            secs = boostedSecs;
        }
        else
        {
            float boostProduction = BoostTime * PPS * BoostValue;
            float normalProduction = remainsProduction - boostProduction;
            secs = boostProduction / PPS / BoostValue + normalProduction / PPS;
        }

        // While the building is still in the Build state, the remaining build time is added, since
        // nothing is produced until the build ends.
        NotificationManager.ShowNotification(_notificationId, notification, DateTime.Now.AddSeconds(secs + (State == BuildingState.Build ? BuildTime : 0f)));
    }

    public virtual void AddBoostTime(float timeSec)
    {
        BoostTime += timeSec;
    }

#region Notifications

    /// <summary>
    /// The same id is used by OnDestroy to schedule and by Start to cancel, so reopening the game
    /// drops the pending notification.
    /// </summary>
    [SerializeField]
    private int _notificationId = 0;

#endregion
}
