/*
 * Keeps one instance per screen type. OpenUI loads the prefab named after the type from Resources,
 * instantiates it under a root object for its layer (made on demand) and opens it; later calls
 * reuse that instance. Close only hides a screen. DestroyUI drops it, and Forget, called from
 * UIBase.OnDestroy, drops a screen destroyed any other way.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FYUI
{
    /// <summary>
    /// Each name is also the prefab's path under Resources/UI and the name of the screen's object.
    /// </summary>
    public enum UIType
    {
        UIStartup,
        UIStart,
        UILevelMap,
        UITopBar,
        UIBottomBar,
        UIShouXing,
        UIMainMenu,
        UIWarStart,
        UIGame,
        UIMapEdit,
        UIUnitSelect,
        UIWin,
        UILose,
        UIGuide,
        UIHintAtHomePage,
        UISettings,
        UIShop,
        UIShopTip,
        UIReward,
        UIToastBox,
        UIConfirm,
        UIWaiting,
        UILoaddingSync,
    }

    /// <summary>
    /// Each layer is a root object its screens sit under.
    /// </summary>
    public enum CanvasType
    {
        Normal,
        UIMain,
        UIPopup,
        IPadNormal,
        LayerMsg,
    }

    public static class UIManager
    {
        static Dictionary<UIType, UIBase> dicUIs = new Dictionary<UIType, UIBase>();
        /// <summary>
        /// Holds the layer from a screen's first load. The entry stays after the screen is
        /// destroyed, so CloseAllPopupUI may reach types that GetUI has no screen for.
        /// </summary>
        static Dictionary<UIType, CanvasType> dicCanvasTypes = new Dictionary<UIType, CanvasType>();
        static Dictionary<CanvasType, Transform> dicCanvases = new Dictionary<CanvasType, Transform>();

        /// <summary>
        /// Reuses the loaded screen, or instantiates its prefab under the layer's root, then opens it.
        /// </summary>
        public static UIBase OpenUI(UIType type, CanvasType canvasType, object parameterOpen = null)
        {
            UIBase ui = GetUI(type);
            // A loaded screen keeps its first layer, so canvasType is ignored here, but the new
            // parameter still reaches Open.
            if (ui == null)
            {
                GameObject prefab = Resources.Load<GameObject>("UI/" + type);
                if (prefab == null)
                {
                    Debug.LogError("UIManager OpenUI error:" + type);
                    return null;
                }
                ui = GameObject.Instantiate(prefab, GetCanvas(canvasType)).GetComponent<UIBase>();
                ui.type = type;
                ui.name = type.ToString();
                dicUIs[type] = ui;
                dicCanvasTypes[type] = canvasType;
            }
            // For a new instance, Open runs after Awake but before Start.
            ui.Open(parameterOpen);
            return ui;
        }

        static Transform GetCanvas(CanvasType canvasType)
        {
            Transform canvas;
            // A destroyed root compares equal to null, so a new one is made in its place.
            if (!dicCanvases.TryGetValue(canvasType, out canvas) || canvas == null)
            {
                canvas = new GameObject(canvasType.ToString()).transform;
                dicCanvases[canvasType] = canvas;
            }
            return canvas;
        }

        public static UIBase GetUI(UIType type)
        {
            UIBase ui;
            dicUIs.TryGetValue(type, out ui);
            return ui;
        }

        public static void CloseUI(UIType type)
        {
            UIBase ui = GetUI(type);
            if (ui != null)
            {
                ui.Close();
            }
        }

        public static void DestroyUI(UIType type)
        {
            UIBase ui = GetUI(type);
            if (ui != null)
            {
                // Destroy takes effect at the end of the frame, but the entry goes now. The Forget
                // that OnDestroy calls later therefore finds another screen or none, and leaves
                // it.
                GameObject.Destroy(ui.gameObject);
            }
            dicUIs.Remove(type);
        }

        public static void CloseAllPopupUI()
        {
            foreach (var item in dicCanvasTypes.Where(c => c.Value == CanvasType.UIPopup).ToList())
            {
                UIBase ui = GetUI(item.Key);
                if (ui != null && ui.IsOpen)
                {
                    ui.Close();
                }
            }
        }

        public static void Forget(UIBase ui)
        {
            if (GetUI(ui.type) == ui)
            {
                dicUIs.Remove(ui.type);
            }
        }
    }
}
