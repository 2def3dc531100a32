using System;
using System.Collections.Generic;
using UnityEngine;

public class CampaignMapUnity : MonoBehaviour
{
    public enum MapVolume
    {
        NORMAL,
        TEST,
    }

    static CampaignMapUnity instance;

    public MapVolume mapVolume;
    public MapScrollType mapScrollType;
    public GameObject FinalDot;

    public static CampaignMapUnity GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public List<LevelButtonNew> GetLevelButtonList()
    {
        return new List<LevelButtonNew>(GetComponentsInChildren<LevelButtonNew>(true));
    }

    public void OnMouseDown()
    {
        throw new NotImplementedException("map");
    }

    public void SetCollider()
    {
        throw new NotImplementedException("map");
    }

    public void Resize()
    {
        throw new NotImplementedException("map");
    }

    public Vector2 GetScreenSizePercent()
    {
        throw new NotImplementedException("map");
    }

    public void SetScrollAbsolute(Vector3 position, bool instant)
    {
        throw new NotImplementedException("map");
    }

    public void SetScrollPercent(float? x, float? y, bool instant)
    {
        throw new NotImplementedException("map");
    }

    public void ScrollToObject(GameObject target)
    {
        throw new NotImplementedException("map");
    }

    public float GetCurrentMapXOffset()
    {
        throw new NotImplementedException("map");
    }

    public float GetCurrentMapYOffset()
    {
        throw new NotImplementedException("map");
    }

    public float GetCurrentMapWidth()
    {
        throw new NotImplementedException("map");
    }

    public float GetCurrentMapHeight()
    {
        throw new NotImplementedException("map");
    }
}
