/*
 * Exposes a model's display name, head sprite and the Achievement component cached from the same
 * object in Awake.
 */
using UnityEngine;

public class StyleMenuCharacterModelInfo : MonoBehaviour {

	public string name;
	public Sprite image;

	private Achievement achievementCache;

	public Achievement achievement {
		get {
			return achievementCache;
		}
	}

	void Awake()
	{
		achievementCache = gameObject.GetComponent<Achievement>();
	}
}
