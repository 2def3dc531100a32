/*
 * Handles clicks itself by running the inherited popup logic directly.
 */
using UnityEngine;

public class FriendButtonUnity3D : FriendButtonUnity
{

    public override void OnMouseDownCustom()
    {
    }

    public new void OnMouseDown()
    {
        base.OnMouseDownCustom();
    }

}
