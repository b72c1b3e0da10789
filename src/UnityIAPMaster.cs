/*
 * Sells four consumable gold packs through Unity IAP and grants each purchase as a GameSparks
 * virtual-good buy. Start registers the products and initializes Unity Purchasing, and
 * OnInitialized stores the store controller, which the Buy methods need, and fills four price
 * labels. When a purchase arrives, ProcessPurchase sends the matching GameSparks request by
 * product id, refreshes the gold indicator and reports the purchase complete.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using GameSparks.Api.Requests;


public class UnityIAPMaster : MonoBehaviour, IStoreListener {

    public GameObject GoldIndicator;
    public GameObject PriceString1;
    public GameObject PriceString2;
    public GameObject PriceString3;
    public GameObject PriceString4;


    /// <summary>
    /// Set only in OnInitialized, so the Buy methods depend on initialization having succeeded
    /// first.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;


    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each product id here must match the id passed to InitiatePurchase and compared in
        // ProcessPurchase.
        builder.AddProduct("1000_gold_pack", ProductType.Consumable, new IDs {

        });

        builder.AddProduct("2000_gold_pack", ProductType.Consumable, new IDs
        {

        });

        builder.AddProduct("5000_gold_pack", ProductType.Consumable, new IDs
        {

        });

        builder.AddProduct("10000_gold_pack", ProductType.Consumable, new IDs
        {

        });

        // Initialization is asynchronous; this object later receives either OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);

        Debug.Log("Master IAP Init");
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        // Labels are filled by position, indexes 0 to 3 of products.all, not by product id.
        PriceString1.GetComponent<Text>().text = controller.products.all[0].metadata.localizedPriceString;
        PriceString2.GetComponent<Text>().text = controller.products.all[1].metadata.localizedPriceString;
        PriceString3.GetComponent<Text>().text = controller.products.all[2].metadata.localizedPriceString;
        PriceString4.GetComponent<Text>().text = controller.products.all[3].metadata.localizedPriceString;

        Debug.Log("Master IAP Init Finished");

    }


    /// <summary>
    /// A failure leaves the controller unset and the price labels unchanged.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Ids are compared one by one; an unknown id sends no request but still reaches the
        // refresh and the Complete result below.
        if (e.purchasedProduct.definition.id == "1000_gold_pack")
        {
            // Buys one 1000_GOLD_PACK good with currency type 1, the same request pattern the
            // rewarded ad uses.
            new BuyVirtualGoodsRequest().SetCurrencyType(1).SetQuantity(1).SetShortCode("1000_GOLD_PACK")
            .Send((response) => {
                if (!response.HasErrors)
                {                   
                    Debug.Log("1000 Gold Given Successfully...");
                }
                else
                {
                    Debug.Log("Error Giving 1000 Gold...");
                }

            });
        }

        if (e.purchasedProduct.definition.id == "2000_gold_pack")
        {
            new BuyVirtualGoodsRequest().SetCurrencyType(1).SetQuantity(1).SetShortCode("2000_GOLD_PACK")
            .Send((response) => {
                if (!response.HasErrors)
                {
                    Debug.Log("2000 Gold Given Successfully...");
                }
                else
                {
                    Debug.Log("Error Giving 2000 Gold...");
                }

            });
        }

        if (e.purchasedProduct.definition.id == "5000_gold_pack")
        {
            new BuyVirtualGoodsRequest().SetCurrencyType(1).SetQuantity(1).SetShortCode("5000_GOLD_PACK")
            .Send((response) => {
                if (!response.HasErrors)
                {
                    Debug.Log("5000 Gold Given Successfully...");
                }
                else
                {
                    Debug.Log("Error Giving 5000 Gold...");
                }

            });
        }

        if (e.purchasedProduct.definition.id == "10000_gold_pack")
        {
            new BuyVirtualGoodsRequest().SetCurrencyType(1).SetQuantity(1).SetShortCode("10000_GOLD_PACK")
            .Send((response) => {
                if (!response.HasErrors)
                {
                    Debug.Log("10000 Gold Given Successfully...");
                }
                else
                {
                    Debug.Log("Error Giving 10000 Gold...");
                }

            });
        }

        this.GoldIndicator.GetComponent<GoldIndicator>().UpdateValue();

        // Tells Unity IAP the consumable is finished; this is returned at once, without waiting
        // for the GameSparks callbacks.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // The reason is only logged, and no message reaches the UI.
        Debug.Log(failureReason);
    }

    public void Buy1000Gold()
    {
        // Each Buy method passes a product id that must match one added in Start.
        this.controller.InitiatePurchase("1000_gold_pack");
    }

    public void Buy2000Gold()
    {
        this.controller.InitiatePurchase("2000_gold_pack");
    }

    public void Buy5000Gold()
    {
        this.controller.InitiatePurchase("5000_gold_pack");
    }

    public void Buy10000Gold()
    {
        this.controller.InitiatePurchase("10000_gold_pack");
    }

}
