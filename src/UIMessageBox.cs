using UnityEngine.UI;
using FYUI;

/// <summary>
/// The toast, confirm and shop-tip popups: opened with the string they show.
/// </summary>
public class UIMessageBox : UIPopupBase
{
    public Text text;

    public override void Open(object parameterOpen = null)
    {
        base.Open(parameterOpen);
        text.text = parameterOpen as string;
    }
}
