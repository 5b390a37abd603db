/*
 * Switches between four shop panels, showing at most one at a time; the in-app billing service
 * starts in the background whenever a panel is shown and stops on hide.
 */
using UnityEngine;
using Soomla.Store;

public class ShopViewHandler : MonoBehaviour {

	public enum ViewType { NONE, TICKET, LEVELPACK, SPECIAL, CHAR };

	public GameObject ticketView;
	public GameObject levelpackView;
	public GameObject charView;
	public GameObject specialView;

	void Start () {

		ticketView.SetActive(false);
		levelpackView.SetActive(false);
		charView.SetActive(false);
		specialView.SetActive(false);
	}
	
	void Update () {

	}

	public void showTicketShopView()
	{
		showShopView(ViewType.TICKET);
	}
	
	public void showLevelpackShopView()
	{
		showShopView(ViewType.LEVELPACK);
	}
	
	public void showCharShopView()
	{
		showShopView(ViewType.CHAR);
	}
	
	public void showSpecialShopView()
	{
		showShopView(ViewType.SPECIAL);
	}

	/// <summary>
	/// Activates only the panel matching viewtype; NONE hides every panel but still starts the
	/// billing service.
	/// </summary>
	public void showShopView(ViewType viewtype)
	{
		ShopHandler.startIabServiceInBg();

		ticketView.SetActive(viewtype == ViewType.TICKET);
		levelpackView.SetActive(viewtype == ViewType.LEVELPACK);
		charView.SetActive(viewtype == ViewType.CHAR);
		specialView.SetActive(viewtype == ViewType.SPECIAL);
	}

	public void hideShopView()
	{
		ShopHandler.stopIabServiceInBg();

		ticketView.SetActive(false);
		levelpackView.SetActive(false);
		charView.SetActive(false);
		specialView.SetActive(false);
	}
}
