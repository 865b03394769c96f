// Stands in for Unity's billing (UnityEngine.Purchasing). A plain stand-in: it sets up at once and
// answers every purchase unpaid; it never grants anything itself.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
  public enum ProductType {
    Consumable,
    NonConsumable
  }

  public enum PurchaseProcessingResult {
    Complete,
    Pending
  }

  public enum PurchaseFailureReason {
    PaymentDeclined
  }

  /// <summary>
  /// The stand-in never fails to set up, so no reason is ever given.
  /// </summary>
  public enum InitializationFailureReason {
  }

  public class StandardPurchasingModule {
    public static StandardPurchasingModule Instance() {
      return new StandardPurchasingModule();
    }
  }

  public class ProductDefinition {
    public readonly string id;
    public readonly ProductType type;

    public ProductDefinition(string id, ProductType type) {
      this.id = id;
      this.type = type;
    }
  }

  public class Product {
    public readonly ProductDefinition definition;
    public readonly bool availableToPurchase = true;

    public Product(ProductDefinition definition) {
      this.definition = definition;
    }
  }

  public class ProductCollection {
    private List<Product> products;

    internal ProductCollection(List<Product> products) {
      this.products = products;
    }

    /// <summary>
    /// null when no product has that id.
    /// </summary>
    public Product WithID(string id) {
      return products.Find(product => product.definition.id == id);
    }
  }

  public class ConfigurationBuilder {
    internal List<Product> products = new List<Product>();

    public static ConfigurationBuilder Instance(StandardPurchasingModule module) {
      return new ConfigurationBuilder();
    }

    public ConfigurationBuilder AddProduct(string id, ProductType type) {
      products.Add(new Product(new ProductDefinition(id, type)));
      return this;
    }
  }

  public class PurchaseEventArgs {
    public readonly Product purchasedProduct;

    public PurchaseEventArgs(Product purchasedProduct) {
      this.purchasedProduct = purchasedProduct;
    }
  }

  public interface IExtensionProvider {
  }

  public interface IStoreController {
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
  }

  public interface IStoreListener {
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    void OnInitializeFailed(InitializationFailureReason error);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
  }

  public static class UnityPurchasing {
    /// <summary>
    /// Answers every purchase unpaid.
    /// </summary>
    private class Controller : IStoreController, IExtensionProvider {
      private IStoreListener listener;

      public ProductCollection products { get; private set; }

      public Controller(IStoreListener listener, ConfigurationBuilder builder) {
        this.listener = listener;
        products = new ProductCollection(builder.products);
      }

      public void InitiatePurchase(Product product) {
        Debug.Log("Billing: " + product.definition.id + " not paid");
        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
      }
    }

    /// <summary>
    /// Sets up at once: calls listener.OnInitialized before returning.
    /// </summary>
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
      Controller controller = new Controller(listener, builder);
      listener.OnInitialized(controller, controller);
    }
  }
}
