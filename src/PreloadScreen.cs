/*
 * Preload screen that registers itself on Awake; IsShown is true only while that instance exists
 * and is active in the hierarchy.
 */
using UnityEngine;

public class PreloadScreen : MonoBehaviour
{
    static PreloadScreen instance;

    public static bool IsShown()
    {
        return instance != null && instance.gameObject.activeInHierarchy;
    }

    void Awake()
    {
        instance = this;
    }
}
