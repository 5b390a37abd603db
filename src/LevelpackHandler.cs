/*
 * Shows one level pack tile, picking the pack by the tile's position among its siblings, so the
 * second child shows LevelManager's second pack. A tile past the last pack hides itself in Start.
 * getThisLevelPack caches the pack and also serves LevelHandler's lookup.
 */
using UnityEngine;

public class LevelpackHandler : MonoBehaviour {

	public int index;
	public UnityEngine.UI.Text name;
	public UnityEngine.UI.Image levelImage;

	private LevelPack levelPack;

	void Awake() {
		for(int i = 0; i < transform.parent.childCount; i++) {
			if (transform.parent.GetChild(i) == transform) {
				index = i;
				break;
			}
		}
	}

	void Start () {	
		if (getThisLevelPack() == null) {
			gameObject.SetActive(false);
			return;
		}

		name.text = levelPack.getName();
		levelImage.sprite = levelPack.getShopImage();
	}
	
	void Update () {

	}

	public LevelPack getThisLevelPack() {
		if (levelPack == null) {
			LevelPack[] levelPacks = LevelManager.getInstance().getLevelPacks();
			if (index < levelPacks.Length) {
				levelPack = levelPacks[index];
			}
		}
		return levelPack;
	}
}
