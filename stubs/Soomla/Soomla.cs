// Stand-in for Soomla Store (billing): catalogue types, events and an inventory that answers unpaid.
using System;
using System.Collections.Generic;

namespace Soomla
{
    public abstract class SoomlaEntity
    {
        public string Name;
        public string Description;
        public string ID;

        protected SoomlaEntity(string name, string description, string id)
        {
            Name = name;
            Description = description;
            ID = id;
        }
    }
}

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

    public abstract class VirtualItem : SoomlaEntity
    {
        protected VirtualItem(string name, string description, string itemId) : base(name, description, itemId) { }

        public string ItemId
        {
            get { return ID; }
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(MarketItem marketItem)
        {
            MarketItem = marketItem;
        }
    }

    public class MarketItem
    {
        public string ProductId;
        public double Price;

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualCurrency
    {
    }

    public class VirtualCurrencyPack
    {
    }

    public class VirtualCategory
    {
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };

        // Test hook: completes a market purchase of a good from the initialized store assets.
        public static void RaiseMarketPurchaseForTest(string itemId)
        {
            var assets = SoomlaStore.StoreAssets ?? throw new InvalidOperationException("SoomlaStore is not initialized.");
            foreach (var good in assets.GetGoods())
            {
                if (good.ItemId != itemId) continue;
                StoreInventory.SetBalanceForTest(itemId, good is LifetimeVG ? 1 : StoreInventory.GetItemBalance(itemId) + 1);
                OnMarketPurchase(good, string.Empty, new Dictionary<string, string>());
                return;
            }
            throw new ArgumentException("No good with item id " + itemId + " in the store assets.", nameof(itemId));
        }

        internal static void Reset()
        {
            OnSoomlaStoreInitialized = delegate { };
            OnMarketPurchase = delegate { };
            OnMarketPurchaseCancelled = delegate { };
        }
    }

    public static class SoomlaStore
    {
        internal static IStoreAssets StoreAssets;

        public static bool Initialized { get; private set; }
        public static bool IabServiceStarted { get; private set; }

        public static void Initialize(IStoreAssets storeAssets)
        {
            if (Initialized) return;
            StoreAssets = storeAssets;
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
        }

        public static void StartIabServiceInBg()
        {
            // Only a flag is set here. Soomla starts the platform's billing service at this point.
            IabServiceStarted = true;
        }

        public static void StopIabServiceInBg()
        {
            IabServiceStarted = false;
        }

        // Test hook: forgets the store, balances and event handlers.
        public static void ResetForTest()
        {
            StoreAssets = null;
            Initialized = false;
            IabServiceStarted = false;
            StoreInventory.Reset();
            StoreEvents.Reset();
        }
    }

    public static class StoreInventory
    {
        /// <summary>
        /// Balances live only in memory and are cleared by Reset. Soomla stores them on the device,
        /// so they survive a restart.
        /// </summary>
        static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            return Balances.TryGetValue(itemId, out var balance) ? balance : 0;
        }

        /// <summary>
        /// This body is empty in the stub. Soomla's BuyItem starts the store's purchase flow, which
        /// ends in OnMarketPurchase or OnMarketPurchaseCancelled. Here nothing is bought and no
        /// event is raised.
        /// </summary>
        public static void BuyItem(string itemId)
        {
        }

        // Test hook: sets the balance GetItemBalance answers.
        public static void SetBalanceForTest(string itemId, int balance)
        {
            Balances[itemId] = balance;
        }

        internal static void Reset()
        {
            Balances.Clear();
        }
    }
}
