using UnityEngine;
using UnityEngine.UI;

public class TextLocalization : MonoBehaviour
{
    public string TextKey;
    private Text _textUI;

	// Use this for initialization
	void Awake ()
	{
	    _textUI = GetComponent<Text>();
	}

    // Use this for initialization
	void Start ()
	{
	    _textUI.text = LocalizationManager.GetText(TextKey);
	}
}
