// Stand-in for the Unity player: starts the server stand-in, loads the first scene, runs frames and plays a player's commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// The loaded Game assembly. Board and Show look up game types in it by name, so they only work
    /// after Main has set it.
    /// </summary>
    static Assembly game;

    /// <summary>
    /// Runs the whole session. It starts the server, loads scene 1 and runs one frame, then plays
    /// one command per input line until end of input or "quit", and finally quits the engine and
    /// stops the server. A server that fails to start only logs a warning and leaves server null,
    /// so Stop is skipped.
    /// </summary>
    public static int Main()
    {
        game = Assembly.Load("Game");
        GameServer.Server server = null;
        try
        {
            // LobbyAddress runs inside this try, so a broken config file, a JSON path matching
            // several tokens or a malformed address only costs the server, not the session.
            server = GameServer.Server.Start(LobbyAddress());
        }
        catch (Exception e)
        {
            Debug.LogWarning("host: the server stand-in did not start: " + e.Message);
        }
        Scenes.Register(game);
        Application.LoadLevel(1);
        // One frame runs before any command, so the first command sees the loaded scene.
        Engine.RunFrame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries keeps repeated spaces from making empty words, and a blank line
            // gives zero words and is skipped.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length > 0 && w[0] == "quit")
            {
                break;
            }
            // A first word starting with '#' marks a comment line, which is ignored.
            if (w.Length > 0 && !w[0].StartsWith("#"))
            {
                try
                {
                    // rest is the trimmed line minus its first word. For example, "click  Play
                    // Button " gives w[0] "click" and rest "Play Button".
                    Command(w, line.Trim().Substring(w[0].Length).Trim());
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
                {
                    // Only number-parsing errors and missing-argument index errors are reported
                    // here, and the loop goes on; any other exception leaves Main.
                    Console.WriteLine("bad command: " + line.Trim() + ": " + e.Message);
                }
            }
        }
        Engine.Quit();
        if (server != null)
        {
            server.Stop();
        }
        return 0;
    }

    static string LobbyAddress()
    {
        // The config is the first file matching ProjectConfig*.json in Resources.root. A missing
        // folder or file gives null and so the default address.
        string path = Directory.Exists(Resources.root) ? Directory.GetFiles(Resources.root, "ProjectConfig*.json").FirstOrDefault() : null;
        // "$..lobbyServerAddress" searches at any depth. SelectToken throws when more than one
        // token matches.
        string address = path == null ? null : (string)JToken.Parse(File.ReadAllText(path)).SelectToken("$..lobbyServerAddress");
        return new Uri(address ?? "http://127.0.0.1:8765/").GetLeftPart(UriPartial.Authority) + "/";
    }

    /// <summary>
    /// Dispatches one command. Commands that index w[1] to w[4] throw IndexOutOfRangeException on
    /// short lines, which Main reports as a bad command.
    /// </summary>
    static void Command(string[] w, string rest)
    {
        switch (w[0])
        {
            case "wait":
                // Seconds become frames at 30 per second, at least one. "wait 0.5" runs 15 frames,
                // and "wait 0" runs 1.
                Frames((int)Math.Max(1, Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 30f)));
                break;
            case "click":
                Click(rest);
                break;
            case "key":
                Key(w);
                break;
            case "swap":
                // The first two numbers are column and row of the dragged candy, the last two
                // those of its neighbour.
                DragCandy(int.Parse(w[1]), int.Parse(w[2]), int.Parse(w[3]), int.Parse(w[4]));
                break;
            case "gui":
                // The click is queued before GuiFrame so that the frame it runs can apply it.
                Engine.QueueGuiClick(rest);
                GuiFrame(rest);
                break;
            case "guiat":
                // guiat X Y [N] takes a screen point and an optional number that defaults to 0.
                Engine.QueueGuiClickAt(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture), w.Length > 3 ? int.Parse(w[3]) : 0);
                GuiFrame(rest);
                break;
            case "type":
                TypeText(w);
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("unknown command: " + w[0]);
                break;
        }
    }

    /// <summary>
    /// A count of zero or less runs no frames.
    /// </summary>
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// Runs one frame and warns when the queued GUI action matched no control during it.
    /// </summary>
    static void GuiFrame(string what)
    {
        Engine.RunFrame();
        if (!Engine.LastGuiClickUsed)
        {
            Console.WriteLine("no gui control " + what);
        }
    }

    // type X Y TEXT types into the text field at that point; type LABEL TEXT into the one drawn right after that label.
    static void TypeText(string[] w)
    {
        float x = 0f, y = 0f;
        // The point form is chosen only with exactly four words whose middle two both parse as
        // numbers. "type 10 20 hi" types at (10, 20), while "type Name hi" targets the field after
        // label "Name". The text is always the last word, so it holds no spaces.
        bool at = w.Length == 4 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
        // In point form the label is null; otherwise it is every word between the command and the
        // text.
        Engine.QueueGuiType(w[w.Length - 1], at ? null : string.Join(" ", w.Skip(1).Take(w.Length - 2)), x, y);
        GuiFrame("text field " + string.Join(" ", w.Skip(1).Take(w.Length - 2)));
    }

    /// <summary>
    /// Presses a key for one frame and releases it for one more. Trailing words shift, ctrl and alt
    /// hold the left modifier across both frames, and other words are dropped.
    /// </summary>
    static void Key(string[] w)
    {
        KeyCode key;
        // Parsing ignores case, so "escape" and "Escape" both work. A name that is no KeyCode is
        // reported and nothing is pressed.
        if (!Enum.TryParse(w[1], true, out key))
        {
            Console.WriteLine("no key " + w[1]);
            return;
        }
        Dictionary<string, KeyCode> modifiers = new Dictionary<string, KeyCode> { { "shift", KeyCode.LeftShift }, { "ctrl", KeyCode.LeftControl }, { "alt", KeyCode.LeftAlt } };
        List<KeyCode> held = w.Skip(2).Where(modifiers.ContainsKey).Select(m => modifiers[m]).ToList();
        // Modifiers go down before the key and come up only after its release frame.
        held.ForEach(m => Engine.SetKey(m, true, false));
        Engine.SetKey(key, true);
        Engine.RunFrame();
        Engine.SetKey(key, false);
        Engine.RunFrame();
        held.ForEach(m => Engine.SetKey(m, false, false));
    }

    static void Click(string name)
    {
        // Candidates match by bare name, by full hierarchy path or by a path ending in "/name".
        // Clickable ones sort last and LastOrDefault takes the last, so a clickable match wins;
        // among equals the later object in Engine.Objects wins.
        GameObject go = Engine.Objects.Where(g => g.name == name || PathOf(g) == name || PathOf(g).EndsWith("/" + name))
            .OrderBy(g => Clickable(g) ? 1 : 0).LastOrDefault();
        if (go == null)
        {
            Console.WriteLine("no active object " + name);
            return;
        }
        // Only an object with no UI click handler but with an OnMouseDown method takes the mouse
        // path. Everything else, including objects with neither, goes to UICamera.Click.
        if (!Clickable(go) && go.GetComponents<Component>().Any(c => c.GetType().GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null))
        {
            // A collider under Unity's mouse: pressed over it, then released without moving.
            Engine.SetMouse(Camera.main.WorldToScreenPoint(go.transform.position), true);
            Engine.Send(go, "OnMouseDown");
            Engine.RunFrame();
            Engine.SetMouse(Input.mousePosition, false);
            Engine.Send(go, "OnMouseUp");
            Engine.RunFrame();
            return;
        }
        UICamera.Click(go);
        Engine.RunFrame();
    }

    /// <summary>
    /// Component types are matched by name for UIButton and UIEventListener, or by having an
    /// OnClick instance method, public or not.
    /// </summary>
    static bool Clickable(GameObject go)
    {
        return go.GetComponents<Component>().Any(c => c.GetType().Name == "UIButton" || c.GetType().Name == "UIEventListener"
            || c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    /// <summary>
    /// Builds "root/child/name" by recursing up the parents.
    /// </summary>
    static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    /// <summary>
    /// Reads a field, else a property, else calls the first method with that name and argument
    /// count. It uses instance members, public or not, and ignores argument types. A null object or
    /// no such member gives null. Private members declared on a base type are not found.
    /// </summary>
    static object Member(object o, string name, params object[] args)
    {
        if (o == null)
        {
            return null;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        Type t = o.GetType();
        FieldInfo f = t.GetField(name, flags);
        PropertyInfo p = f == null ? t.GetProperty(name, flags) : null;
        MethodInfo m = f == null && p == null ? t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length) : null;
        return f != null ? f.GetValue(o) : p != null ? p.GetValue(o) : m != null ? m.Invoke(o, args) : null;
    }

    /// <summary>
    /// Returns a live GameLogic component, or null when the type is absent from the game assembly
    /// or no such object exists.
    /// </summary>
    static Component Board()
    {
        Type t = game.GetType("GameLogic");
        return t == null ? null : (Component)Object.FindObjectOfType(t);
    }

    static Component Candy(Component board, int column, int row)
    {
        // Calls GetCell(column, row) on the board and reads its candy. Any null along the way, or
        // a candy that is no Component, gives null.
        return Member(Member(board, "GetCell", column, row), "candy") as Component;
    }

    // The swap hook: drags the candy at (c, r) onto its neighbour (c2, r2) the way a player's mouse does.
    static void DragCandy(int c, int r, int c2, int r2)
    {
        // Adjacency is not checked here; the candies' own OnMouseEnter decides whether the pair
        // swaps.
        Component board = Board();
        Component first = board == null ? null : Candy(board, c, r);
        Component second = board == null ? null : Candy(board, c2, r2);
        if (first == null || second == null)
        {
            Console.WriteLine("no candies at " + c + " " + r + " and " + c2 + " " + r2);
            return;
        }
        // Press, exit the first, enter the second, release: OnMouseDown selects, OnMouseEnter on a
        // neighbour swaps, OnMouseUp clears the selection. A frame runs between each step.
        Engine.Send(first.gameObject, "OnMouseDown");
        Engine.RunFrame();
        Engine.Send(first.gameObject, "OnMouseExit");
        Engine.Send(second.gameObject, "OnMouseEnter");
        Engine.RunFrame();
        Engine.Send(first.gameObject, "OnMouseUp");
        Engine.RunFrame();
    }

    /// <summary>
    /// Prints the scene index, popups, non-empty labels, buttons and GUI controls, then the board
    /// grid and the hinted cells.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + Application.loadedLevel);
        Type popup = game.GetType("IngamePopupGeneral");
        foreach (GameObject go in Engine.Objects)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                string kind = c.GetType().Name;
                // The popup test comes first, so each component prints at most one line and a
                // popup is never also listed as a label or button.
                if (popup != null && popup.IsInstanceOfType(c))
                {
                    Console.WriteLine("popup " + kind + " " + PathOf(go));
                }
                else if ((kind == "UILabel" || kind == "TextLabel") && !string.IsNullOrEmpty(Member(c, "text") as string))
                {
                    Console.WriteLine("label " + PathOf(go) + ": " + Member(c, "text"));
                }
                else if (kind == "UIButton" || c is UnityEngine.UI.Button)
                {
                    Console.WriteLine("button " + PathOf(go));
                }
            }
        }
        foreach (GuiRecord control in Engine.GuiControls)
        {
            Console.WriteLine("gui " + control);
        }
        Component board = Board();
        // Member returns null for a null board, so without a board the grid part is skipped.
        Array cells = Member(board, "cells") as Array;
        if (cells == null)
        {
            return;
        }
        // cells is indexed [row, column], so dimension 1 is the width. An array of 8 rows and 9
        // columns prints "board 9x8".
        Console.WriteLine("board " + cells.GetLength(1) + "x" + cells.GetLength(0));
        for (int row = 0; row < cells.GetLength(0); row++)
        {
            string text = "";
            for (int column = 0; column < cells.GetLength(1); column++)
            {
                Component candy = cells.GetValue(row, column) == null ? null : Candy(board, column, row);
                // An empty array slot prints blank, and a cell without a candy prints ".".
                // Otherwise three letters of kind follow three of color, so kind Bomb with color
                // Green0 prints "BomGre". A candy without a color member adds nothing for color.
                // Each entry is padded to 7 so columns line up.
                string kind = candy == null ? (cells.GetValue(row, column) == null ? "" : ".") : Short(Member(candy, "GetKind")) + Short(Member(candy, "color"));
                text += kind.PadRight(7);
            }
            Console.WriteLine(text.TrimEnd());
        }
        // A second pass lists candies whose Animator state is "Hint" as "hint column row".
        for (int row = 0; row < cells.GetLength(0); row++)
        {
            for (int column = 0; column < cells.GetLength(1); column++)
            {
                Component candy = cells.GetValue(row, column) == null ? null : Candy(board, column, row);
                if (candy != null && candy.GetComponent<Animator>().state == "Hint")
                {
                    Console.WriteLine("hint " + column + " " + row);
                }
            }
        }
    }

    static string Short(object o)
    {
        string s = o == null ? "" : o.ToString();
        // Keeps at most three characters; null gives an empty string.
        return s.Length > 3 ? s.Substring(0, 3) : s;
    }
}
