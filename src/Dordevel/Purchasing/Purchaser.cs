/*
 * Connects Unity Purchasing to the static Purchases.list catalog. Each catalog entry is registered
 * under its title, as consumable or non-consumable. The store controller references are static, so
 * initialization runs only while they are unset. On success, every product found gets its
 * localized price copied into the entry; on failure, every entry's init-failure callback runs.
 * Purchase results are matched back to entries by product id, and the entry's success or failure
 * callback is invoked.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

namespace Dordevel.Purchasing
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public const string AD_PREFS_KEY = "fsfsfs!dggregg43";
        private static IStoreController m_StoreController; // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        void Start()
        {
            if (!IsInitialized())
                InitializePurchasing();
        }


        /// <summary>
        /// Registers every Purchases.list entry with the store, its title as the product id.
        /// </summary>
        public void InitializePurchasing()
        {
            // Every entry is registered, so the titles in Purchases.list must be the store's
            // product ids.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (Purchases.Purchase purchase in Purchases.list)
                builder.AddProduct(purchase.title, purchase.consumable ? ProductType.Consumable : ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// Both references are set together in OnInitialized. Until then, BuyProductID only logs
        /// and nothing is bought.
        /// </summary>
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }


        public void BuyProductID(string productId)
        {
            if (IsInitialized())
                m_StoreController.InitiatePurchase(productId);
            else
                Debug.Log("BuyProductID " + productId + ": purchasing is not initialized");
        }


        public void RestorePurchases()
        {
        }


        //
        // --- IStoreListener
        //

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            // Entries the store did not return keep their empty priceStr.
            foreach (Purchases.Purchase purchase in Purchases.list)
            {
                Product product = controller.products.WithID(purchase.title);
                if (product != null)
                    purchase.SetPrice(product.metadata.localizedPriceString);
            }
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchasing initialization failed: " + error);
            foreach (Purchases.Purchase purchase in Purchases.list)
                purchase.FailInit();
        }


        /// <summary>
        /// Returns Complete even when no entry matches the id, so the store finalizes the
        /// transaction either way.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Purchases.Purchase purchase = Find(args.purchasedProduct.definition.id);
            if (purchase != null)
                purchase.Success();
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
            Purchases.Purchase purchase = Find(product.definition.id);
            if (purchase != null)
                purchase.Fail();
        }

        /// <summary>
        /// Array.Find returns null when no title matches; with duplicate titles, the first match
        /// wins.
        /// </summary>
        private static Purchases.Purchase Find(string productId)
        {
            return Array.Find(Purchases.list, p => p.title == productId);
        }

        private static void ResultCallback(bool result)
        {
            Debug.Log("RestorePurchases continuing: " + result +
                      ". If no further messages, no purchases available to restore.");
        }
    }

    /// <summary>
    /// Static catalog of store products, each carrying callbacks for success, failure and
    /// initialization failure.
    /// </summary>
    public class Purchases
    {
        public class Purchase
        {
            /// <summary>
            /// A shared counter numbers Purchase objects in construction order, so the entries in
            /// list get ascending ids in array order.
            /// </summary>
            private static int currentId = 0;

            public int id;
            public string title;
            public Action callback;
            public Action failCallback;
            public Action failInitCallback;
            /// <summary>
            /// Empty until OnInitialized finds the product in the store.
            /// </summary>
            public string priceStr = string.Empty;
            public bool consumable;


            public Purchase(string title, bool consumable, Action callback, Action failCallback = null,
                Action failInitCallback = null)
            {
                this.title = title;
                this.consumable = consumable;
                this.callback = callback;
                this.failCallback = failCallback;
                this.failInitCallback = failInitCallback;
                this.id = Purchase.currentId++;
            }

            public void SetPrice(string price)
            {
                this.priceStr = price;
            }

            public void Success()
            {
                // Each of these invokers ignores an absent callback, since only the first three
                // constructor arguments are required.
                if (this.callback != null)
                {
                    this.callback();
                }
            }

            public void Fail()
            {
                if (this.failCallback != null)
                {
                    this.failCallback();
                }
            }

            public void FailInit()
            {
                if (this.failInitCallback != null)
                {
                    this.failInitCallback.Invoke();
                }
            }
        }

        /// <summary>
        /// Consumable packs credit Money, PremiumMoney or CurrentFuel through ShopWindow.PackBuyed.
        /// The single non-consumable entry calls AdData.AdReInit(false) on success and
        /// AdData.AdReInit(true) on failure.
        /// </summary>
        public static Purchase[] list = new Purchase[]
        {
            new Purchase("money_pack_5000k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.Money); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("money_pack_1000k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.Money); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("money_pack_500k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.Money); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("money_pack_250k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.Money); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("money_pack_50k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.Money); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("no_ads", false, () => { AdData.AdReInit(false); }, () => { AdData.AdReInit(true); }),
            new Purchase("premium_pack_10k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.PremiumMoney); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("premium_pack_4k", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.PremiumMoney); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("premium_pack_1500", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.PremiumMoney); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("premium_pack_750", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.PremiumMoney); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("premium_pack_250", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.PremiumMoney); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("fuel_pack_500", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.CurrentFuel); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("fuel_pack_150", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.CurrentFuel); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("fuel_pack_50", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.CurrentFuel); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("fuel_pack_20", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.CurrentFuel); },
                () => { ShopWindow.PackFail(); }),
            new Purchase("fuel_pack_10", true, () => { ShopWindow.PackBuyed(PlayerInfo.Param.CurrentFuel); },
                () => { ShopWindow.PackFail(); })
        };
    }
}
