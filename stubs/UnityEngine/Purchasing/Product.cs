// Stand-in for Unity IAP's Product and the types that describe it: available to buy, no receipt until paid.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; private set; }
        public string storeSpecificId { get { return id; } }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Every product shows the same fixed price here, whereas Unity IAP reports the store's
        /// localized price.
        /// </summary>
        public string localizedPriceString { get { return "$0.99"; } }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true here, without asking a store.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }

        public Product[] all { get; private set; }

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }
}
