// Stands in for the Unity IAP store (CodeWriter.Purchasing.Unity): prices from the product data; every purchase answers unpaid, restore re-announces only what was bought here.
using System;
using System.Collections.Generic;
using CodeWriter.Async;
using UnityEngine;

namespace CodeWriter.Purchasing.Unity
{
    public class UnityStoreProductsSettings : ScriptableObject
    {
        [SerializeField] string[] m_products;

        public string[] products { get { return m_products ?? new string[0]; } }
    }

    [Serializable]
    public class IAPData
    {
        public IAPProduct[] products;
    }

    [Serializable]
    public class IAPProduct
    {
        public string id;
        public string price;
    }

    public class UnityStore : IStore
    {
        static readonly HashSet<string> s_approved = new HashSet<string>();

        readonly Dictionary<string, string> m_prices = new Dictionary<string, string>();
        /// <summary>
        /// Ownership is kept only in memory for this instance; a real store keeps purchases with
        /// the player's account, so restore finds them after a reinstall.
        /// </summary>
        readonly HashSet<string> m_owned = new HashSet<string>();

        public event Action<string> productRestored;

        public bool isInitialized { get; private set; }

        // Test hook: the next purchase of this product succeeds (a real store would have taken the payment).
        public static void ApproveNextPurchase(string productId)
        {
            s_approved.Add(productId);
        }

        public Future Initialize(UnityStoreProductsSettings settings, IAPData data)
        {
            return Future.Run(() => {
                foreach (var id in settings.products)
                    m_prices[id] = null;
                if (data != null && data.products != null)
                    foreach (var product in data.products)
                        if (m_prices.ContainsKey(product.id))
                            m_prices[product.id] = product.price;
                isInitialized = true;
            });
        }

        public bool HasProduct(string productId)
        {
            return isInitialized && m_owned.Contains(productId);
        }

        public string GetProductPrice(string productId)
        {
            string price;
            return m_prices.TryGetValue(productId, out price) ? price : null;
        }

        public Future BuyProduct(string productId)
        {
            return Future.Run(() => {
                if (!isInitialized)
                    throw new StoreException(StoreError.NotInitalized, "Store is not initialized");
                if (!m_prices.ContainsKey(productId) || !s_approved.Remove(productId))
                    throw new StoreException(StoreError.PurchaseFailled, "Purchase of " + productId + " was not paid");
                m_owned.Add(productId);
            });
        }

        public Future<int> RestorePurchases()
        {
            return Future.Run(() => {
                if (!isInitialized)
                    throw new StoreException(StoreError.NotInitalized, "Store is not initialized");
                foreach (var id in m_owned)
                    productRestored?.Invoke(id);
                return Future.Value(m_owned.Count);
            });
        }
    }
}
