/*
 * Sells and restores per-pack unlocks through Unity IAP. CreateStore registers three
 * non-consumable products for every pack shop id and starts Unity IAP with this object as the
 * listener. Unity then calls OnInitialized or OnInitializeFailed, and after BuyProductID calls
 * ProcessPurchase or OnPurchaseFailed. Purchased or already-owned product ids are cut back to
 * their pack root id and reported through the caller's purchase callback or by dispatching
 * RESTORE_PURCHASES_COMMAND. In non-debug builds on iOS, macOS and Android, receipts pass through
 * a CrossPlatformValidator before content is granted. puzzleData and dispatcher are assigned by
 * the owner and must be set before CreateStore.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace obnorix.gamescene
{
    public class ShopService : IStoreListener
    {
        /// <summary>
        /// Not injected: the owner assigns it, and CreateStore and ProcessPurchase both read it.
        /// </summary>
        public PuzzleData puzzleData { get; set; }
        public static bool REMOTE_DATA_LOADED = false;
        public static bool REMOTE_DATA_FAILED = false;

        public static int FREE_PACKS = 12;
        /// <summary>
        /// CreateStore forces a zero value back to 1.
        /// </summary>
        public static int IAP_SUFFIX = 1;
        public static int DEFAULT_FREE_PACKS = 12;// Remote config fallback
        public static int DEFAULT_IAP_PRICE_SUFFIX = 1;// Remote config fallback

        private int requestRepeatIndex = 0;
        private float[] requestRepeat = new float[] { .1f, 1f, 2f, 4f };

        /// <summary>
        /// Shown until OnInitialized overwrites it with a store-localized price.
        /// </summary>
        public static string IAP_PRICE_STRING = "GET";

        /// <summary>
        /// Only the latest callbacks are kept: each CreateStore or BuyProductID call replaces the
        /// previous ones.
        /// </summary>
        private Action onShopInitialized;
        private Action<InitializationFailureReason> onShopInitializeFailed;
        private Action<PurchaseFailureReason> purchaseFailed;
        private Action<List<string>> onPurchase;

        /// <summary>
        /// Blocks a second BuyProductID while one purchase is pending. It is set after
        /// InitiatePurchase and cleared in ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public bool purchaseInProgress = false;
        public IEventDispatcher dispatcher;

        /// <summary>
        /// Created only in non-debug builds, and every read of it sits behind the same isDebugBuild
        /// check.
        /// </summary>
        private CrossPlatformValidator validator;
        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;
        /// <summary>
        /// Set in OnInitialized; RestorePurchases relies on it being there.
        /// </summary>
        private IAppleExtensions appleExtensions;


        /// <summary>
        /// Both references are assigned together in OnInitialized, so a null in either means
        /// initialization has not finished.
        /// </summary>
        public bool IsInitialized()
        {
            return storeController != null && storeExtensionProvider != null;
        }

        /// <summary>
        /// When the store is already initialized, no products are registered again and the success
        /// callback fires at once.
        /// </summary>
        public void CreateStore(Action onShopInitialized, Action<InitializationFailureReason> onShopInitializeFailed)
        {
            this.onShopInitialized = onShopInitialized;
            this.onShopInitializeFailed = onShopInitializeFailed;

            if (!IsInitialized())
            {
                var module = StandardPurchasingModule.Instance();
                module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

                ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            

                if (IAP_SUFFIX==0)
                {
                    IAP_SUFFIX = 1;
                }

                foreach (string packShopId in puzzleData.gamePuzzleData.packShopIds.Keys)
                {
                    // Suffixes 1 to 3 per pack: pack id "abc" registers abc_1, abc_2 and abc_3,
                    // and GetIAPRootID maps each one back to "abc".
                    for(int i = 1; i < 4; i++)
                    {
                        builder.AddProduct(packShopId+ "_" + i, ProductType.NonConsumable);
                    }

                }

                if (!UnityEngine.Debug.isDebugBuild)
                {
                    validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
                }
                // Asynchronous: the outcome arrives later through OnInitialized or
                // OnInitializeFailed on this instance.
                UnityPurchasing.Initialize(this, builder);
            }
            else
            {
                if (onShopInitialized != null) onShopInitialized();
            }
        }

        public void BuyProductID(string productId, Action<List<string>> onPurchase, Action<PurchaseFailureReason> purchaseFailed)
        {
            this.purchaseFailed = purchaseFailed;
            this.onPurchase = onPurchase;

            try
            {
                // Not initialized and a purchase already in progress both end up in the else
                // branch and report PurchasingUnavailable.
                if (IsInitialized() && !purchaseInProgress)
                {
                    Product product = storeController.products.WithID(productId);

                    if (product != null && product.availableToPurchase)
                    {
                        Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                        storeController.InitiatePurchase(product);

                        // Set only after InitiatePurchase returns. If it throws, the flag stays
                        // false and the catch reports DuplicateTransaction.
                        purchaseInProgress = true;
                    }
                    else
                    {
                        if (purchaseFailed != null) purchaseFailed(PurchaseFailureReason.ProductUnavailable);
                        Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    }
                }
                else
                {
                    Debug.Log("BuyProductID FAIL. Not initialized.");
                    if (purchaseFailed != null) purchaseFailed(PurchaseFailureReason.PurchasingUnavailable);
                }
            }
            catch (Exception e)
            {
                Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
                if (purchaseFailed != null) purchaseFailed(PurchaseFailureReason.DuplicateTransaction);
            }
        }

        /// <summary>
        /// Returning Complete tells Unity IAP the transaction is finished. Every path returns it,
        /// including a rejected receipt.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {

            Debug.Log("Purchase OK: " + args.purchasedProduct.definition.id);
            Debug.Log("Receipt: " + args.purchasedProduct.receipt);

            // Cleared before validation, so a rejected receipt still frees the store for another
            // purchase.
            purchaseInProgress = false;


            if (!UnityEngine.Debug.isDebugBuild)
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer ||
                    Application.platform == RuntimePlatform.OSXPlayer ||
                    Application.platform == RuntimePlatform.Android)
                {
                    try
                    {
                        // On Google Play, result will have a single product Id.
                        // On Apple stores receipts contain multiple products.
                        IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
                        // For informational purposes, we list the receipt(s)
                        Debug.Log("Receipt is valid. Contents:");
                        foreach (IPurchaseReceipt productReceipt in result)
                        {
                            Debug.Log(productReceipt.productID);
                            Debug.Log(productReceipt.purchaseDate);
                            Debug.Log(productReceipt.transactionID);

                            GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                            if (null != google)
                            {
                                Debug.Log(google.purchaseState);
                                Debug.Log(google.purchaseToken);
                            }

                            AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                            if (null != apple)
                            {
                                Debug.Log(apple.originalTransactionIdentifier);
                                Debug.Log(apple.cancellationDate);
                                Debug.Log(apple.quantity);
                            }
                        }
                    }
                    catch (IAPSecurityException)
                    {
                        Debug.Log("Invalid receipt, not unlocking content");
                        return PurchaseProcessingResult.Complete;
                    }
                }
            }

            // Compares the purchased id's root with each pack id using ordinal comparison. If
            // nothing matches, nothing is reported.
            List<string> restoredPackIds = new List<string>();

            string root_id = GetIAPRootID(args.purchasedProduct.definition.id);
            foreach (string packId in puzzleData.gamePuzzleData.packShopIds.Keys)
            {
                if (String.Equals(root_id, packId, StringComparison.Ordinal))
                {
                    restoredPackIds.Add(packId);
                }
            }
      

            if (restoredPackIds.Count > 0)
            {
                // The callback from BuyProductID wins; when it is null, the pack ids go out as a
                // restore command instead.
                if (onPurchase != null)
                {
                    onPurchase(restoredPackIds);
                }
                else
                {
                    dispatcher.Dispatch(CommandEvents.RESTORE_PURCHASES_COMMAND, restoredPackIds);
                }
            }

            return PurchaseProcessingResult.Complete;
        }



        /// <summary>
        /// Returns the text before the first '_': "abc_2" gives "abc", and an id with no '_' comes
        /// back whole.
        /// </summary>
        public static string GetIAPRootID(string productId)
        {
            string[] bits = productId.Split('_');
            string root_id = bits[0];

            return root_id;
        }


        /// <summary>
        /// A restore only starts on iPhone. On other platforms an initialized store does nothing,
        /// and restoreFailed is called only when the store is not initialized.
        /// </summary>
        public void RestorePurchases(Action restoreFailed)
        {
            if (!IsInitialized())
            {
                if (restoreFailed != null) restoreFailed();
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Debug.Log("RestorePurchases started ...");
                // Begin the asynchronous process of restoring purchases.
                appleExtensions.RestoreTransactions(OnTransactionsRestored);
            }
        }

        /// <summary>
        /// Unity IAP calls this after a successful Initialize. It keeps the controller and
        /// extensions that IsInitialized checks, and registers a deferred-purchase listener that
        /// only logs.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {

            storeController = controller;
            storeExtensionProvider = extensions;
            appleExtensions = extensions.GetExtension<IAppleExtensions>();
            appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

            List<string> availableBooks = new List<string>();

            foreach (Product product in controller.products.all)
            {
                if (product.availableToPurchase)
                {
                    // Overwritten for each available product, so the final value is the last
                    // available product's price.
                    IAP_PRICE_STRING = product.metadata.localizedPriceString;

                    // A product counts as owned when it has a receipt and IsReceiptValid accepts
                    // it. Its root comes from storeSpecificId, not definition.id.
                    if ((product.hasReceipt || product.receipt != null) && IsReceiptValid(product.receipt))
                    {
                        string rootId = GetIAPRootID(product.definition.storeSpecificId);

                        Debug.Log("RESTORE: " + rootId);
                        availableBooks.Add(rootId);
                    }
                }

            }

            // The success callback runs before owned packs are dispatched, so listeners see the
            // store ready first.
            if (onShopInitialized != null) onShopInitialized();

            if (availableBooks.Count > 0)
            {
                dispatcher.Dispatch(CommandEvents.RESTORE_PURCHASES_COMMAND, availableBooks);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

            // The switch only adds log detail. The callback below receives every reason, including
            // ones not listed.
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    Debug.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Debug.Log("No products available for purchase!");
                    break;
            }

            if (onShopInitializeFailed != null) onShopInitializeFailed(error);
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

            // The callback runs while purchaseInProgress is still true; the flag is cleared after
            // it returns.
            if (purchaseFailed != null)
            {
                purchaseFailed(failureReason);
            }

            purchaseInProgress = false;
        }

        void OnDeferred(Product item)
        {
            Debug.Log("Purchase deferred: " + item.definition.id);
        }

        private void OnTransactionsRestored(bool success)
        {
            // The success flag is not checked, so PURCHASES_RESTORED is dispatched whichever way
            // the restore ended.
            Debug.Log("Transactions restored.");

            dispatcher.Dispatch(PurchaseEvents.PURCHASES_RESTORED);
        }

        /// <summary>
        /// Uses the same conditions as ProcessPurchase. Debug builds and platforms other than iOS,
        /// macOS and Android accept any receipt, and otherwise validation throwing
        /// IAPSecurityException means invalid.
        /// </summary>
        private bool IsReceiptValid(string receipt)
        {
            if (UnityEngine.Debug.isDebugBuild)
            {
                return true;
            }

            if (Application.platform != RuntimePlatform.IPhonePlayer &&
                Application.platform != RuntimePlatform.OSXPlayer &&
                Application.platform != RuntimePlatform.Android)
            {
                return true;
            }

            try
            {
                validator.Validate(receipt);
                return true;
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not restoring content");
                return false;
            }
        }

        private string GetJSONString(byte[] data)
        {
            // Decodes the bytes as UTF-8 text.
            return System.Text.Encoding.UTF8.GetString(data);
        }

        private string GetBookId(string iapId)
        {
            // Same split as GetIAPRootID: the part before the first '_'.
            string[] bits = iapId.Split('_');
            return bits[0];
        }

        private string GetBookPriceId(string iapId)
        {
            // Needs at least one '_' in the id: "abc_2" gives "2".
            string[] bits = iapId.Split('_');
            return bits[1];
        }
    }
}
