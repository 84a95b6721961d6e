// Stand-in for Unity IAP's UnityPurchasing (no store here): the products added, every purchase unpaid unless a test paid it; answers on the loop.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing.Initialize " + builder.products.Count + " products");
            var store = new Store(listener, new ProductCollection(builder.products.ToArray()));
            // Initialization always succeeds here, with no call to OnInitializeFailed.
            Engine.Post(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                if (!StandardPurchasingModule.TakePayment())
                {
                    Debug.Log("UnityPurchasing.InitiatePurchase " + product.definition.id + ": unpaid");
                    Engine.Post(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                    return;
                }
                Debug.Log("UnityPurchasing.InitiatePurchase " + product.definition.id + ": paid (test)");
                // A made-up receipt, not one a store signed.
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
                Engine.Post(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
            }

            public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

            public void RestoreTransactions(Action<bool> callback)
            {
                Debug.Log("UnityPurchasing.RestoreTransactions: nothing to restore");
                Engine.Post(() => callback(true));
            }

            /// <summary>
            /// The callback is dropped, so no purchase is ever reported as deferred.
            /// </summary>
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}
