/*
 * Declares a Selectable subclass that carries a serializable UnityEvent type taking a string.
 */
using UnityEngine;
using UnityEngine.UI;
using FYUI;

public class UnityEventByParam : Selectable
{
    [System.Serializable]
    public class UnityEventString : UnityEngine.Events.UnityEvent<string> { }
}
