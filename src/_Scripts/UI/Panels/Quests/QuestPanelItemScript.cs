/*
 * One row of the quest list. Init has to run before Start, since Start adds the click listener to
 * the button that Init looks up. A row is active when its number equals the tutorial's current
 * number; that picks sprite 0 instead of 1 and lets a click show the tutorial text again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class QuestPanelItemScript : MonoBehaviour 
{
    private int _questOrdinalNumber;
    private bool _isActive;

	private Button _itemButton;
	private Text _questText;
	private Image _questImage;

	private void Start () 
	{
		_itemButton.onClick.AddListener(OnClick);
	}

    public void Init(int questNumber)
    {
		_itemButton = GetComponent<Button>();
		_questText = GetComponentInChildren<Text>();
		_questImage = GetComponentInChildren<Image> ();

		_questOrdinalNumber = questNumber;
        _isActive = (_questOrdinalNumber == TutorialManagerScript.Number);

        _questText.text = TutorialManagerScript.Instance.GetQuestName(_questOrdinalNumber);
		_questImage.sprite = UIManagerScript.Instance.QuestSprites[_isActive ? 0 : 1];
    }

    private void OnClick()
	{
	    if (!_isActive)
	        return;

        TutorialManagerScript.Instance.ShowText();
	}
}
