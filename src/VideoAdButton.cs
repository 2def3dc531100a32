using System;
using UnityEngine;

public class VideoAdButton : MonoBehaviour
{
    public static Action onChangeVideoButtonState;
}
