/*
 * Holds a numbered tutorial's steps and derives its text key from the index, e.g. index 3 gives
 * "Quest3".
 */
using UnityEngine;

public class Tutorial
{
	public readonly int Index;
	public readonly TutorialStep[] Steps;
	public readonly string NameTextKey;

	public Tutorial(int index, params TutorialStep[] steps)
	{
		Index = index;
		Steps = steps;
		NameTextKey = "Quest" + index;
	}
	
	public Tutorial(int index, TutorialStep step)
	{
		Index = index;
		Steps = new []{step};
		NameTextKey = "Quest" + index;
	}
}
