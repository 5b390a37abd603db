/*
 * Drives the character shop panel. While the panel is enabled, a coroutine polls the shop once a
 * second. It grants the cop, ninja and zombie packs to anyone who owns the all-characters pack,
 * shows each pack's owned overlay and refreshes each price. Each buy method starts a purchase for
 * one pack, and the next poll shows the result.
 */
using UnityEngine;
using System.Collections;

public class BuyCharHandler : MonoBehaviour {

	const float UPDATE_DELAY = 1.0f;

	public GameObject allLock;
	public UnityEngine.UI.Text allPrice;
	public GameObject copLock;
	public UnityEngine.UI.Text copPrice;
	public GameObject ninjaLock;
	public UnityEngine.UI.Text ninjaPrice;
	public GameObject zombieLock;
	public UnityEngine.UI.Text zombiePrice;

    void OnEnable() {
		StartCoroutine(updateBoughtStuff());
    }

	/// <summary>
	/// Unity stops this coroutine when the object is disabled, so each enable starts a fresh loop.
	/// Owned flags are read before the grants, so a pack granted in this pass shows as owned only
	/// on the next tick.
	/// </summary>
	IEnumerator updateBoughtStuff() {
		for (;;) {		
			bool allChar = ShopHandler.getNum("character_pack_all") > 0;
			bool copChar = ShopHandler.getNum("character_pack_cop") > 0;
			if (allChar && !copChar) {
				ShopHandler.give("character_pack_cop", 1);
			}
			bool ninjaChar = ShopHandler.getNum("character_pack_ninja") > 0;		
			if (allChar && !ninjaChar) {
				ShopHandler.give("character_pack_ninja", 1);
			}
			bool zombieChar = ShopHandler.getNum("character_pack_zombie") > 0;
			if (allChar && !zombieChar) {
				ShopHandler.give("character_pack_zombie", 1);
			}
			allLock.SetActive(allChar);
			copLock.SetActive(copChar);
			ninjaLock.SetActive(ninjaChar);
			zombieLock.SetActive(zombieChar);

			allPrice.text = ShopHandler.getPrice("character_pack_all");
			copPrice.text = ShopHandler.getPrice("character_pack_cop");
			ninjaPrice.text = ShopHandler.getPrice("character_pack_ninja");
			zombiePrice.text = ShopHandler.getPrice("character_pack_zombie");

			yield return new WaitForSeconds(UPDATE_DELAY);
		}
	}
	
	public void buyZombiePack() {
		ShopHandler.buy("character_pack_zombie"); 
	}
	
	public void buyCopPack() {
		ShopHandler.buy("character_pack_cop"); 
	}
	
	public void buyAllPack() { 
		ShopHandler.buy("character_pack_all"); 
	}
	
	public void buyNinjaPack() { 
		ShopHandler.buy("character_pack_ninja"); 
	}
}
