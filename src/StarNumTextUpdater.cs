using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

/// <summary>
/// Shows the star count and refreshes it every frame. Start calls Update once so the text is right
/// before the first frame.
/// </summary>
[RequireComponent(typeof(Text))]
public class StarNumTextUpdater : MonoBehaviour {

	private Text starNumText;
	private LevelManager levelManager;

	// Use this for initialization
	void Start () {
		starNumText = GetComponent<Text>();
		levelManager = LevelManager.getInstance();
		Update();
	}

	// Update is called once per frame
	void Update () {
		starNumText.text = levelManager.getNumberOfStars().ToString();
	}
}
