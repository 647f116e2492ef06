/// <summary>
/// Building name and remaining seconds, used to schedule one completion notification.
/// </summary>
public struct BuildNotificationInfo
{
    public readonly string Name;
    public readonly float BuildTime;

    public BuildNotificationInfo(string buildingName, float time)
    {
        Name = buildingName;
        BuildTime = time;
    }
}
