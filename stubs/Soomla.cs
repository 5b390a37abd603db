// Stand-in for the in-app store (namespace Soomla.Store): takes the game's catalogue and keeps item
// balances in its own memory. Billing is not rebuilt and answers unpaid: BuyItem never raises a
// balance. Only a test's own call (SoomlaStore.MarkPurchasePaid) completes a pending purchase.
using System.Collections.Generic;
using System.Linq;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency { }
    public class VirtualCurrencyPack { }
    public class VirtualCategory { }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public MarketItem(string productId, double price) { ProductId = productId; Price = price; }
        /// <summary>
        /// Built from Price with a euro sign, where Soomla fills this from the platform store's
        /// item details.
        /// </summary>
        public string MarketPriceAndCurrency { get { return "€" + Price.ToString("0.00"); } }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
        public PurchaseWithMarket(MarketItem marketItem) { MarketItem = marketItem; }
        public PurchaseWithMarket(string productId, double price) : this(new MarketItem(productId, price)) { }
    }

    public abstract class PurchasableVirtualItem
    {
        public string Name, Description, ItemId;
        public PurchaseType PurchaseType;
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
        {
            Name = name; Description = description; ItemId = itemId; PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>Held at most once.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) { }
    }

    public static class StoreInfo
    {
        internal static List<VirtualGood> goods = new List<VirtualGood>();
        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            // No match gives null here, where Soomla throws VirtualItemNotFoundException.
            return goods.FirstOrDefault(g => ((PurchaseWithMarket)g.PurchaseType).MarketItem.ProductId == productId);
        }
    }

    public static class SoomlaStore
    {
        internal static List<string> pendingPurchases = new List<string>();

        public static void Initialize(IStoreAssets storeAssets) { StoreInfo.goods = storeAssets.GetGoods().ToList(); }
        public static void StartIabServiceInBg() { }
        public static void StopIabServiceInBg() { }

        /// <summary>A test's own call: billing reports the pending purchase of this item as paid.</summary>
        public static bool MarkPurchasePaid(string itemId)
        {
            if (!pendingPurchases.Remove(itemId)) return false;
            StoreInventory.GiveItem(itemId, 1);
            return true;
        }
    }

    public static class StoreInventory
    {
        static Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId) { int b; return balances.TryGetValue(itemId, out b) ? b : 0; }

        public static void GiveItem(string itemId, int amount)
        {
            long balance = (long)GetItemBalance(itemId) + amount;
            if (StoreInfo.goods.Any(g => g.ItemId == itemId && g is LifetimeVG)) balance = System.Math.Min(balance, 1);
            balances[itemId] = (int)System.Math.Min(balance, int.MaxValue);
        }

        public static void TakeItem(string itemId, int amount) { balances[itemId] = System.Math.Max(0, GetItemBalance(itemId) - amount); }

        /// <summary>Goes to billing, which answers unpaid: the purchase stays pending and no balance changes.</summary>
        public static void BuyItem(string itemId) { SoomlaStore.pendingPurchases.Add(itemId); }
    }
}
