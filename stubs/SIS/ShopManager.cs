// Stand-in for the Simple IAP System asset's ShopManager and IAPItem (no shop window drawn here): finds the shop's
// items and shows its messages on its Text.
using System;
using UnityEngine;

namespace SIS
{
    public class ShopManager : MonoBehaviour
    {
        public static Action<string> itemSelectedEvent;
        public static Action<string> itemDeselectedEvent;

        static ShopManager instance;

        void Awake()
        {
            instance = this;
        }

        public static ShopManager GetInstance()
        {
            return instance;
        }

        public static IAPItem GetIAPItem(string id)
        {
            foreach (IAPItem item in instance.GetComponentsInChildren<IAPItem>(true))
            {
                if (item.productId == id)
                {
                    return item;
                }
            }
            return null;
        }

        public static void ShowMessage(string text)
        {
            instance.GetComponentInChildren<UnityEngine.UI.Text>().text = text;
        }
    }

    public class IAPItem : MonoBehaviour
    {
        public string productId;

        public bool IsPurchased { get; private set; }

        public void Purchased(bool state)
        {
            IsPurchased = state;
        }
    }
}
