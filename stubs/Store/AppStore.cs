// Stand-in for the app store's in-app purchases (billing is not rebuilt). It answers unpaid: every purchase
// fails with a reason unless the host marked the product paid (MarkPaid, a test's own call), and a restore gives
// back what is paid. Answers come on a later frame, from a hidden object; the paid marks go with the scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Store
{
    public class AppStore : MonoBehaviour
    {
        static AppStore instance;
        HashSet<string> paid = new HashSet<string>();
        List<Action> answers = new List<Action>();
        string[] products;

        static AppStore Instance
        {
            get { return instance ? instance : (instance = new GameObject("[AppStore]").AddComponent<AppStore>()); }
        }

        public static void MarkPaid(string productId) { Instance.paid.Add(productId); }

        public static void Initialize(string[] productIds, Action onInitialized)
        {
            Instance.answers.Add(() =>
            {
                Instance.products = productIds;
                onInitialized();
            });
        }

        public static bool HasReceipt(string productId)
        {
            return Instance.products != null && Instance.products.Contains(productId) && Instance.paid.Contains(productId);
        }

        public static void Purchase(string productId, Action<bool, string> onResult)
        {
            Instance.answers.Add(() => onResult(HasReceipt(productId), HasReceipt(productId) ? null : "PaymentDeclined: no payment was made"));
        }

        public static void Restore(Action<string[]> onRestored)
        {
            Instance.answers.Add(() => onRestored(Instance.products.Where(HasReceipt).ToArray()));
        }

        void Update()
        {
            var due = answers.ToArray();
            answers.Clear();
            foreach (var a in due) a();
        }
    }
}
