/*
 * Makes the map button interactable only at listed tutorial points while the tutorial number is
 * zero or above, and always when it is negative. The check runs at Start and on every tutorial
 * step event, and the handler is removed on destroy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MapButtonScript : MonoBehaviour 
{
    /// <summary>
    /// Each entry holds a tutorial number (x), a step (y) and the highest current location index
    /// (z) allowed; (3, 1, 2) enables the button at step 1 of tutorial 3 while the current location
    /// is 2 or lower.
    /// </summary>
    public Vector3[] MapEnabledStates;

    private Button _btn;

    private void Awake()
    {
        _btn = GetComponent<Button>();
    }

    private void Start()
    {
        TutorialManagerScript.Instance.StartStepEvent += UpdateState;
        UpdateState(0, 0);
    }

    private void OnDestroy()
    {
        TutorialManagerScript.Instance.StartStepEvent -= UpdateState;
    }

    /// <summary>
    /// The event arguments are ignored; the static Number and Step are read instead.
    /// </summary>
    private void UpdateState(int number, int step)
    {
        if (TutorialManagerScript.Number >= 0)
        {
            foreach (var value in MapEnabledStates)
            {
                if (TutorialManagerScript.Number == value.x &&
                    TutorialManagerScript.Step == value.y &&
                    MapManagerScript.Instance.CurrentLocationIndex <= value.z)
                {
                    _btn.interactable = true;
                    return;
                }
            }

            _btn.interactable = false;
        }
        else
        {
            _btn.interactable = true;
        }
    }
}
