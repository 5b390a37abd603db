/*
 * Shows Photon's detailed connection state every frame, with each "To" padded by spaces.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

	public UnityEngine.UI.Text text;

	void Start () {
	
	}
	
	void Update () {
		text.text = PhotonNetwork.connectionStateDetailed.ToString().Replace("To", " to ");
	}
}
