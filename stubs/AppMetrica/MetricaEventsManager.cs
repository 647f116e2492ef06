// Stand-in for AppMetrica's MetricaEventsManager (the analytics service): logs each event it is given.
using UnityEngine;

public static class MetricaEventsManager
{
    public static void ReportCrystalsEvent(bool received, int count) => Debug.Log("Metrica: CrystalsEvent " + received + " " + count);
    public static void ReportTutorialEvent(int number, int step) => Debug.Log("Metrica: TutorialEvent " + number + " " + step);
    public static void ReportRateEvent() => Debug.Log("Metrica: RateEvent");
}
