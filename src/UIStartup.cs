/*
 * Startup screen that registers itself as Instance in Start and calls Main's OnUIStart when
 * OnPlayOver is invoked.
 */
using UnityEngine;

public class UIStartup : FYUI.UIBase
{
    static UIStartup m_Instance;
    public static UIStartup Instance
    {
        get { return m_Instance; }
    }

    protected override void Start()
    {
        m_Instance = this;
        base.Start();
    }

    public void OnPlayOver()
    {
        Main.Instance.OnUIStart();
    }
}
