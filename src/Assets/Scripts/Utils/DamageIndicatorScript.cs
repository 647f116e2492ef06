/*
 * Shows a damage text and hides it 1.5 seconds later, counting down in Update. Calling Show again
 * while the text is visible restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageIndicatorScript : MonoBehaviour
{
    private const float ShowTime = 1.5f;

    public Text TextField;

    private float _showTimer;
    private bool _isEnabled;

    public void Show(string indText)
    {
        TextField.text = indText;
        _isEnabled = true;
        gameObject.SetActive(true);
        _showTimer = ShowTime;
    }

    public void Hide()
    {
        _isEnabled = false;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!_isEnabled)
        {
            return;
        }
        _showTimer -= Time.deltaTime;
        if (_showTimer <= 0)
        {
            Hide();
        }
    }
}
