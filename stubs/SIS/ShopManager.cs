// Stand-in for the Simple IAP System asset's ShopManager and IAPItem (no shop window drawn here): finds the shop's
// items and keeps the last message it would show.
using System;
using UnityEngine;

namespace SIS
{
    public class ShopManager : MonoBehaviour
    {
        public static Action<string> itemSelectedEvent;
        public static Action<string> itemDeselectedEvent;

        /// <summary>The last message shown to the player.</summary>
        public string LastMessage;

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
            instance.LastMessage = text;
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
