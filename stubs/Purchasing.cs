// Stands in for the app store's in-app purchasing: a purchase button asks the store, which answers unpaid; only a test's own call (Store.PayNextPurchase) lets one through.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// The store: no payment can be made here, so a purchase fails unless a test has paid for it.
    /// </summary>
    public static class Store
    {
        private static int paid;

        static Store()
        {
            Engine.Resetting += () => paid = 0;
        }

        public static void PayNextPurchase()
        {
            paid++;
        }

        internal static bool Purchase(string productId)
        {
            if (paid == 0)
            {
                Debug.Log("Purchase of " + productId + " failed: not paid");
                return false;
            }
            paid--;
            return true;
        }
    }

    /// <summary>
    /// Buys its product when its button is pressed and raises onPurchaseComplete once the store
    /// has taken the payment.
    /// </summary>
    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent onPurchaseComplete = new UnityEvent();

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(Buy);
        }

        private void Buy()
        {
            if (Store.Purchase(productId))
            {
                onPurchaseComplete.Invoke();
            }
        }
    }
}
