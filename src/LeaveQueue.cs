/*
 * Button handler that asks the NetworkQueueManager to leave the queue on click; show and hide
 * switch the button's GameObject on and off.
 */
using UnityEngine;

public class LeaveQueue : MonoBehaviour {

    public NetworkQueueManager networkQueueManager;
    public GameObject button;

    void OnClick()
    {
        networkQueueManager.OnLeaveQueue();
    }

    public void show()
    {
        button.gameObject.SetActive(true);
    }

    public void hide()
    {
        button.gameObject.SetActive(false);
    }
}
