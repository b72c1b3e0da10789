// Stand-in for the Simple IAP System asset's IAPManager (billing is not rebuilt): starts the scene's IAPListener
// and answers purchases through StoreStandIn, unpaid unless a test asked otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SIS
{
    public class IAPManager : MonoBehaviour
    {
        public static event Action<string> inventoryRequestFailedEvent;
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static bool isDebug;

        /// <summary>The products the shop sells, as set up in the scene.</summary>
        public List<IAPObject> products = new List<IAPObject>();

        static IAPManager instance;

        void Awake()
        {
            // Like the asset's, the manager outlives scene loads and a second one is not used.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            IAPListener listener = GetComponent<IAPListener>();
            if (ReferenceEquals(instance, this) && listener)
            {
                listener.Init();
            }
        }

        void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
                inventoryRequestFailedEvent = null;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
            }
        }

        public static IAPObject GetIAPObject(string id)
        {
            return instance == null ? null : instance.products.Find(p => p.id == id);
        }

        public static void PurchaseProduct(string productId)
        {
            if (StoreStandIn.TakePayment())
            {
                if (purchaseSucceededEvent != null)
                {
                    purchaseSucceededEvent(productId);
                }
            }
            else if (purchaseFailedEvent != null)
            {
                purchaseFailedEvent("Purchase failed: payment declined.");
            }
        }
    }

    [Serializable]
    public class IAPObject
    {
        public string id;
        public ProductType type;
    }
}
