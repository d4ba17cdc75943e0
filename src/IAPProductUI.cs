/*
 * A buy button for one product. A click checks that the store manager has started and sells the
 * product before asking it to buy. The manager's receipt event, filtered to this product, feeds
 * IsHasReceipt, which does nothing here, so subclasses choose the look. IAPManager.Instance must
 * be set before Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FYCommon
{
    /// <summary>
    /// A product's buy button; it is told whether the store holds a receipt for the product.
    /// </summary>
    public class IAPProductUI : MonoBehaviour
    {
        public string m_ProductID;
        public Button purchaseButton;

        void Awake()
        {
            purchaseButton.onClick.AddListener(Purchase);
            IAPManager.Instance.OnReceiptChanged += OnReceiptChanged;
        }

        void Start()
        {
            // HasReceipt is false while the store has not started, and after this the state
            // changes only on a purchase or restore event.
            IsHasReceipt(IAPManager.Instance.HasReceipt(m_ProductID));
        }

        void OnDestroy()
        {
            if (IAPManager.Instance != null)
            {
                IAPManager.Instance.OnReceiptChanged -= OnReceiptChanged;
            }
        }

        private void OnReceiptChanged(string productId)
        {
            if (productId == m_ProductID)
            {
                IsHasReceipt(IAPManager.Instance.HasReceipt(productId));
            }
        }

        private void Purchase()
        {
            if (!IAPManager.Instance.IsInitialized())
            {
                LogError("PurchaseErrorNotInitialized");
                return;
            }
            if (!IAPManager.Instance.HasProduct(m_ProductID))
            {
                LogError("PurchaseErrorByProduct", m_ProductID);
                return;
            }
            IAPManager.Instance.Purchase(m_ProductID);
        }

        protected virtual void IsHasReceipt(bool b)
        {
        }

        /// <summary>
        /// Logs the key and the product id, which is empty in the not-started case.
        /// </summary>
        protected virtual void LogError(string s, string s2 = "")
        {
            Debug.LogError(s + " " + s2);
        }
    }
}
