/*
 * Static UI helpers: enabling buttons under a component, localizing labels, the camera's view
 * width, staggered scale tweens and named delayed callbacks. SetTimeout hands work to a hidden
 * TimeoutRunner, created on first use and kept across scene loads, whose Update fires each due
 * entry once by game or real time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UIUtils
{
    public static void SetEnabled(Component component, bool enabled)
    {
        if (component == null)
        {
            return;
        }
        // Passing true also reaches buttons on inactive children.
        foreach (UIButton button in component.GetComponentsInChildren<UIButton>(true))
        {
            button.isEnabled = enabled;
        }
    }

    public static void Localize(UILabel label, string key)
    {
        if (label != null)
        {
            label.text = Localization.Get(key);
        }
    }

    public static float GetCameraWidth()
    {
        Camera camera = Camera.main;
        // orthographicSize is half the view height; with no main camera a height of 2 is used.
        // Example: size 5 on 1920x1080 gives 10 * 1920 / 1080 ≈ 17.8.
        float height = camera != null ? camera.orthographicSize * 2f : 2f;
        // Max(1, …) keeps a zero screen height from dividing by zero.
        return height * Screen.width / Mathf.Max(1, Screen.height);
    }

    public static void AnimateButtons(List<GameObject> buttons, bool show)
    {
        float delay = 0f;
        foreach (GameObject button in buttons)
        {
            // Set first because TweenScale.Begin takes its start scale from the current scale.
            button.transform.localScale = show ? Vector3.zero : Vector3.one;
            TweenScale tween = TweenScale.Begin(button, 0.3f, show ? Vector3.one : Vector3.zero);
            tween.delay = delay;
            // Each next button starts 0.1 s later: three buttons get delays 0, 0.1 and 0.2.
            delay += 0.1f;
        }
    }

    public static void SetTimeout(Action action, int milliseconds, string name, bool replace = true, bool realTime = false)
    {
        TimeoutRunner.Get().Add(action, milliseconds / 1000f, name, replace, realTime);
    }

    class TimeoutRunner : MonoBehaviour
    {
        class Entry
        {
            public Action action;
            public float at;
            public string name;
            public bool realTime;
        }

        /// <summary>
        /// Unity's null check also holds once the runner's object is destroyed, so Get builds a new
        /// one.
        /// </summary>
        static TimeoutRunner instance;
        readonly List<Entry> entries = new List<Entry>();

        public static TimeoutRunner Get()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UIUtilsTimeouts");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TimeoutRunner>();
            }
            return instance;
        }

        public void Add(Action action, float seconds, string name, bool replace, bool realTime)
        {
            if (replace)
            {
                // Drops every pending entry with this name, whichever clock it uses.
                entries.RemoveAll(e => e.name == name);
            }
            float now = realTime ? Time.realtimeSinceStartup : Time.time;
            entries.Add(new Entry { action = action, at = now + seconds, name = name, realTime = realTime });
        }

        void Update()
        {
            // Iterates a copy so actions that add or remove entries do not break the loop.
            foreach (Entry entry in entries.ToArray())
            {
                float now = entry.realTime ? Time.realtimeSinceStartup : Time.time;
                // Removing before running skips entries already taken out this frame and keeps an
                // entry re-added by its own action.
                if (now >= entry.at && entries.Remove(entry))
                {
                    entry.action();
                }
            }
        }
    }
}
