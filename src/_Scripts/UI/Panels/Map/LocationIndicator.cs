/*
 * Map marker for one location that picks its sprite from the player's progress and starts a battle
 * when clicked while available. Start registers it with the map manager and computes its state;
 * Init can be called again later to refresh it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationIndicator : MonoBehaviour 
{
	public int LocIndex;
	public Text LocLabel;
	public Image LocImage;
	public Button LocButton;

    public LocState State { get; private set; }

    public enum LocState:int
    {
        Completed = 0,
        Available = 1,
        Locked = 2
    }

    private void Start()
    {
		LocButton.onClick.AddListener(OnClick);
		MapManagerScript.Instance.LocIndicators.Add(this);
                
        Init();
    }

    public void Init()
    {
        // Markers 0 to 4 stand for locations 5 to 9 once the player is past location 4: with
        // current index 6, marker 1 becomes 6 and is available, while marker 0 becomes 5 and is
        // completed.
        if (LocIndex <= 4 && MapManagerScript.Instance.CurrentLocationIndex > 4)
            LocIndex += 5;

		if (LocIndex < MapManagerScript.Instance.CurrentLocationIndex)
		    State = LocState.Completed;
		else if(LocIndex == MapManagerScript.Instance.CurrentLocationIndex)
			State = LocState.Available;
		else
			State = LocState.Locked;
		
		// The sprite array is indexed by the enum value: 0 completed, 1 available, 2 locked.
		LocImage.sprite = UIManagerScript.Instance.LocationSprites[(int)State];
		LocLabel.text = LocalizationManager.GetText( MapManagerScript.Instance.LocDescriptions.GetDescription(LocIndex).Name );
	}

    private void OnClick()
    {
        if(State != LocState.Available)
            return;

        UIManagerScript.Instance.ToBattle();
			}
}
