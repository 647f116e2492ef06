/*
 * Hides its object at load unless the current tutorial number is 1.
 */
using UnityEngine;

public class TutorialElement : MonoBehaviour
{
	private void Awake()
	{
		if (TutorialManagerScript.Number != 1)
			gameObject.SetActive(false);
	}
}
