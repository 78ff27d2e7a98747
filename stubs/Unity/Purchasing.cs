// Stand-in for Unity IAP (not available here): the product records the billing stand-in hands to the game
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public class ProductDefinition
    {
        /// <summary>
        /// Only an id is kept; Unity's ProductDefinition also holds a ProductType and a
        /// store-specific id.
        /// </summary>
        public ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string currencyCode, decimal price)
        {
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }

        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, string transactionID)
        {
            this.definition = definition;
            this.metadata = metadata;
            this.transactionID = transactionID;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public string transactionID { get; }
    }
}
