// Stand-in for the Soomla store library (Soomla.Store), a billing service: the store assets are
// kept, and every purchase answers unpaid, so no balance changes.
using System;
using UnityEngine;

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

    public class VirtualItem
    {
        public string Name, Description, ItemId;

        public VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualGood : VirtualItem
    {
        public VirtualGood(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public class VirtualCategory { }

    public class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualCurrencyPack : VirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;
        public PurchaseType PurchaseType;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
            PurchaseType = purchaseType;
        }
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets Assets;

        /// <summary>
        /// This stub only keeps the assets, while Soomla also stores them and starts its billing
        /// service.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets) { Assets = storeAssets; }
    }

    public static class StoreEvents
    {
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
    }

    public static class StoreInventory
    {
        public static void BuyItem(string itemId)
        {
            VirtualCurrencyPack pack = SoomlaStore.Assets == null ? null : Array.Find(SoomlaStore.Assets.GetCurrencyPacks(), p => p.ItemId == itemId);
            if (pack == null) throw new ArgumentException("No store item " + itemId);
            // Only logs here, so OnCurrencyBalanceChanged never fires and no gold arrives, unlike
            // Soomla, where a paid market purchase raises the balance and reports it through
            // StoreEvents.
            Debug.Log("Store: purchase of " + itemId + " ($" + ((PurchaseWithMarket)pack.PurchaseType).Price.ToString("0.00") + ") was not paid");
        }
    }
}
