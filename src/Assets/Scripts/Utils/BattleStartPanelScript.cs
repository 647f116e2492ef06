/*
 * On Start, shows the current location's localized name and its gold and wood reward. It hides
 * each reward row whose amount is zero, and the whole reward panel when both are zero. The start
 * button hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStartPanelScript : MonoBehaviour
{
    public Button StartButton;

    public Text LocationLabel;
    public Text GoldText;
    public Text WoodText;
    public GameObject RewardPanel;

    private void Start()
    {
        StartButton.onClick.AddListener(ClosePanel);
        // Start runs once per component, so the texts are filled when the panel first becomes
        // active.
        Init();
    }

    private void Init()
    {
        XML_LocationDescription locationDescription =
            MapManagerScript.Instance.LocDescriptions.GetDescription(MapManagerScript.Instance.CurrentLocationIndex);

        LocationLabel.text = LocalizationManager.GetText(locationDescription.Name);
        GoldText.text = locationDescription.Reward.Gold.ToString();
        WoodText.text = locationDescription.Reward.Wood.ToString();
        GoldText.transform.parent.gameObject.SetActive(locationDescription.Reward.Gold > 0);
        WoodText.transform.parent.gameObject.SetActive(locationDescription.Reward.Wood > 0);
        RewardPanel.SetActive(locationDescription.Reward.Gold > 0 || locationDescription.Reward.Wood > 0);
    }

    private void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
