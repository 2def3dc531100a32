using System;
using UnityEngine;

public class ShareButtons : MonoBehaviour
{
    public void SyncShareButton(Action shareAction)
    {
        throw new NotImplementedException("online");
    }
}
