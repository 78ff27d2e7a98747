// Stand-in for the studio's billing library (not available here): prices are the products' defaults, purchases stay unpaid
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.Purchasing;

namespace Swift.Purchaser
{
    public interface IProduct
    {
        string ProductId { get; }
        ProductType ProductType { get; }
        string DefaultPrice { get; }
        void OnPurchaseCompleted(Product product, bool silent);
    }

    public class SwiftPurchaser
    {
        // Only tests set this: the store then answers every purchase as paid.
        public static bool TestAnswerPaid;

        private const string STORE_CURRENCY = "USD";
        private int _transactions;

        public static SwiftPurchaser Instance { get; } = new SwiftPurchaser();

        public void Init(Action onInitialized)
        {
            Console.WriteLine("[Billing] init");
            onInitialized?.Invoke();
        }

        public string GetPriceString(IProduct product)
        {
            return product.DefaultPrice;
        }

        public float GetPrice(IProduct product)
        {
            return float.Parse(Regex.Replace(product.DefaultPrice, "[^0-9.]", ""), CultureInfo.InvariantCulture);
        }

        public void BuyProduct(IProduct product)
        {
            if (!TestAnswerPaid)
            {
                Console.WriteLine($"[Billing] buy {product.ProductId} for {product.DefaultPrice}: not paid");
                return;
            }
            Console.WriteLine($"[Billing] buy {product.ProductId} for {product.DefaultPrice}: paid");
            var metadata = new ProductMetadata(STORE_CURRENCY, (decimal)GetPrice(product));
            var definition = new ProductDefinition(product.ProductId);
            product.OnPurchaseCompleted(new Product(definition, metadata, "test-" + ++_transactions), false);
        }
    }
}
