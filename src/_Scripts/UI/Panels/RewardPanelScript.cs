/*
 * Displays gold and wood amounts and adds them to the player's resources, so each Init call grants
 * them again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RewardPanelScript : MonoBehaviour 
{
    public Text GoldText;
    public Text WoodText;

    public void Init(int gold, int wood)
    {
        GoldText.text = gold.ToString();
        WoodText.text = wood.ToString();

        GlobalDataScript.Instance.AddResources(gold, wood);
    }
}
