// PLACEHOLDER (issue 6): compile-only, every member throws.
using UnityEngine;
using UnityEngine.UI;

namespace FYCommon
{
    public class IAPProductUI : MonoBehaviour
    {
        public string m_ProductID;
        public Button purchaseButton;
        protected virtual void IsHasReceipt(bool b) { throw new System.NotImplementedException(); }
        protected virtual void LogError(string s, string s2 = "") { throw new System.NotImplementedException(); }
    }
}
