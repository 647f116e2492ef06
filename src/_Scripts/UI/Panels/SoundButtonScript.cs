/*
 * Sound-effects toggle and slider sharing one volume. A click flips the volume between 0 and 1 and
 * redraws both the icon and the slider. Moving the slider writes the volume directly and sets the
 * icon's alpha to 0.7 only when the volume is exactly zero.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SoundButtonScript : MonoBehaviour 
{
    public Image Icon;
    public Slider Slider;

    private bool Enabled
    {
        get
        {
            return SoundManager.Instance.SoundVolume != 0;
        }
    }

	private void Awake ()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
	}

    private void Start()
    {
        UpdateState();
    }

	private void UpdateState()
    {
        Color col = Icon.color;
        col.a = Enabled ? 1.0f : 0.7f;
        Icon.color = col;

        Slider.value = SoundManager.Instance.SoundVolume;
    } 

    private void OnClick()
    {
        SoundManager.Instance.SetSoundVolume( Enabled ? 0 : 1 );
        UpdateState();
    }

    public void OnValueChange()
    {
        SoundManager.Instance.SetSoundVolume( Slider.value);
        
        Color col = Icon.color;
        col.a = Enabled ? 1.0f : 0.7f;
        Icon.color = col;
    }
}
