/*
 * Runs an immediate-mode level editor. Start loads the level last saved to
 * Resources/EditorLevel.json, or creates a new one. OnGUI then draws a mode bar and a button row
 * each pass, followed by either the options form or the cell grid a subclass draws. Nearly every
 * edit is written straight back to that JSON file through save(); Play saves and then loads a
 * level rebuilt from the serialized text. Cell helpers address currentSection's rows shifted by
 * offsetY, while subclasses supply the layout, palettes and game-specific options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public abstract class EditorGui : MonoBehaviour
{
    /// <summary>
    /// The one name used for both reading and writing, as
    /// Application.dataPath/Resources/EditorLevel.json.
    /// </summary>
    const string LevelFile = "EditorLevel";
    /// <summary>
    /// Pixel height of one header row; OnGUI counts two rows, plus one in tutorial mode.
    /// </summary>
    const int HeaderRow = 20;

    public EditorPrefabs prefabs;
    public float cellScale = 1f;

    protected LevelConfigAbstract level;
    protected LevelEditorMode currentMode;
    protected GUIContent[] brushes;
    protected GUIContent[] checkpointBrushes;
    /// <summary>
    /// AddBrush appends to all three lists together, so one index describes one brush. The lists
    /// must exist before AddBrush runs.
    /// </summary>
    protected List<BrushKind> brushKinds;
    protected List<ColorKind> brushColors;
    protected List<ItemKind> brushCandies;
    protected BrushKind currentBrush;
    protected ItemKind currentBrushCandy;
    protected ColorKind currentBrushColor;
    protected int selectedBrush;
    protected int selectedCheckpointBrush;
    protected Vector2 scrollPosition;
    protected Vector2 scrollPositionPalette;
    protected string[] tutorialNames;
    protected int tutorialStep;
    protected int errorCount;

    /// <summary>
    /// Keyed by caller-chosen strings. A null texture is cached too, so a missing prefab is not
    /// looked up again.
    /// </summary>
    readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    protected abstract Section currentSection { get; }

    public abstract int MaxNumberOfColumns { get; }

    protected abstract Texture2D CustomGetTexture2D(GameObject prefab);

    protected abstract void FillCheckpointBrushes();

    protected abstract void FillBushes();

    protected abstract void DrawPalette(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize);

    protected abstract void EditOptionCustom();

    protected abstract bool HasColor(ItemKind itemKind);

    protected abstract void OnPlayCustom(GameLogicAbstract gl);

    protected abstract void DrawTutorialHeader();

    protected abstract void EditOptionsPostCustom();

    public abstract List<ItemKind> GetAllowedItemKindsForTarget();

    public abstract LevelConfigAbstract CreateNewLevel(int rows = 9, int columns = 9);

    protected abstract void EditCells(Vector2 rectSize, int headerSize);

    protected abstract int DrawCustomHeader();

    protected abstract void DrawMainButtons();

    protected abstract List<LevelEditorMode> GetAllowedEditorModes();

    protected abstract int GetNumberOfColumnsForRow(int row);

    protected abstract bool FixedHeight();

    /// <summary>
    /// The new level is also set on the current section, cast to LevelConfigBoard; a level of
    /// another type leaves null there.
    /// </summary>
    public virtual void OnLevelChanged(LevelConfigAbstract newLevel)
    {
        level = newLevel;
        currentSection.level = newLevel as LevelConfigBoard;
    }

    void Start()
    {
        LevelConfigAbstract saved = ReadLevel();
        OnLevelChanged(saved != null ? saved : CreateNewLevel());
    }

    void OnGUI()
    {
        GUILayout.BeginHorizontal();
        foreach (LevelEditorMode mode in GetAllowedEditorModes())
        {
            if (GUILayout.Button(mode.ToString()))
            {
                currentMode = mode;
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        DrawMainButtons();
        if (GUILayout.Button("New"))
        {
            OnLevelChanged(CreateNewLevel());
        }
        if (GUILayout.Button("Load"))
        {
            LevelConfigAbstract saved = ReadLevel();
            if (saved != null)
            {
                OnLevelChanged(saved);
            }
        }
        if (GUILayout.Button("Save"))
        {
            save();
        }
        if (GUILayout.Button("Play"))
        {
            Play();
            return;
        }
        if (GUILayout.Button("Back"))
        {
            The.gameKind = GameKind.None;
            The.scenesLogic.LoadMenu();
            return;
        }
        GUILayout.EndHorizontal();

        // With a custom header of 30, this gives 2 * 20 + 30 = 70, and tutorial mode makes it 90.
        // EditCells gets this value as the grid's top offset.
        int headerSize = 2 * HeaderRow + DrawCustomHeader();
        if (currentMode == LevelEditorMode.Tutorial)
        {
            DrawTutorialHeader();
            headerSize += HeaderRow;
        }

        if (currentMode == LevelEditorMode.Options)
        {
            EditOptions();
        }
        else
        {
            EditCells(new Vector2(Screen.width, Screen.height), headerSize);
        }
    }

    /// <summary>
    /// Saves first, so the game plays a level built from the same JSON just written, not the
    /// editor's own object.
    /// </summary>
    void Play()
    {
        save();
        The.gameKind = GameKind.Editor;
        The.scenesLogic.LoadLevel(GlobalLogic.CreateLevelFromJson(level.Serialize()));
    }

    static LevelConfigAbstract ReadLevel()
    {
        // The file that save() writes, read as it is now: an imported resource would hold the level of the last import.
        string saved = Path.Combine(Application.dataPath, "Resources", LevelFile + ".json");
        // No saved file means null, and callers fall back to a new level or keep the current one.
        if (!File.Exists(saved))
        {
            return null;
        }
        LevelConfigAbstract result;
        The.setup.DeserializeLevelConfig(File.ReadAllText(saved), new GameObject("Level"), out result);
        return result;
    }

    void EditOptions()
    {
        EditOptionCustom();

        GUILayout.Label(Localization.Get("EditorWinCondition"));
        // The grid index is cast straight to WinCondition, so it relies on the enum values running
        // 0, 1, 2 and so on in declaration order.
        WinCondition winCondition = (WinCondition)GUILayout.SelectionGrid((int)level.WinCondition, Enum.GetNames(typeof(WinCondition)), 4);
        if (winCondition != level.WinCondition)
        {
            level.WinCondition = winCondition;
            save();
        }
        // The target score stays at least 1, and the move and time limits at least 0. None of
        // these rebuild the board.
        IntField("EditorTargetScore", ref level.TargetScore, x => Mathf.Max(1, x), false);
        IntField("EditorMoveLimit", ref level.MoveLimit, x => Mathf.Max(0, x), false);
        IntField("EditorTimeLimit", ref level.TimeLimit, x => Mathf.Max(0, x), false);

        EditOptionsPostCustom();
    }

    /// <summary>
    /// y is relative to the section; offsetY turns it into an index into the full rows list. With y
    /// 2 and offsetY 3, rows[5] is read.
    /// </summary>
    protected CellConfig GetCell(int x, int y)
    {
        return currentSection.rows[y + currentSection.offsetY].cells[x];
    }

    /// <summary>
    /// getPrefab is called only on a cache miss.
    /// </summary>
    protected Texture2D GetTexture(Func<GameObject> getPrefab, string key)
    {
        Texture2D texture;
        if (!textures.TryGetValue(key, out texture))
        {
            GameObject prefab = getPrefab();
            // A prefab without art of the game's own shows as a blank swatch named after it.
            texture = prefab == null ? null : CustomGetTexture2D(prefab) ?? new Texture2D(1, 1) { name = prefab.name };
            textures[key] = texture;
        }
        return texture;
    }

    protected void AddBrush(List<GUIContent> brushList, GameObject prefab, BrushKind brush, ItemKind candy, ColorKind color = ColorKind.Random, bool removeNull = false)
    {
        // The key combines the three values; for example, Candy, Normal and Red2 give
        // "brushCandyxNormalxRed2".
        AddBrush(brushList, GetTexture(() => prefab, string.Format("brush{0}x{1}x{2}", brush, candy, color)), brush, candy, color, removeNull);
    }

    protected void AddBrush(List<GUIContent> brushList, Texture2D texture, BrushKind brush, ItemKind candy, ColorKind color = ColorKind.Random, bool removeNull = false)
    {
        // With removeNull, a brush without a texture is skipped entirely; otherwise a localized
        // text label stands in for the image.
        if (texture == null && removeNull)
        {
            return;
        }
        // The candy value is read per brush kind: as a CellKind for Jelly and as a
        // GravityDirection for Gravity.
        string name = brush == BrushKind.Candy ? candy.ToString()
            : brush == BrushKind.Jelly ? ((CellKind)candy).ToString()
            : brush == BrushKind.Gravity ? "Gravity" + (GravityDirection)candy
            : brush.ToString();
        brushList.Add(texture == null ? new GUIContent(Localization.Get(name)) : new GUIContent(texture));
        brushKinds.Add(brush);
        brushCandies.Add(candy);
        brushColors.Add(color);
    }

    /// <summary>
    /// Checkpoint brushes are built on first draw. The palette sits against the right edge, and its
    /// row count is rounded up: 7 brushes at 3 per row with 40-pixel cells give 3 rows, 120 pixels
    /// tall.
    /// </summary>
    protected void DrawCheckpointPallete(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
    {
        if (checkpointBrushes == null)
        {
            FillCheckpointBrushes();
        }
        int paletteSize = cellSize * brushPerRow;
        Rect rect = new Rect(rectSize.x - paletteSize, 0, paletteSize, (checkpointBrushes.Length + brushPerRow - 1) / brushPerRow * cellSize);
        selectedCheckpointBrush = GUI.SelectionGrid(rect, selectedCheckpointBrush, checkpointBrushes, brushPerRow);
    }

    /// <summary>
    /// The buttons map as follows: "^" calls Shift(0, 1), "v" calls Shift(0, -1), "&lt;" calls
    /// Shift(1, 0) and "&gt;" calls Shift(-1, 0). Each press saves.
    /// </summary>
    protected void ShiftButtons(int cellSize)
    {
        string[] arrows = { "^", "v", "<", ">" };
        for (int i = 0; i < arrows.Length; i++)
        {
            if (GUI.Button(new Rect((MaxNumberOfColumns + 0.5f) * cellSize + i * 32f, currentSection.numberOfRows * cellSize, 32f, 32f), arrows[i]))
            {
                Shift(i < 2 ? 0 : i == 2 ? 1 : -1, i == 0 ? 1 : i == 1 ? -1 : 0);
                save();
            }
        }
    }

    /// <summary>
    /// Rotates the section cyclically: new row y takes old row (y + dy) mod count. With 9 rows and
    /// dy 1, row 0 gets old row 1 and row 8 gets old row 0, so content moves up one row. Cells in
    /// each row rotate the same way by dx, over every cell in the row.
    /// </summary>
    void Shift(int dx, int dy)
    {
        // GetRange takes a copy, so reads keep the old order while the section list is
        // overwritten.
        List<Row> rows = currentSection.rows.GetRange(currentSection.offsetY, currentSection.numberOfRows);
        for (int y = 0; y < rows.Count; y++)
        {
            currentSection.rows[currentSection.offsetY + y] = rows[(y + dy + rows.Count) % rows.Count];
        }
        foreach (Row row in rows)
        {
            // The cells are copied first because row.cells is rewritten in place.
            List<CellConfig> cells = new List<CellConfig>(row.cells);
            for (int x = 0; x < cells.Count; x++)
            {
                row.cells[x] = cells[(x + dx + cells.Count) % cells.Count];
            }
        }
    }

    /// <summary>
    /// An item fits when its width and height stay inside the row and section. A 2-wide item at x 7
    /// in a 9-column row fits, since 9 &lt;= 9, but at x 8 it does not.
    /// </summary>
    protected bool CheckItem(int x, int y, ItemKind candy)
    {
        int width, height;
        CandyHelper.GetCandyDimensions(candy, out width, out height);
        return x + width <= GetNumberOfColumnsForRow(y) && y + height <= currentSection.numberOfRows;
    }

    /// <summary>
    /// Text that does not parse is ignored, and "-" or "+" step from the value shown. A change is
    /// applied only when the limited value differs, so "-" at the floor writes nothing. Rebuild
    /// runs before save when requested.
    /// </summary>
    protected void IntField(string label, ref int value, Func<int, int> limit, bool rebuild)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Get(label));
        int newValue;
        if (!int.TryParse(GUILayout.TextField(value.ToString()), out newValue))
        {
            newValue = value;
        }
        if (GUILayout.Button("-"))
        {
            newValue--;
        }
        if (GUILayout.Button("+"))
        {
            newValue++;
        }
        GUILayout.EndHorizontal();
        if (newValue != value && limit(newValue) != value)
        {
            value = limit(newValue);
            if (rebuild)
            {
                Rebuild();
            }
            save();
        }
    }

    /// <summary>
    /// Only trims: it drops rows past offsetY + numberOfRows and cells past numberOfColumns. It
    /// adds none before CheckAndFix runs.
    /// </summary>
    void Rebuild()
    {
        List<Row> rows = currentSection.rows;
        while (rows.Count > currentSection.offsetY + currentSection.numberOfRows)
        {
            rows.RemoveAt(rows.Count - 1);
        }
        foreach (Row row in rows)
        {
            while (row.cells.Count > currentSection.numberOfColumns)
            {
                row.cells.RemoveAt(row.cells.Count - 1);
            }
        }
        level.CheckAndFix();
    }

    /// <summary>
    /// The invariant culture is used both ways, so "0.5" reads back the same on any locale; text
    /// that does not parse leaves the value unchanged.
    /// </summary>
    protected void FloatField(string label, ref float value)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Get(label));
        float newValue;
        if (float.TryParse(GUILayout.TextField(value.ToString(CultureInfo.InvariantCulture)), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue) && newValue != value)
        {
            value = newValue;
            save();
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Add appends the first allowed kind with a count of 1. The index steps back after RemoveAt,
    /// so the next item is not skipped.
    /// </summary>
    protected void EditItemCount(string label, List<ItemCount> items)
    {
        if (ListHeader(label))
        {
            items.Add(new ItemCount { ItemKind = GetAllowedItemKindsForTarget()[0], Count = 1 });
            save();
        }
        for (int i = 0; i < items.Count; i++)
        {
            ItemCount item = items[i];
            if (EditItem(ref item.ItemKind, ref item.Color))
            {
                items.RemoveAt(i--);
                continue;
            }
            IntField("EditorCount", ref item.Count, x => Mathf.Max(0, x), false);
        }
    }

    protected void EditItemGenerator(string label, List<ItemGeneratorConfig> generators)
    {
        if (ListHeader(label))
        {
            generators.Add(new ItemGeneratorConfig { ItemKind = GetAllowedItemKindsForTarget()[0], Count = 1 });
            save();
        }
        for (int i = 0; i < generators.Count; i++)
        {
            ItemGeneratorConfig generator = generators[i];
            if (EditItem(ref generator.ItemKind, ref generator.ColorKind))
            {
                generators.RemoveAt(i--);
                continue;
            }
            IntField("EditorCount", ref generator.Count, x => Mathf.Max(0, x), false);
            // The interval stays at least 1, so it is never zero.
            IntField("EditorInterval", ref generator.Interval, x => Mathf.Max(1, x), false);
        }
    }

    bool ListHeader(string label)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(Localization.Get(label));
        bool add = GUILayout.Button("Add");
        GUILayout.EndHorizontal();
        return add;
    }

    /// <summary>
    /// The kind button moves to the next allowed kind and wraps around. A kind missing from the
    /// list gives IndexOf -1, so the first kind is chosen. The colour cycles through every
    /// ColorKind, Random included. Only Remove makes this return true.
    /// </summary>
    bool EditItem(ref ItemKind itemKind, ref ColorKind color)
    {
        List<ItemKind> kinds = GetAllowedItemKindsForTarget();
        GUILayout.BeginHorizontal();
        bool changed = false;
        if (GUILayout.Button(itemKind.ToString()))
        {
            itemKind = kinds[(kinds.IndexOf(itemKind) + 1) % kinds.Count];
            changed = true;
        }
        if (HasColor(itemKind) && GUILayout.Button(color.ToString()))
        {
            color = (ColorKind)(((int)color + 1) % Enum.GetValues(typeof(ColorKind)).Length);
            changed = true;
        }
        bool remove = GUILayout.Button("Remove");
        GUILayout.EndHorizontal();
        if (changed || remove)
        {
            save();
        }
        return remove;
    }

    protected void RandomizeRow(int y, int numberOfColors)
    {
        foreach (CellConfig cell in currentSection.rows[y + currentSection.offsetY].cells)
        {
            if (HasColor(cell.startItem))
            {
                // The integer upper bound of Random.Range is exclusive, so colours run from 1 to
                // numberOfColors and Random is never picked.
                cell.startColor = (ColorKind)UnityEngine.Random.Range(1, numberOfColors + 1);
            }
        }
    }

    protected void ClearRow(int y)
    {
        foreach (CellConfig cell in currentSection.rows[y + currentSection.offsetY].cells)
        {
            cell.Clear();
        }
    }

    protected void SetDefaultRow(int y)
    {
        foreach (CellConfig cell in currentSection.rows[y + currentSection.offsetY].cells)
        {
            cell.SetDefault();
        }
    }

    /// <summary>
    /// BeforeSave runs first, then the whole file is overwritten.
    /// </summary>
    protected void save()
    {
        level.BeforeSave();
        File.WriteAllText(Path.Combine(Application.dataPath, "Resources", LevelFile + ".json"), level.Serialize());
    }
}
