/*
 * Sizes a tutorial popup to fit its text and then shows it. The height is an estimated line count
 * times a fixed line height, plus whatever margin the panel already has around its text area. Init
 * must run first because it caches the components that ResizePanel reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanelScript : MonoBehaviour
{
    private const int SymbolsByLine = 35;
    private const int LineHeight = 30;
    private const int PanelWidth = 725;

    private RectTransform _rectTrns;
    private RectTransform _textRect;
    private Text _textField;

    public void Init(string tutorialText)
    {
        _rectTrns = GetComponent<RectTransform>();
        _textField = GetComponentInChildren<Text>();
        _textRect = _textField.GetComponent<RectTransform>();
        ResizePanel(tutorialText);
        _textField.text = tutorialText;
        gameObject.SetActive(true);
    }

    private void ResizePanel(string text)
    {
        float height = _textRect.rect.height;
        // Margin is the space the panel has around its text rect, and it is kept when the height
        // changes.
        float marging = _rectTrns.rect.height - height;
        int lines = CountLines(text);
        _rectTrns.sizeDelta = new Vector2(PanelWidth, lines * LineHeight + marging);
        _rectTrns.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// Estimates wrapped lines. A newline starts a new line, and every 35 other characters count as
    /// a wrap, so 70 characters with no newline give 1 + 2 = 3 lines and 90 pixels of text height.
    /// </summary>
    private int CountLines(string text)
    {
        int symbolCount = 0;
        int linesCount = 1;
        foreach (char c in text.ToCharArray())
        {
            if (c == '\n')
            {
                linesCount += 1;
                symbolCount = 0;
                continue;
            }
            symbolCount += 1;
            if (symbolCount < SymbolsByLine)
            {
                continue;
            }
            linesCount += 1;
            symbolCount = 0;
        }
        return linesCount;
    }
}
