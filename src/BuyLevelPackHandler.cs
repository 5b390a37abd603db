/*
 * Fills the level pack shop's child slots and keeps them current. Awake puts the all-packs entry
 * in the first child and each non-tutorial pack in the following children, recording a shop id
 * pair for each slot in two lists. While the panel is enabled, one coroutine rewrites every
 * recorded price each second. Another marks owned packs and grants every pack once the all-packs
 * item is owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyLevelPackHandler : MonoBehaviour {
	
	public Sprite allLevelpacksImage;

	private ArrayList boughtUpdateStuff;
	private ArrayList updatePriceStuff;
	
	private const float UPDATE_DELAY = 1.0f;
	
	void Awake() {
		boughtUpdateStuff = new ArrayList();
		updatePriceStuff = new ArrayList();

		int i = 0;
		// The object needs at least one child more than there are non-tutorial packs, since each
		// pack takes the next child in order.
		setLevelPack(transform.GetChild(i++), allLevelpacksImage, "All Level packs", "level_pack_all");

		foreach(LevelPack lp in LevelManager.getInstance().getLevelPacks()) {
		 	 if (lp.getShopId() == "level_pack_tutorial") {
		 	 	continue;
		 	 }

		 	 setLevelPack(transform.GetChild(i++), lp.getShopImage(), lp.getName(), lp.getShopId());
		}
	}
	
	void OnEnable() {
		StartCoroutine(updateBoughtStuff());
		StartCoroutine(updatePrice());
	}
	
	/// <summary>
	/// Expects children named Image, name, price and boughtImage, plus a Button on the slot itself.
	/// Existing click listeners are cleared first so a reused slot buys only this shopId.
	/// </summary>
	void setLevelPack(Transform levelPackObject, Sprite sprite, string name, string shopId) {
		UnityEngine.UI.Image img = levelPackObject.Find("Image").GetComponent<UnityEngine.UI.Image>();
		img.sprite = sprite;
		UnityEngine.UI.Text nameText = levelPackObject.Find("name").GetComponent<UnityEngine.UI.Text>();
		nameText.text = name;
		UnityEngine.UI.Text price = levelPackObject.Find("price").GetComponent<UnityEngine.UI.Text>();
		price.text = ShopHandler.getPrice(shopId);
		GameObject boughtImage = levelPackObject.Find("boughtImage").gameObject;
		boughtUpdateStuff.Add(new Pair<string, GameObject>(shopId, boughtImage));
        updatePriceStuff.Add(new Pair<string, UnityEngine.UI.Text>(shopId, price));
		UnityEngine.UI.Button button = levelPackObject.GetComponent<UnityEngine.UI.Button>();
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(
		     () => {ShopHandler.buy(shopId); }
		);
	}

	IEnumerator updatePrice() { 
		for (;;) {	
			foreach (Pair<string, UnityEngine.UI.Text> entry in updatePriceStuff) {
				entry.Second.text = ShopHandler.getPrice(entry.First);
			}
			yield return new WaitForSeconds(UPDATE_DELAY);
		}
	}

	/// <summary>
	/// Entries leave the list once owned, so the loop ends when every pack is owned. A pack granted
	/// in one pass is shown and removed in the next.
	/// </summary>
	IEnumerator updateBoughtStuff() {
		while (boughtUpdateStuff.Count > 0) {		
			ArrayList toDelete = new ArrayList();
			foreach (Pair<string, GameObject> entry in boughtUpdateStuff) {
				if (ShopHandler.getNum(entry.First) > 0) {
					entry.Second.SetActive(true);
					toDelete.Add(entry);
				} else {
					if (ShopHandler.getNum("level_pack_all") > 0) {
						ShopHandler.give(entry.First, 1);
					}
				}
			}
			// Removal waits until the scan is done because changing an ArrayList while enumerating
			// it throws.
			foreach (Pair<string, GameObject> entry in toDelete) {
				boughtUpdateStuff.Remove(entry);
			}
			
			yield return new WaitForSeconds(UPDATE_DELAY);
		}
	}
}
