using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

/// <summary>
/// Shows the ticket count and refreshes it every frame. Start calls Update once so the text is set
/// before the first frame.
/// </summary>
[RequireComponent(typeof(Text))]
public class TicketNumTextUpdater : MonoBehaviour {

	private Text ticketNumText;

	// Use this for initialization
	void Start () {
		ticketNumText = GetComponent<Text>();
		Update();
	}

	// Update is called once per frame
	void Update () {


		ticketNumText.text = ShopHandler.getNumOfOnlineGameTickets().ToString();
	}
}
