using UnityEngine;

/// <summary>
/// Sits on an animator's object; its clips' events call DispatchAniEvent, which hands the event up
/// to OnAniEvent on this object and its parents (Unit, UIStart).
/// </summary>
public class OnAniEventDispatch : MonoBehaviour
{
    public enum ANI_EVENT_TYPE
    {
        ANI_EVENT_DIE,
        ANI_EVENT_SOUND_STOP,
        ANI_EVENT_SOUND_BING_MOVE,
        ANI_EVENT_SOUND_CASTLE_DOOR,
        ANI_EVENT_SOUND_MA_MOVE,
        ANI_EVENT_SOUND_PAO_SHOOT,
        ANI_EVENT_SOUND_WHEEL,
        ANI_EVENT_XIANG_MOVE,
        ANI_EVENT_SOUND_SHI_ATTACK,
        ANI_EVENT_SOUND_SHI_ATTACK_CAST,
        FEI_XIANG,
    }

    public void DispatchAniEvent(ANI_EVENT_TYPE aniType)
    {
        SendMessageUpwards("OnAniEvent", aniType);
    }
}
