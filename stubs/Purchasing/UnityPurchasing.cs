// Stand-in for the Unity IAP store: answers unpaid unless a test calls PayNextPurchase; restores nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : IPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public void AddProduct(string id, ProductType type)
        {
            // The product type is not kept.
            products.Add(new Product(new ProductDefinition(id)));
        }
    }

    public static class UnityPurchasing
    {
        private static bool payNext;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Initialization succeeds at once, inside this call; Unity IAP finishes it later and
            // may call OnInitializeFailed instead.
            Store store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }

        // For tests only: the next InitiatePurchase pays instead of being declined.
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; }

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                bool pay = payNext;
                payNext = false;
                Debug.Log("InitiatePurchase: " + product.definition.id + (pay ? " paid" : " declined"));
                if (pay)
                {
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            // The Apple extension is the only one there is.
            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Reports success without calling ProcessPurchase for any earlier purchase, unlike
                // a real restore.
                callback(true);
            }
        }
    }
}
