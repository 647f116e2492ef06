/*
 * Opens this panel only while a battle has started and has not ended, then tells the battle
 * tutorial the current step is done.
 */
using UnityEngine;

public class SurrendPanelScript : MonoBehaviour
{
    public void Enable()
    {
        if (!BattleManagerScript.Instance.IsStarted || BattleManagerScript.Instance.End)
        {
            return;
        }

        gameObject.SetActive(true);
        BattleTutorialScript.Instance.OnStepEnd();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
