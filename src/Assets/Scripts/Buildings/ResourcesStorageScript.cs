using UnityEngine;

/// <summary>
/// Class for storing resources in building (all except warehouse).
/// </summary>
public class ResourcesStorageScript : BuildingScript
{
    /// <summary>
    /// Current max level capacity. May upgrades when building being upgraded.
    /// </summary>
    public float Capacity { get; private set; }
    private float _gold;
    private float _wood;
    /// <summary>
    /// Current gold count in storage.
    /// </summary>
    public float Gold
    {
        get
        {
            return _gold;
        }
        set
        {
            _gold = value;
            GlobalDataScript.Instance.RecalculateResources();
        }
    }
    /// <summary>
    /// Current wood count in storage.
    /// </summary>
    public float Wood
    {
        get
        {
            return _wood;
        }
        set
        {
            _wood = value;
            GlobalDataScript.Instance.RecalculateResources();
        }
    }

    /// <summary>
    /// Initialize current building.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        Capacity = (XmlDescription as XML_ResourcesStorageDescription).CapacityArray[Level];
    }

    /// <summary>
    /// Substracts the resources.
    /// </summary>
    /// <param name="gold">Gold value to substract.</param>
    /// <param name="wood">Wood value to substract.</param>
    public void SubstractResources(ref float gold, ref float wood)
    {
        if (gold > Gold)
        {
            gold -= Gold;
            Gold = 0f;
        }
        else
        {
            Gold -= gold;
            gold = 0f;
        }

        if (wood > Wood)
        {
            wood -= Wood;
            Wood = 0f;
        }
        else
        {
            Wood -= wood;
            wood = 0f;
        }
    }

    /// <summary>
    /// Adds the resources.
    /// </summary>
    /// <param name="gold">Gold value to add. Returns rest of value if capacity.</param>
    /// <param name="wood">Wood value to add. Returns rest of value if capacity.</param>
    public void AddResources(ref float gold, ref float wood)
    {
        float newGold = Gold + gold;
        if (newGold > Capacity)
        {
            Gold = Capacity;
            gold = newGold - Capacity;
        }
        else
        {
            Gold += gold;
            gold = 0f;
        }

        float newWood = Wood + wood;
        if (newWood > Capacity)
        {
            Wood = Capacity;
            wood = newWood - Capacity;
        }
        else
        {
            Wood += wood;
            wood = 0f;
        }
    }
}
