/*
 * Shows a tutorial highlight only during chosen steps. Each Vector2 in _stepIds holds a pair of
 * tutorial number and step, and on every StartStepEvent the object is shown if any pair matches.
 * The optional linked Button is locked outside those steps unless DontDisable is set, and its
 * clicks ask the manager to check its conditions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLighter : MonoBehaviour
{
	[SerializeField]
	private Vector2[] _stepIds;
	[SerializeField]
	private GameObject _linkedControl;
	private Button _btn;
	public bool DontDisable;
	
	void Awake ()
	{
		if (!TutorialManagerScript.IsTutorial)
		{
			gameObject.SetActive(false);
			return;
		}
		if (_linkedControl)
			_btn = _linkedControl.GetComponent<Button>();
	}

	void Start()
	{
		if (TutorialManagerScript.Instance)
		{
			TutorialManagerScript.Instance.StartStepEvent += OnStepStart;
			if (_btn)
				_btn.onClick.AddListener(TutorialManagerScript.Instance.CheckConditions); 
		}
		// Applies the current step right away, so visibility is correct before any step event
		// arrives.
		OnStepStart(TutorialManagerScript.Number, TutorialManagerScript.Step);
	}
	
	private void OnDestroy()
	{
		if (TutorialManagerScript.Instance)
			TutorialManagerScript.Instance.StartStepEvent -= OnStepStart;
	}
	
	void OnStepStart(int number, int step)
	{
		if (!TutorialManagerScript.IsTutorial)
		{
			gameObject.SetActive(false);
			// Outside the tutorial, the linked button is made usable again.
			if(_btn)
				_btn.interactable = true;
			return;
		}
		bool active = false;
		foreach (var stepId in _stepIds)
		{
			// Each component is rounded to Int16, so a pair such as (2, 3) matches tutorial 2,
			// step 3.
			if (Convert.ToInt16(stepId.x) == number && Convert.ToInt16(stepId.y) == step)
				active = true;
		}
		gameObject.SetActive(active);
		if(_btn && !DontDisable)
			_btn.interactable = active;
	}

	public void AddStepIds(params Vector2[] stepIds)
	{
		// Replaces the existing pairs rather than adding to them, and takes effect at the next
		// OnStepStart.
		_stepIds = stepIds;
	}
}
