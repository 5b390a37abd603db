/*
 * Keeps the prices of the four online ticket packs on screen, refreshing them once a second while
 * enabled, and offers one buy method per pack for UI buttons.
 */
using UnityEngine;
using System.Collections;

public class BuyTicketHandler : MonoBehaviour {

	const float UPDATE_DELAY = 1.0f;

	public UnityEngine.UI.Text ticketPrice20;
	public UnityEngine.UI.Text ticketPrice50;
	public UnityEngine.UI.Text ticketPrice150;
	public UnityEngine.UI.Text ticketPrice500;

	void OnEnable() {
		StartCoroutine(updatePrice());
	}

	IEnumerator updatePrice() { 
		for(;;) {
			ticketPrice20.text = ShopHandler.getPrice("20_online_game_tickets");
			ticketPrice50.text = ShopHandler.getPrice("50_online_game_tickets");
			ticketPrice150.text = ShopHandler.getPrice("150_online_game_tickets");
			ticketPrice500.text = ShopHandler.getPrice("500_online_game_tickets");
			yield return new WaitForSeconds(UPDATE_DELAY);
		}
	}
	
	/// <summary>
	/// Each bought pack adds its size to ShopHandler.getNumOfOnlineGameTickets, so one 20 pack on
	/// top of the 20 free tickets gives 40.
	/// </summary>
	public void buy20ticket() {
		ShopHandler.buy("20_online_game_tickets");
	}
	
	public void buy50ticket() {
		ShopHandler.buy("50_online_game_tickets");
	}
	
	public void buy150ticket() {
		ShopHandler.buy("150_online_game_tickets");
	}

	public void buy500ticket() {
		ShopHandler.buy("500_online_game_tickets");
	}
}
