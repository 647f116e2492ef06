/*
 * Holds one building order that never changes once made. The constructor looks up the type's
 * description through the build manager singleton and keeps its position and the cost for the
 * given level.
 */
using UnityEngine;

public class Build {

    private readonly BuildingTypes _type;
    private readonly int _level;
    public Build (BuildingTypes type, int level = 0)
    {
        _type = type;
        _level = level;

        _buildPosition = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(type).Position;
        // Level indexes CostsArray directly, so a level outside that array makes the constructor
        // throw.
        _cost = BuildManagerScript.Instance.BuildingsDescriptions.GetDescription(type).CostsArray[level];
    }

    public BuildingTypes Type
    {
        get
        {
            return _type;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
    }

    private readonly BuildCost _cost;

    public BuildCost Cost
    {
        get
        {
            return _cost;
        }
    }

    private readonly Vector3 _buildPosition;

    public Vector3 BuildPosition
    {
        get
        {
            return _buildPosition;
        }
    }
}
