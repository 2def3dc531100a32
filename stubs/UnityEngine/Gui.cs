// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIContent, GUIStyle, Event) and UnityEngine.UI.Button: controls drawn in a frame
// are recorded for the host, and a click the host queued makes the matching control return true once; a text the host queued for a
// text field (at a point, or drawn right after a label) is what that field returns once.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GuiRecord
    {
        public string kind, text, typed;
        public Rect rect;
        public int button;

        public override string ToString()
        {
            return kind + " \"" + text + "\" " + rect;
        }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }

        internal string Label
        {
            get { return string.IsNullOrEmpty(text) && image != null ? "[" + image.name + "]" : text; }
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class Event
    {
        public int button;
        public static Event current = new Event();
    }

    public static class GUI
    {
        public static Color color = Color.white, backgroundColor = Color.white;
        internal static List<GuiRecord> drawn = new List<GuiRecord>(), last = new List<GuiRecord>();
        internal static GuiRecord queued, click, queuedTyping, typing;
        internal static bool lastClickUsed;
        static Stack<Vector2> offsets = new Stack<Vector2>();

        internal static void BeginPass()
        {
            drawn = new List<GuiRecord>();
            offsets.Clear();
            click = queued;
            queued = null;
            typing = queuedTyping;
            queuedTyping = null;
            lastClickUsed = false;
            Event.current.button = click != null ? click.button : 0;
        }

        internal static void EndPass()
        {
            last = drawn;
            click = typing = null;
        }

        internal static bool Hit(string kind, string text, Rect r)
        {
            Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            r = new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
            drawn.Add(new GuiRecord { kind = kind, text = text, rect = r });
            if (kind == "label" || click == null || (click.text != null ? click.text != text : !r.Contains(new Vector2(click.rect.x, click.rect.y))))
            {
                return false;
            }
            click = null;
            lastClickUsed = true;
            return true;
        }

        public static void Label(Rect position, string text)
        {
            Hit("label", text, position);
        }

        public static void Label(Rect position, GUIContent content)
        {
            Hit("label", content.Label, position);
        }

        public static bool Button(Rect position, string text)
        {
            return Hit("button", text, position);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return Hit("button", content.Label, position);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            return Hit("toggle", text, position) ? !value : value;
        }

        public static string TextField(Rect position, string text)
        {
            GuiRecord before = drawn.Count > 0 ? drawn[drawn.Count - 1] : null;
            Hit("textfield", text, position);
            GuiRecord field = drawn[drawn.Count - 1];
            if (typing == null || (typing.text != null ? before == null || before.kind != "label" || before.text != typing.text : !field.rect.Contains(new Vector2(typing.rect.x, typing.rect.y))))
            {
                return text;
            }
            text = typing.typed;
            typing = null;
            lastClickUsed = true;
            return text;
        }

        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount)
        {
            int rows = (contents.Length + xCount - 1) / System.Math.Max(1, xCount);
            float w = position.width / System.Math.Max(1, xCount), h = position.height / System.Math.Max(1, rows);
            for (int i = 0; i < contents.Length; i++)
            {
                if (Hit("grid", contents[i].Label, new Rect(position.x + i % xCount * w, position.y + i / xCount * h, w, h)))
                {
                    selected = i;
                }
            }
            return selected;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false)
        {
            Vector2 o = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            offsets.Push(o + new Vector2(position.x, position.y) - scrollPosition);
            // Returns the position unchanged: nothing is clipped and no user scrolling happens
            // here, unlike Unity's scroll view.
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (offsets.Count > 0)
            {
                offsets.Pop();
            }
        }
    }

    public static class GUILayout
    {
        static float x, y;
        static int horizontal;

        internal static void Reset()
        {
            x = y = 0f;
            horizontal = 0;
        }

        static Rect Next()
        {
            // Every layout control gets a fixed 100 by 20 rect, where Unity sizes controls from
            // their content and style.
            Rect r = new Rect(x, y, 100f, 20f);
            if (horizontal > 0)
            {
                x += r.width;
            }
            else
            {
                y += r.height;
            }
            return r;
        }

        public static void BeginHorizontal()
        {
            horizontal++;
        }

        public static void EndHorizontal()
        {
            horizontal--;
            x = 0f;
            y += 20f;
        }

        public static void FlexibleSpace()
        {
            // Controls here have fixed sizes: there is no free space to take.
        }

        /// <summary>
        /// The style argument is ignored here, unlike Unity, which draws the label with it.
        /// </summary>
        public static void Label(string text, GUIStyle style = null)
        {
            GUI.Label(Next(), text);
        }

        public static bool Button(string text)
        {
            return GUI.Button(Next(), text);
        }

        public static string TextField(string text)
        {
            return GUI.TextField(Next(), text);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount)
        {
            GUIContent[] contents = new GUIContent[texts.Length];
            for (int i = 0; i < texts.Length; i++)
            {
                contents[i] = new GUIContent(texts[i]);
            }
            Rect r = Next();
            // The grid is 30 wide per item here; Unity's layout sizes it from the contents.
            return GUI.SelectionGrid(new Rect(r.x, r.y, 30f * texts.Length, r.height), selected, contents, xCount);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
    }
}
