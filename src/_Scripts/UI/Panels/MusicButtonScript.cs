/*
 * Music toggle and slider sharing one volume. A click switches the volume between 0 and 1 and
 * redraws both the icon and the slider. Moving the slider sets the volume directly and dims the
 * icon to 0.7 alpha whenever the volume is exactly zero.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MusicButtonScript : MonoBehaviour 
{
    public Image Icon;
    public Slider Slider;

    private bool Enabled
    {
        get
        {
            return SoundManager.Instance.MusicVolume != 0;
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

        Slider.value = SoundManager.Instance.MusicVolume;
    } 

    private void OnClick()
    {
        SoundManager.Instance.SetMusicVolume( Enabled ? 0 : 1 );
        UpdateState();
    }

    public void OnValueChange()
    {
        SoundManager.Instance.SetMusicVolume( Slider.value);
        
        Color col = Icon.color;
        col.a = Enabled ? 1.0f : 0.7f;
        Icon.color = col;
    }
}
