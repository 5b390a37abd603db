/*
 * Shows whether the single "rich" item is owned and its price, refreshed every second while
 * enabled; buyRich starts its purchase.
 */
using UnityEngine;
using System.Collections;

public class BuySpecialHandler : MonoBehaviour {	

	const float UPDATE_DELAY = 1.0f;

	public GameObject richLock;
	public UnityEngine.UI.Text richPrice;

	void OnEnable() {
		StartCoroutine(updateBoughtStuff());
	}

	void Start () {
	
	}
	
	IEnumerator updateBoughtStuff() {
		for(;;) {
			// ShopHandler.getNum also reports "rich" as owned when the stored pledge is at least
			// 100.
			richLock.SetActive(ShopHandler.getNum("rich") > 0);
			richPrice.text = ShopHandler.getPrice("rich");
			yield return new WaitForSeconds(UPDATE_DELAY);
		}
	}

	public void buyRich() { 
		ShopHandler.buy("rich"); 
	}
}
