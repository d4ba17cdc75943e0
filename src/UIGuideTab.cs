/*
 * Greys out and disables a guide toggle when it is locked, and rechecks on each enable. Tab 0 uses
 * UIGuide's level-video condition; higher tabs ask UserInfo.CheckGuide.
 */
using UnityEngine;
using UnityEngine.UI;
using FYUI;

public class UIGuideTab : MonoBehaviour
{
    public int Index;

    private void OnEnable()
    {
        CheckLock();
    }

    public void CheckLock()
    {
        bool isUnlock = false;
        if (Index > 0)
            isUnlock = UserInfo.CheckGuide(Index);
        else
        {
            Game g = Game.Instance();
            isUnlock = g != null && g.CurLevel >= 0 && !UserInfo.IsBuyedRemoveAds();
        }
        transform.Find("ImageMask").gameObject.SetActive(!isUnlock);
        transform.GetComponent<Toggle>().interactable = isUnlock;
    }
}
