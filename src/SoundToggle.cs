/*
 * Mutes and unmutes all audio by switching AudioListener.volume between 0 and 1, greying the label
 * text while muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {
    public Text textComponent;
    public Color disabledTextColor;
    Color enabledtextColor;

    void Start () {
        // The inspector color is saved before any change, so unmuting restores it.
        enabledtextColor = textComponent.color;
        if(AudioListener.volume == 0)
        {
            textComponent.color = disabledTextColor;
        }
        else
        {
            textComponent.color = enabledtextColor;
        }
	}

  public void OnClick()
    {
        // Only an exact 0 counts as muted; any other volume is switched to 0.
        if(AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
            textComponent.color = enabledtextColor;
        }
        else
        {
            AudioListener.volume = 0;
            textComponent.color = disabledTextColor;
        }
    }
}
