// Stand-in for NGUI's UICamera click dispatch (NGUI plug-in): the host clicks a GameObject as NGUI's camera would.
using UnityEngine;

public static class UICamera
{
    // Sends OnClick to every MonoBehaviour of the object: UIButton runs its onClick (if enabled), UIEventListener its onClick, UIToggle flips.
    public static void Click(GameObject go)
    {
        go.SendMessage("OnClick");
    }
}
