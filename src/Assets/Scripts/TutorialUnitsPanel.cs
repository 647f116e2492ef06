/*
 * Hides its own panel object when ClosePanel is called.
 */
using UnityEngine;

public class TutorialUnitsPanel : MonoBehaviour
{
    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
