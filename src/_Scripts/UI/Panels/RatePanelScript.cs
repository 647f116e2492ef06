/*
 * Asks the player for a store rating. The rate button is interactable only while the device
 * reports some network reachability. Rating reports an event, opens the store page, closes the
 * panel and advances the tutorial, then two seconds later adds 5000 of the second resource.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RatePanelScript : MonoBehaviour 
{
    public Button RateButton;

    private void OnEnable()
    {
        RateButton.interactable = Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void OnCloseClick()
    {
        UIManagerScript.Instance.ClosePanel(gameObject);
        TutorialManagerScript.Instance.NextStep();
    }

    public void OnRateClick()
    {
        MetricaEventsManager.ReportRateEvent();
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
        OnCloseClick();
        Invoke("Reward", 2);
    }
    
    private void Reward()
    {
        GlobalDataScript.Instance.AddResources(0, 5000);
    }
}
