/*
 * Fills the battle result panel from the reward of the current location. On a win it shows the
 * gold and wood amounts, hides the row for any amount that is zero, credits the reward and
 * advances CurrentLocationIndex, which the tutorial conditions compare against.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleEndPanelScript : MonoBehaviour
{
    public Text EndLabel;
    public Text GoldText;
    public Text WoodText;

    public GameObject RewardPanel;

    public void Init(bool win)
    {
        XML_LocationDescription locationDescription =
            MapManagerScript.Instance.LocDescriptions.GetDescription(MapManagerScript.Instance.CurrentLocationIndex);

        EndLabel.text = LocalizationManager.GetText(win ? "Win" : "Lose");

        if (win)
        {
            if (locationDescription.Reward.Gold > 0)
            {
                GoldText.text = locationDescription.Reward.Gold.ToString();
            }
            else
            {
                GoldText.transform.parent.gameObject.SetActive(false);
            }

            if (locationDescription.Reward.Wood > 0)
            {
                WoodText.text = locationDescription.Reward.Wood.ToString();
            }
            else
            {
                WoodText.transform.parent.gameObject.SetActive(false);
            }
            RewardPanel.SetActive(locationDescription.Reward.Gold > 0 || locationDescription.Reward.Wood > 0);
        }
        else
        {
            RewardPanel.SetActive(false);
        }

        // The reward is read before the index is incremented, so it belongs to the location just
        // fought. Each winning Init call pays out and advances once.
        if (win)
        {
            GlobalDataScript.Instance.AddResources(locationDescription.Reward.Gold, locationDescription.Reward.Wood);
            ++MapManagerScript.Instance.CurrentLocationIndex;
        }
    }
}
