using System;
using UnityEngine;
using Store;

namespace FYCommon
{
    /// <summary>
    /// Starts the store with the products it sells and carries purchases and restores to it.
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
        private static IAPManager m_Instance;
        public static IAPManager Instance
        {
            get { return m_Instance; }
        }

        public static readonly string[] PRODUCTS = { "remove_ads" };

        /// <summary>
        /// A product's receipt may have changed: after a purchase or a restore.
        /// </summary>
        public event Action<string> OnReceiptChanged;

        private bool isInitialized;

        void Awake()
        {
            m_Instance = this;
            DontDestroyOnLoad(gameObject);
            AppStore.Initialize(PRODUCTS, () => isInitialized = true);
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }

        public bool HasProduct(string productId)
        {
            return Array.IndexOf(PRODUCTS, productId) >= 0;
        }

        public bool HasReceipt(string productId)
        {
            return isInitialized && AppStore.HasReceipt(productId);
        }

        public void Purchase(string productId)
        {
            GameLogger.Instance.OnShowWaitingProcess(true);
            AppStore.Purchase(productId, (isPaid, reason) =>
            {
                GameLogger.Instance.OnShowWaitingProcess(false);
                if (isPaid)
                {
                    OnReceiptChanged?.Invoke(productId);
                }
                else
                {
                    GameLogger.Instance.OnPurchaseFailed(reason);
                }
            });
        }

        /// <summary>
        /// Only Apple's stores need the player to ask for a restore.
        /// </summary>
        public bool NeedRestoreButton()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
        }

        public void OnRestore()
        {
            AppStore.Restore(restored =>
            {
                GameLogger.Instance.OnTransactionsRestored(restored.Length > 0);
                foreach (string productId in restored)
                {
                    OnReceiptChanged?.Invoke(productId);
                }
            });
        }
    }
}
