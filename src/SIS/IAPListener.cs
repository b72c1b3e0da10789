/*
 * Turns store and shop events into game responses. Init subscribes the handlers to static events
 * on IAPManager and ShopManager. A successful purchase first marks the matching shop item as
 * purchased, unless the product is consumable. A switch on the product id then either adds Gold
 * through DBManager or only shows a message. Failure text is passed to the shop unchanged, and
 * item selection changes are only logged in debug mode.
 */
using UnityEngine;

namespace SIS
{
  public class IAPListener : MonoBehaviour
  {
    /// <summary>
    /// Init must run before any of these events fire. Each call adds the handlers again, so a
    /// second call makes every event run its handler twice.
    /// </summary>
    public void Init()
    {
      IAPManager.inventoryRequestFailedEvent += HandleFailedInventory;
      IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
      IAPManager.purchaseFailedEvent += HandleFailedPurchase;

      ShopManager.itemSelectedEvent += HandleSelectedItem;
      ShopManager.itemDeselectedEvent += HandleDeselectedItem;
    }

    public void HandleSuccessfulPurchase(string id)
    {
      if(IAPManager.isDebug)
      {
        Debug.Log("HandleSuccessfulPurchase: " + id);
      }

      IAPObject iapObj = IAPManager.GetIAPObject(id);
      IAPItem item = null;

      // The item lookup needs a ShopManager instance. Without one, item stays null and no item is
      // marked.
      if(ShopManager.GetInstance())
        item = ShopManager.GetIAPItem(id);

      // Consumable products are never marked purchased here. Other types are marked only when both
      // lookups return an object.
      if(item != null && iapObj != null && iapObj.type != UnityEngine.Purchasing.ProductType.Consumable)
        item.Purchased(true);

      // An id with no case gets no reward and no message, though the item marking above has
      // already run. For example, "gold_pack2" adds 2500 to the "Gold" funds and then shows its
      // message.
      switch(id)
      {
        case "gold_pack1":
          DBManager.IncreaseFunds("Gold", 1000);
          ShowMessage("1000 Gold has been added to your account!");
          break;

        case "gold_pack2":
          DBManager.IncreaseFunds("Gold", 2500);
          ShowMessage("2500 Gold has been added to your account!");
          break;

        case "gold_pack3":
          DBManager.IncreaseFunds("Gold", 6000);
          ShowMessage("6000 Gold has been added to your account!");
          break;

        case "gold_pack4":
          DBManager.IncreaseFunds("Gold", 12000);
          ShowMessage("12000 Gold has been added to your account!");
          break;

        case "no_ads":
          DBManager.IncreaseFunds("Gold", 10000);
          ShowMessage("Ads are now disabled! 10000 Gold has been added to your account!");
          break;

        case "restore":
          ShowMessage("Restored transactions!");
          break;

        case "cardpack_standard":
          ShowMessage("Standard Card Pack purchased!");
          break;

        case "cardpack_civilian":
          ShowMessage("Civilian Card Pack purchased!");
          break;

        case "cardpack_military":
          ShowMessage("Military Card Pack purchased!");
          break;

        case "nation_england":
          ShowMessage("England unlocked!");
          break;

        case "nation_france":
          ShowMessage("France unlocked!");
          break;

        case "nation_germany":
          ShowMessage("Germany unlocked!");
          break;

        case "nation_italy":
          ShowMessage("Italy unlocked!");
          break;

        case "nation_russia":
          ShowMessage("Russia unlocked!");
          break;

        case "nation_usa":
          ShowMessage("USA unlocked!");
          break;
      }
    }

    /// <summary>
    /// With no ShopManager instance the text is dropped without any error.
    /// </summary>
    private void ShowMessage(string text)
    {
      if(ShopManager.GetInstance())
      {
        ShopManager.ShowMessage(text);
      }
    }

    private void HandleFailedInventory(string error)
    {
      if(ShopManager.GetInstance())
      {
        ShopManager.ShowMessage(error);
      }
    }

    /// <summary>
    /// The error string from IAPManager is shown as it arrives.
    /// </summary>
    private void HandleFailedPurchase(string error)
    {
      if(ShopManager.GetInstance())
      {
        ShopManager.ShowMessage(error);
      }
    }

    /// <summary>
    /// Nothing happens here unless IAPManager.isDebug is set.
    /// </summary>
    private void HandleSelectedItem(string id)
    {
      if(IAPManager.isDebug)
      {
        Debug.Log("Selected: " + id);
      }
    }

    private void HandleDeselectedItem(string id)
    {
      if(IAPManager.isDebug)
      {
        Debug.Log("Deselected: " + id);
      }
    }    
  }
}
