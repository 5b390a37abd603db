using UnityEngine;

/// <summary>
/// Shows the seconds until an online race starts; a negative timeLeft hides the countdown.
/// </summary>
public class GameStartCountdown : MonoBehaviour
{
    public int timeLeft = -1;
    public UnityEngine.UI.Text text;

    void Update()
    {
        if (timeLeft >= 0)
        {
            text.text = timeLeft.ToString();
        }
        else
        {
            text.text = string.Empty;
        }
    }
}
