/*
 * Restores the saved player name into the input field and Photon at start, and applies and saves
 * each finished edit.
 */
using UnityEngine;

public class PlayerNameInput : MonoBehaviour {

	public UnityEngine.UI.InputField inputField;


	private const string PLAYER_NAME_KEY = "PLAYER_NAME_KEY";

	void Start () {
		string playerName = PlayerPrefs.GetString(PLAYER_NAME_KEY, string.Empty);
		inputField.text = playerName;
		PhotonNetwork.playerName = playerName;
	}


	public void OnEndEdit(string name) {
		PhotonNetwork.playerName = name;
		PlayerPrefs.SetString(PLAYER_NAME_KEY, name);
	}
}
