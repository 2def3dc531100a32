/*
 * Draws attention to a button with a bouncing scale tween that starts after a delay: 5 seconds
 * normally, or 0.5 seconds when GlobalSetup.bot is on. In bot mode the tween plays once, and when
 * it finishes it simulates a click through the UIButton's onClick list and any UIEventListener.
 * Update restarts the animation whenever the bot flag changes, and RemoveAutofocus stops it.
 */
using UnityEngine;

public class AutoFocusButton : MonoBehaviour
{
  /// <summary>
  /// Last seen bot flag, compared every frame to detect changes.
  /// </summary>
  bool currentBot = false;
  GameObject autoFocusButton;
  UIButton currentUIButton;
  /// <summary>
  /// Cleared by RemoveAutofocus so a tween finishing later does not click.
  /// </summary>
  bool alive = false;
  TweenScale tweenScale;

  void Start()
  {
    currentBot = GlobalSetup.bot;
    StartAnimation();
  }

  /// <summary>
  /// Animates the UIButton's tween target when it has one, otherwise this object.
  /// </summary>
  void Awake()
  {
    currentUIButton = gameObject.GetComponent<UIButton>();
    if (currentUIButton != null && currentUIButton.tweenTarget != null)
    {
      autoFocusButton = currentUIButton.tweenTarget;
    }
    if (autoFocusButton == null)
    {
      autoFocusButton = gameObject;
    }
  }

  void Update()
  {
    if (currentBot != GlobalSetup.bot)
    {
      currentBot = GlobalSetup.bot;
      Debug.Log("Bot setting changed to: " + currentBot + " for " + autoFocusButton.name);
      StartAnimation();
    }
  }

  public void RestartAnimation()
  {
    Debug.Log("Restart autofocus animation!", gameObject);
    StartAnimation();
  }

  void StartAnimation()
  {
    alive = true;
    float delay = 5f;
    if (GlobalSetup.bot)
    {
      delay = 0.5f;
    }
    // The delay is passed in milliseconds; 0.5 s becomes 500.
    UIUtils.SetTimeout(StartScaleTweening, (int)(delay * 1000), "AutoFocusButton", true, false);
  }



  void StartScaleTweening()
  {
    // Unity's overloaded equality makes a destroyed component equal null, so a timeout firing
    // after RemoveAutofocus does nothing.
    if (this == null)
    {
      return;
    }
    Vector3 def = Vector3.one;
    // Starts from the scale a running TweenScale is heading to, so an active tween doesn't leave a
    // mid-step size as the base.
    TweenScale tweenScaleCur = autoFocusButton.GetComponent<TweenScale>();
    if (tweenScaleCur != null && tweenScaleCur.enabled)
    {
      def = tweenScaleCur.to;
    }
    else
    {
      def = autoFocusButton.transform.localScale;
    }

    float duration = 1f;
    var style = UITweener.Style.PingPong;

    if (GlobalSetup.bot)
    {
      duration = 0.5f;
      style = UITweener.Style.Once;
    }

    // Begin targets 1.1 times unit scale; the scale and start are then reset to the base so the
    // tween runs from it.
    tweenScale = TweenScale.Begin(autoFocusButton, duration, Vector3.one * 1.1f);
    autoFocusButton.transform.localScale = def;
    tweenScale.from = def;
    tweenScale.method = UITweener.Method.BounceOut;
    tweenScale.style = style;
    tweenScale.delay = 0f;

    if (GlobalSetup.bot)
    {
      EventDelegate.Set(tweenScale.onFinished, () =>
      {
        if (alive)
        {
          if (currentUIButton != null)
          {
            EventDelegate.Execute(currentUIButton.onClick);
          }
          UIEventListener eventListener = autoFocusButton.GetComponent<UIEventListener>();
          if (eventListener != null && eventListener.onClick != null)
          {
            eventListener.onClick(autoFocusButton);
          }
        }
      }, true);
    }
  }



  internal void RemoveAutofocus()
  {
    alive = false;
    NGUITools.Destroy(tweenScale);
    NGUITools.Destroy(this);
  }

  /// <summary>
  /// Returns null for a null object or a disabled Unity UI Button or UIButton; otherwise reuses an
  /// existing component or adds one.
  /// </summary>
  public static AutoFocusButton Set(GameObject autoFocusButton)
  {
    AutoFocusButton autoFocus = null;
    if (autoFocusButton != null)
    {
      bool enabled = true;
      var unityButton = autoFocusButton.GetComponent<UnityEngine.UI.Button>();
      if (unityButton != null && !unityButton.isActiveAndEnabled)
      {
        enabled = false;
      }
      var cachedUIButton = autoFocusButton.GetComponent<UIButton>();
      if (cachedUIButton != null && !cachedUIButton.isEnabled)
      {
        enabled = false;
      }
      if (!enabled)
      {
        Debug.Log("Autofocus button is not enableeeed");
        return null;
      }

      autoFocus = autoFocusButton.GetComponent<AutoFocusButton>();
      if (autoFocus == null)
      {
        autoFocus = autoFocusButton.AddComponent<AutoFocusButton>();
      }
    }
    return autoFocus;
  }

}
