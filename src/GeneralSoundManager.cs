/*
 * Plays named sound effects: playSound maps each SoundClip value to its AudioSource, here only
 * CHEERS to the cheers source.
 */
using UnityEngine;

public class GeneralSoundManager : MonoBehaviour
{
    public enum SoundClip
    {
        CHEERS,
    }

    public AudioSource cheers;

    public void playSound(SoundClip s)
    {
        switch(s)
        {
            case SoundClip.CHEERS:
                cheers.Play();
                break;
        }
    }

    void Start () 
    {
        
    }
    
    void Update () 
    {
    
    }
}
