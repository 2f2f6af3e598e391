// Stand-in for Unity IAP (UnityEngine.Purchasing): a product, its definition and store metadata, and the product collection.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        private readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        private readonly List<Product> products = new List<Product>();

        internal void Add(Product p)
        {
            if (byId.ContainsKey(p.definition.id))
                return;
            byId[p.definition.id] = p;
            products.Add(p);
        }

        public Product WithID(string id)
        {
            Product p;
            byId.TryGetValue(id, out p);
            return p;
        }

        public Product WithStoreSpecificID(string id)
        {
            foreach (Product p in products)
            {
                if (p.definition.storeSpecificId == id)
                    return p;
            }
            return null;
        }

        public Product[] all
        {
            get { return products.ToArray(); }
        }

        public HashSet<Product> set
        {
            get { return new HashSet<Product>(products); }
        }
    }
}
