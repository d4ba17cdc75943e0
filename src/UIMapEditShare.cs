using UnityEngine;
using cn.sharesdk.unity3d;

public partial class UIMapEdit
{
    /// <summary>
    /// Shares the map code with the screenshot UploadPNG saved.
    /// </summary>
    private void DoShare()
    {
        ShareContent content = new ShareContent();
        content.SetText(inputCode.text);
        content.SetImagePath(Application.persistentDataPath + "/onMobileSavedScreen.png");
        ShareSDK ssdk = GetComponent<ShareSDK>();
        ssdk.shareHandler = ShareResultHandler;
        ssdk.ShareContent(PlatformType.SystemShare, content);
    }
}
