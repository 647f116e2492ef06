/*
 * A tutorial hint object that starts hidden. It shows only while the tutorial step assigned to it
 * is active.
 */
using UnityEngine;

public class BattleTutorialElement : MonoBehaviour {

    public BattleTutorialScript.TutorialSteps TutorialStep;
    private void Start()
    {
        gameObject.SetActive(false);

        // The tutorial script sets Instance in its Awake, which runs before Start for objects
        // loaded with the scene.
        BattleTutorialScript.Instance.StepStart += OnStepStart;
        BattleTutorialScript.Instance.StepEnd += OnStepEnd;
    }

    private void OnStepStart(BattleTutorialScript.TutorialSteps step)
    {
        if (step == TutorialStep)
            gameObject.SetActive(true);
    }
    private void OnStepEnd(BattleTutorialScript.TutorialSteps step)
    {
        if (step == TutorialStep)
            gameObject.SetActive(false);
    }
}
