/*
 * Base for in-game popups, with open popups tracked in a static list. RealStartAnimation activates
 * the object, and once per showing it registers the popup and pauses the game. On the first start
 * only, it runs Prepare and then ManualStart; after that it sets focus. Close undoes the
 * registration and the pause, destroys the object and then runs onClose once.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class IngamePopupGeneral : MonoBehaviour
{
    /// <summary>
    /// Destroyed popups compare equal to null in Unity and are pruned whenever the list is queried.
    /// </summary>
    static readonly List<IngamePopupGeneral> shownPopups = new List<IngamePopupGeneral>();

    public int minWideScreenWidth;

    internal System.Action onClose;
    bool started;
    bool shown;

    public static bool PopupsShown()
    {
        shownPopups.RemoveAll(p => p == null);
        return shownPopups.Count > 0;
    }

    public static IngamePopupGeneral LastShown()
    {
        return PopupsShown() ? shownPopups[shownPopups.Count - 1] : null;
    }

    public GameObject GetPopupParent()
    {
        Transform parent = transform.parent;
        return parent != null ? parent.gameObject : gameObject;
    }

    public virtual void Reset()
    {
        onClose = null;
    }

    public void StartAnimation()
    {
        RealStartAnimation(true);
    }

    protected internal virtual void RealStartAnimation(bool useAnimation = true)
    {
        gameObject.SetActive(true);
        // The shown flag stops repeated starts from pausing twice or adding the popup twice.
        if (!shown)
        {
            shown = true;
            shownPopups.Add(this);
            GlobalLogic.Pause();
        }
        // Prepare and ManualStart run only on the first start of this object.
        if (!started)
        {
            started = true;
            Prepare();
            ManualStart();
        }
        if (!AutofocusSetFromCode())
        {
            SetDefaultAutoFocus();
        }
        AfterStartAnimation();
    }

    protected virtual void SetDefaultAutoFocus()
    {
    }

    protected virtual void Prepare()
    {
    }

    public void Close()
    {
        // A second Close returns early, so each Pause has exactly one Unpause.
        if (!shown)
        {
            return;
        }
        BeforeClose();
        shown = false;
        shownPopups.Remove(this);
        GlobalLogic.Unpause();
        gameObject.SetActive(false);
        Destroy(gameObject);
        // onClose is cleared before it is called, so it cannot run twice.
        System.Action action = onClose;
        onClose = null;
        if (action != null)
        {
            action();
        }
    }

    public void Cancel()
    {
        Close();
    }

    protected virtual void ManualStart()
    {
    }

    protected virtual void AfterStartAnimation()
    {
    }

    protected virtual void BeforeClose()
    {
    }

    protected internal virtual bool AutofocusSetFromCode()
    {
        return false;
    }

    protected internal virtual int GetMinVersion()
    {
        return 0;
    }

    protected internal virtual int GetVersion()
    {
        return 0;
    }
}
