/*
 * Describes the store catalogue: no currencies, currency packs or categories, and a goods list
 * built from the level packs plus two fixed lists of product IDs.
 */
using UnityEngine;
using Soomla.Store;

namespace Soomla.Store
{
public class StoreAssetsImplementation : IStoreAssets {
	public StoreAssetsImplementation(){}
	public int GetVersion() { return 4; }
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
	public VirtualGood[] GetGoods() {
		string[] singleUseGoodList = new string[]{ 
			"1_online_game_tickets", "20_online_game_tickets", 
			"50_online_game_tickets", "150_online_game_tickets", "500_online_game_tickets", 
			"storage_online_games_started", "STORAGE_FIRST_PLAYERS_CHECK_DONE", 
			"STORAGE_PLEDGE"
		};
		string[] lifetimeGoodList = new string[]{ 
			"rich", "level_pack_all", 
			"character_pack_all", "character_pack_cop", "character_pack_ninja", "character_pack_zombie"
		};

		LevelPack[] levelpacks = LevelManager.getInstance().getLevelPacks();


		// The array length is the sum of the three sources, filled in order: level packs, then
		// single-use goods, then lifetime goods. counter must end equal to the length.
		VirtualGood[] GOODS = new VirtualGood[levelpacks.Length + singleUseGoodList.Length + lifetimeGoodList.Length] ;
		int counter = 0;

		for(int i = 0; i < levelpacks.Length; i++)
		{
			// Each good's item ID is its market product ID with a leading underscore, and every
			// good is created with price 0; level packs become lifetime goods.
			MarketItem mi = new MarketItem(levelpacks[i].getShopId(), 0);
			PurchaseWithMarket pwm = new PurchaseWithMarket(mi);
			GOODS[counter] = new LifetimeVG ("name", "description", "_"+levelpacks[i].getShopId(), pwm);
			counter++;
		}
		for(int i=0; i<singleUseGoodList.Length; i++)
		{
			PurchaseWithMarket pwm = new PurchaseWithMarket(singleUseGoodList[i], 0);
			GOODS[counter] = new SingleUseVG ("name", "description", "_"+singleUseGoodList[i], pwm);
			counter++;
		}
		for(int i=0; i<lifetimeGoodList.Length; i++)
		{
			PurchaseWithMarket pwm = new PurchaseWithMarket(lifetimeGoodList[i], 0);
			GOODS[counter] = new LifetimeVG ("name", "description", "_"+lifetimeGoodList[i], pwm);
			counter++;
		}

		// A mismatch is only logged, and the array is returned anyway.
		if(counter != GOODS.Length)
		{
			Debug.LogError("Missed an ret index here!");
		}
		return GOODS;

	}
	
}
}
