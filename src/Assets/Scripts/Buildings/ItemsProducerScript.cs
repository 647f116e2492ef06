/*
 * Runs a first-in, first-out queue of timed item orders and hands each finished item to
 * ReleaseItem, which subclasses override to store it. Orders count down in Update only while the
 * building is Normal. After a resume, CalculateOfflineProduction spends the base class's
 * post-build offline time on the same queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class for a building making items orders and process it.
/// </summary>
public class ItemsProducerScript : BuildingScript
{
    protected List<string> AvailableItems = new List<string>();
    protected List<Order> OrdersQueue = new List<Order>();

    /// <summary>
    /// Items of every level up to the current one are combined, e.g. Level 2 adds ItemsArrays[0],
    /// [1] and [2]. Initialize reruns this, so finishing an upgrade widens the list.
    /// </summary>
    protected virtual void SetAvailableItems()
    {
        AvailableItems.Clear();
        var itemsXml = XmlDescription as XML_ItemsProducerDescription;
        for (int i = 0; i < Level + 1; i++)
        {
            AvailableItems.AddRange(itemsXml.ItemsArrays[i]);
        }
    }

    public string[] GetAvailableItems()
    {
        return AvailableItems.ToArray();
    }

    public Order[] Orders
    {
        get
        {
            return OrdersQueue.ToArray();
        }
        set
        {
            OrdersQueue.Clear();
            OrdersQueue.AddRange(value);
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        SetAvailableItems();
    }

    protected override void Update()
    {
        base.Update();

        // Only the head order advances, and not while building or upgrading, so production pauses
        // during an upgrade.
        if(!OrdersQueue.Any() || (State != BuildingState.Normal))
        {
            return;
        }

        OrdersQueue[0].SubstractTime(Time.deltaTime);

        if(OrdersQueue[0].Time <= 0f)
        {
            ReleaseItem(OrdersQueue[0].ItemName);
            OrdersQueue.RemoveAt(0);
        }
    }

    public override void CalculateOfflineBuild()
    {
        base.CalculateOfflineBuild();

        CalculateOfflineProduction();
    }

    protected virtual void CalculateOfflineProduction()
    {
        if (!Timer.SecondsFromLastExit.HasValue)
        {
            return;
        }

        if (!OrdersQueue.Any())
        {
            return;
        }

        // Example: the head order has 100 s left and 30 s passed offline. Then secs is -70, so the
        // order is reduced by 100 + (-70) = 30 and 70 s remain. Because secs stays negative, the
        // loop ends.
        float secs = NormalOfflineTime;

        while (secs > 0f)
        {
            secs -= OrdersQueue[0].Time;

            if (secs >= 0f)
            {
                ReleaseItem(OrdersQueue[0].ItemName);
                OrdersQueue.RemoveAt(0);

                if(!OrdersQueue.Any())
                {
                    break;
                }
            }
            else
            {
                OrdersQueue[0].SubstractTime(OrdersQueue[0].Time + secs);
            }
        }
    }

    /// <summary>
    /// The cost is taken from global resources when the order is queued, not when the item is
    /// released.
    /// </summary>
    public virtual void AddOrder(Order order, BuildCost cost)
    {
        OrdersQueue.Add(order);
        GlobalDataScript.Instance.SubstractResources(cost.Gold, cost.Wood, cost.Population);
    }

    protected virtual void ReleaseItem(string itemName)
    {
        // We got item, do some action here.
    }
}

public class Order
{
    public string ItemName;
    public float Time;

    public Order()
    { }

    public Order(string name, float time)
    {
        ItemName = name;
        Time = time;
    }

    public void SubstractTime(float time)
    {
        Time -= time;
    }
}
