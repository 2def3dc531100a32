/*
 * Scrolls the campaign map by moving the main camera. A mouse drag moves it directly, while other
 * requests set a target that Update approaches at scrollSpeed units per second. Every position is
 * clamped to keep the view inside the bounds of the map's renderers, so SetCollider must compute
 * those bounds before scrolling. After each move the world map's scroll bars are updated to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignMapUnity : MonoBehaviour
{
    public enum MapVolume
    {
        NORMAL,
        TEST,
    }

    /// <summary>
    /// Cleared on destroy only while it still points here, so destroying an old map never wipes a
    /// newer one.
    /// </summary>
    static CampaignMapUnity instance;

    public MapVolume mapVolume;
    public MapScrollType mapScrollType;
    public GameObject FinalDot;
    public float scrollSpeed = 20f;

    Bounds mapBounds;
    Vector3 dragStart;
    Vector3 scrollStart;
    bool dragging;
    /// <summary>
    /// The pending animated scroll destination, or null when none is pending.
    /// </summary>
    Vector3? target;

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
        return new List<LevelButtonNew>(FindObjectsOfType<LevelButtonNew>());
    }

    public void OnMouseDown()
    {
        // A press cancels any animated scroll and records the pointer and camera positions that
        // the drag is measured from.
        target = null;
        dragging = true;
        dragStart = Input.mousePosition;
        scrollStart = View.position;
    }

    void OnMouseUp()
    {
        // The drag ends in Update, which sees the release (over the map or a friend's face) and clicks on a tap.
    }

    void Update()
    {
        // Release is found by polling the button, not in OnMouseUp. A release exactly where the
        // press was counts as a tap.
        if (dragging && !Input.GetMouseButton(0))
        {
            dragging = false;
            if (Input.mousePosition.Equals(dragStart))
            {
                ClickFriendAt(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            }
        }
        if (dragging)
        {
            // Pixel movement is scaled by view height over screen height and subtracted, so the
            // map follows the pointer. With a view 10 units tall on a 1000-pixel screen, a
            // 100-pixel drag moves the camera 1 unit the other way.
            SetScrollAbsolute(scrollStart - (Input.mousePosition - dragStart) * (ViewSize.y / Screen.height), true);
        }
        else if (target.HasValue)
        {
            // MoveTowards lands exactly on the target, so the equality test ends the animation.
            View.position = Vector3.MoveTowards(View.position, target.Value, scrollSpeed * Time.deltaTime);
            if (View.position.Equals(target.Value))
            {
                target = null;
            }
            SyncScrollBars();
        }
    }

    // A press and release without a drag clicks the friend whose face is under the pointer (the nearest one where faces overlap).
    static void ClickFriendAt(Vector3 point)
    {
        // Among the faces that contain the point, the one whose center is nearest wins; no face
        // means no click.
        FriendButtonUnity clicked = null;
        float nearest = float.MaxValue;
        foreach (FriendButtonUnity friend in FindObjectsOfType<FriendButtonUnity>())
        {
            Bounds face = friend.PhotoTexture.bounds;
            // The point takes the face's depth so that containment depends only on x and y.
            point.z = face.center.z;
            if (face.Contains(point) && (face.center - point).magnitude < nearest)
            {
                clicked = friend;
                nearest = (face.center - point).magnitude;
            }
        }
        if (clicked != null)
        {
            clicked.OnMouseDownCustom();
        }
    }

    Transform View
    {
        get { return Camera.main.transform; }
    }

    Vector3 ViewSize
    {
        get { return new Vector3(UIUtils.GetCameraWidth(), Camera.main.orthographicSize * 2f, 0); }
    }

    public void SetCollider()
    {
        // Starts from a zero-size box at the map's own position, so that point is always inside.
        mapBounds = new Bounds(transform.position, Vector3.zero);
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            mapBounds.Encapsulate(r.bounds);
        }
    }

    public void Resize()
    {
        SetScrollAbsolute(View.position, true);
    }

    public Vector2 GetScreenSizePercent()
    {
        // The fraction of the map the view shows on each axis, capped at 1.
        return new Vector2(Mathf.Clamp01(ViewSize.x / mapBounds.size.x), Mathf.Clamp01(ViewSize.y / mapBounds.size.y));
    }

    bool Scrolls(bool vertical)
    {
        // Both and BothVertical scroll on both axes; Vertical and Horizontal scroll only on their
        // own axis.
        return mapScrollType == MapScrollType.Both || mapScrollType == MapScrollType.BothVertical
            || mapScrollType == (vertical ? MapScrollType.Vertical : MapScrollType.Horizontal);
    }

    static float Limit(float v, float lo, float hi)
    {
        // When the view is wider than the map, lo exceeds hi and the camera centers: lo 6 and hi 4
        // give 5.
        return lo > hi ? (lo + hi) / 2f : Mathf.Clamp(v, lo, hi);
    }

    public void SetScrollAbsolute(Vector3 position, bool instant)
    {
        // lo and hi bound the camera center: the map edges pulled in by half a view.
        Vector3 lo = mapBounds.min + ViewSize / 2f, hi = mapBounds.max - ViewSize / 2f, current = View.position;
        Vector3 to = new Vector3(Scrolls(false) ? Limit(position.x, lo.x, hi.x) : current.x, Scrolls(true) ? Limit(position.y, lo.y, hi.y) : current.y, current.z);
        // An instant move jumps and clears any target; otherwise the clamped point becomes the
        // target for Update.
        target = instant ? (Vector3?)null : to;
        if (instant)
        {
            View.position = to;
            SyncScrollBars();
        }
    }

    public void SetScrollPercent(float? x, float? y, bool instant)
    {
        Vector3 lo = mapBounds.min + ViewSize / 2f, hi = mapBounds.max - ViewSize / 2f, position = View.position;
        // 0 maps to lo and 1 to hi, so lo.x 5, hi.x 25 and x 0.5 give 15. A null axis keeps the
        // current position.
        position.x = x.HasValue ? lo.x + (hi.x - lo.x) * x.Value : position.x;
        position.y = y.HasValue ? lo.y + (hi.y - lo.y) * y.Value : position.y;
        SetScrollAbsolute(position, instant);
    }

    void SyncScrollBars()
    {
        WorldMapLogic map = WorldMapLogic.GetInstance();
        if (map == null)
        {
            return;
        }
        Vector3 lo = mapBounds.min + ViewSize / 2f, hi = mapBounds.max - ViewSize / 2f;
        // ignoreCallbacks is raised only while both bars are set.
        map.ignoreCallbacks = true;
        WorldMapLogic.SetHorizontalScrollValue(hi.x > lo.x ? (View.position.x - lo.x) / (hi.x - lo.x) : 0f);
        // The vertical value is inverted: the camera at the top limit gives 0 and at the bottom
        // gives 1. A map no taller than the view gives 0.
        WorldMapLogic.SetVerticalScrollValue(hi.y > lo.y ? 1f - (View.position.y - lo.y) / (hi.y - lo.y) : 0f);
        map.ignoreCallbacks = false;
    }

    public void ScrollToObject(GameObject target)
    {
        SetScrollAbsolute(target.transform.position, false);
    }

    public float GetCurrentMapXOffset()
    {
        // The offset of the bounds center from the map's transform, valid after SetCollider.
        return mapBounds.center.x - transform.position.x;
    }

    public float GetCurrentMapYOffset()
    {
        return mapBounds.center.y - transform.position.y;
    }

    public float GetCurrentMapWidth()
    {
        return mapBounds.size.x;
    }

    public float GetCurrentMapHeight()
    {
        return mapBounds.size.y;
    }
}
