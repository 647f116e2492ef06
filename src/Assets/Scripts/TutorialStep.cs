/*
 * Holds one tutorial step: its index, an optional localization key for the panel text, and an
 * optional action run when the step starts. GotText and GotAction record which of these are
 * present.
 */
using System;
using UnityEngine.Events;

public class TutorialStep
{
    public readonly int Index;
    public readonly bool GotText;
    public readonly String TextKey;
    public readonly bool GotAction;
    public readonly UnityAction Action;

    public TutorialStep(int index, string textKey = "", UnityAction action = null)
    {
        Index = index;
        if (textKey == String.Empty)
        {
            GotText = false;
        }
        else
        {
            TextKey = textKey;
            GotText = true;
        }
        if (action == null)
        {
            GotAction = false;
        }
        else
        {
            Action = action;
            GotAction = true;
        }
    }
}
