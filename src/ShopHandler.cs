using Soomla.Store;


public class ShopHandler {
	private const string PLAYER_PREF_NO_SOOMLA_PREFIX = "NOSOOMLA_SHOP_";

	static bool isInit = false;

	private static bool isSoomlaSupported() {
		#if UNITY_EDITOR && NO_SOOMLA
		return false;
		#else
		return true;
		#endif
	}


	public static void give_NoSoomla(string shopConfigId, int amount) { 
		string key = PLAYER_PREF_NO_SOOMLA_PREFIX + shopConfigId;
		UnityEngine.PlayerPrefs.SetInt(key, UnityEngine.PlayerPrefs.GetInt(key, 0) + amount);
	}

	public static void set_NoSoomla(string shopConfigId, int amount) { 
		UnityEngine.PlayerPrefs.SetInt(PLAYER_PREF_NO_SOOMLA_PREFIX + shopConfigId, amount);
	}
	
	public static int get_NoSoomla(string shopConfigId) { 
		return UnityEngine.PlayerPrefs.GetInt(PLAYER_PREF_NO_SOOMLA_PREFIX + shopConfigId, 0);
	}
	
	public static void buy_NoSoomla(string shopConfigId) {
	}

	public static void buy(string shopConfigId) {
		if (!isSoomlaSupported()) {
			buy_NoSoomla(shopConfigId);
			return;
		}
		tryInitSoomla();
		StoreInventory.BuyItem("_" + shopConfigId);	
	}

	public static void give(string shopConfigId, int amount) {
		if (!isSoomlaSupported()) {
			give_NoSoomla(shopConfigId, amount);
			return;
		}
		tryInitSoomla();
		StoreInventory.GiveItem("_" + shopConfigId, amount);
	}

	public static void set(string shopConfigId, int amount) {
		if (!isSoomlaSupported()) {
			set_NoSoomla(shopConfigId, amount);
			return;
		}
		tryInitSoomla();
		StoreInventory.TakeItem("_" + shopConfigId, int.MaxValue); 
		StoreInventory.GiveItem("_" + shopConfigId, amount);
	}

	public static int getNum(string shopConfigId) {
		if (shopConfigId == "rich" && getNum("STORAGE_PLEDGE") >= 100) {
			return 1;
		}
		
		if (!isSoomlaSupported()) {
			return get_NoSoomla(shopConfigId);
		}
		tryInitSoomla();
		return StoreInventory.GetItemBalance("_" + shopConfigId);
	}

	public static string getPrice(string shopConfigId) {
		if (!isSoomlaSupported()) {
			return "€--";
		}
		tryInitSoomla();
		PurchasableVirtualItem pvi = StoreInfo.GetPurchasableItemWithProductId(shopConfigId);
		MarketItem market = ((PurchaseWithMarket)pvi.PurchaseType).MarketItem;
		return market.MarketPriceAndCurrency;
	}


	public static int getNumOfOnlineGameTickets() {
		int ret = 20;
		ret += getNum("1_online_game_tickets");
		ret += getNum("20_online_game_tickets") * 20;
		ret += getNum("50_online_game_tickets") * 50;
		ret += getNum("150_online_game_tickets") * 150;
		ret += getNum("500_online_game_tickets") * 500;
		ret -= getNum("storage_online_games_started");
		return ret;
	}

	public static void increaseNumOfOnlineGamesStarted() {
		DailyOnlineGameForXDaysSupport.onGamePlayed();
		give("storage_online_games_started", 1);
	}

	public static void stopIabServiceInBg() {
		if (isSoomlaSupported()) {
			tryInitSoomla();
			SoomlaStore.StopIabServiceInBg();
		}
	}

	public static void startIabServiceInBg() {
		if (isSoomlaSupported()) {
			tryInitSoomla();
			SoomlaStore.StartIabServiceInBg();
		}
	}

	private static void tryInitSoomla() {
		if (isInit || !isSoomlaSupported()) {
			return;
		}
		SoomlaStore.Initialize (new StoreAssetsImplementation());
		isInit = true;
	}
}
