using UnityEngine;

namespace FYUI
{
    /// <summary>
    /// A screen that UIManager loads from "UI/&lt;type&gt;" and keeps until it is destroyed.
    /// </summary>
    public class UIBase : MonoBehaviour
    {
        public UIType type;

        public bool IsOpen { get; protected set; }

        protected virtual void Start()
        {
        }

        public virtual void Open(object parameterOpen = null)
        {
            gameObject.SetActive(true);
            IsOpen = true;
        }

        public virtual void Close()
        {
            IsOpen = false;
            gameObject.SetActive(false);
        }

        protected virtual void OnDestroy()
        {
            UIManager.Forget(this);
        }
    }
}
