// PLACEHOLDER (issue 6): compile-only, every member throws.
using UnityEngine;

namespace FYCommon
{
    public class IAPManager : MonoBehaviour
    {
        public static IAPManager Instance { get; private set; }
        public bool NeedRestoreButton() { throw new System.NotImplementedException(); }
        public void OnRestore() { throw new System.NotImplementedException(); }
    }
}
