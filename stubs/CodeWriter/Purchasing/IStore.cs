// Stands in for the framework's in-app store interface (CodeWriter.Purchasing): IStore, StoreException, StoreError.
using System;
using CodeWriter.Async;

namespace CodeWriter.Purchasing
{
    public enum StoreError
    {
        NotInitalized,
        PurchaseFailled,
        CanceledByUser
    }

    public class StoreException : Exception
    {
        public StoreException(StoreError error, string message) : base(message)
        {
            this.error = error;
        }

        public StoreError error { get; private set; }
    }

    public interface IStore
    {
        event Action<string> productRestored;
        bool HasProduct(string productId);
        string GetProductPrice(string productId);
        Future BuyProduct(string productId);
        Future<int> RestorePurchases();
    }
}
