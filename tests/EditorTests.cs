/*
 * Exercises the level editor in two ways. End to end, HostRun drives the host process with
 * scripted GUI commands and the test splits its text dump on "scene ". In process, TestEditor, a
 * subclass, exposes the editor's non-public painting, fitting, saving and palette state.
 * In-process tests build their editor with NewEditor, and Dispose destroys it and runs one frame.
 * Click queues a GUI click by button text and runs the frame that handles it.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EditorTests : IDisposable
{
    /// <summary>
    /// The editor under test. It stays null in the end-to-end test, which never calls NewEditor, so
    /// Dispose checks it before cleanup.
    /// </summary>
    TestEditor editor;

    public void Dispose()
    {
        if (editor != null)
        {
            // Object.Destroy only takes effect at the end of a frame, so the RunFrame below
            // completes it before the next test starts.
            UnityEngine.Object.Destroy(editor.gameObject);
            Engine.RunFrame();
        }
    }

    class TestEditor : EditorGuiCod
    {
        /// <summary>
        /// Write-only setter that switches the editor's screen by setting currentMode directly,
        /// without clicking its tabs.
        /// </summary>
        public LevelEditorMode Mode { set { currentMode = value; } }

        /// <summary>
        /// The button parameter exists because painting reads Event.current.button: the tests pass
        /// 1, a right click, to erase, and 0 otherwise.
        /// </summary>
        public void Paint(int x, int y, BrushKind brush, ItemKind candy = ItemKind.None, int button = 0)
        {
            Event.current.button = button;
            // PaintCell is non-public and reached by reflection, with the color fixed at Red2. The
            // tests squeeze CellKind and GravityDirection values into the candy slot by casting
            // them to ItemKind.
            typeof(EditorGuiCod).GetMethod("PaintCell", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(this, new object[] { x, y, brush, candy, ColorKind.Red2 });
        }

        public bool Fits(int x, int y, ItemKind candy)
        {
            return CheckItem(x, y, candy);
        }

        public void Save()
        {
            save();
        }

        /// <summary>
        /// Returns the palette index of the first brush whose image name matches, or whose text
        /// matches when it has no image. Array.FindIndex gives -1 when nothing matches.
        /// </summary>
        public int Brush(string image)
        {
            // The palette is built lazily, so FillBushes runs on the first lookup.
            if (brushes == null)
            {
                FillBushes();
            }
            return Array.FindIndex(brushes, b => b.image != null ? b.image.name == image : b.text == image);
        }

        /// <summary>
        /// brushKinds, brushCandies and brushColors are parallel arrays, so reading one index gives
        /// a single brush's kind, item and color together.
        /// </summary>
        public (BrushKind, ItemKind, ColorKind) BrushAt(int i)
        {
            return (brushKinds[i], brushCandies[i], brushColors[i]);
        }
    }

    void NewEditor(bool started = false)
    {
        // The game kind is reset before the component is added, so the editor does not start with
        // a kind left over from an earlier test.
        The.gameKind = GameKind.None;
        editor = new GameObject("editor").AddComponent<TestEditor>();
        editor.prefabs = (EditorPrefabs)Resources.Load("EditorPrefabs", typeof(EditorPrefabs));
        if (started)
        {
            // With started set, any EditorLevel.json left by an earlier run is deleted before the
            // editor's first frame. Tests relying on this expect Load to find no file.
            File.Delete(Path.Combine(Application.dataPath, "Resources", "EditorLevel.json"));
            Engine.RunFrame();
        }
        else
        {
            // Otherwise no frame runs, and a newly created level goes straight to OnLevelChanged.
            editor.OnLevelChanged(editor.CreateNewLevel());
        }
    }

    static void Click(string text)
    {
        Engine.QueueGuiClick(text);
        Engine.RunFrame();
    }

    [Fact]
    public void TheEditorOpensEditsSavesLoadsAndPlaysALevel()
    {
        string prefs = HostRun.NewPrefsDir();
        // HostRun.Play points the host at this directory through UNITY_PREFS_DIR, so this
        // prefs.json with Admin set is the one the run reads.
        File.WriteAllText(Path.Combine(prefs, "prefs.json"), "{\"Admin\":1}");
        // Each ";" becomes one input line. Cells are 70 units apart and a click lands 35 right and
        // 35 below a cell's label origin, so "guiat 105 75" paints the cell whose label is at x
        // 70, y 40. Row+ twice and Row- once add one row; Col+ once and Col- twice remove one of
        // the nine columns.
        string screen = HostRun.Play("wait 1;click editorButton;wait 1;gui New;" +
            "gui [Wall];guiat 35 75;gui [NormalRandom];gui [NormalRed2];guiat 105 75;gui [Jelly1];guiat 175 75;gui [Block];" +
            "gui [GravityLeft];guiat 245 75;gui [GeneratorOn];guiat 315 75;gui [Bomb];guiat 35 145;gui Lives;type 5 115 3;gui Palette;" +
            "gui Row+;gui Row+;gui Row-;gui Col+;gui Col-;gui Col-;" +
            "gui Options;guiat 350 210;guiat 250 90;guiat 350 230;gui Save;gui New;gui Palette;show;gui Load;show;gui Options;show;" +
            "gui Play;wait 3;show;click CloseButton;wait 1;click CloseButton;wait 1;show;gui Tutorial;gui +;show;gui Special;show", prefs);
        // The host's working directory is AppContext.BaseDirectory, so Save writes its level under
        // that Resources folder.
        string saved = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "EditorLevel.json"));
        string next = HostRun.Play("wait 1;click editorButton;wait 1;gui [Cage];guiat 315 145;gui Load;show");
        // shows[0] is the text before the first dump. shows[1] to shows[7] follow each "show" in
        // order: after New and Palette, Load, Options, Play, the two closes, Tutorial with +, and
        // Special.
        string[] shows = screen.Split("scene ");
        Assert.StartsWith("4", shows[1]);
        // The New clicked after Save gives an empty level, so the wall painted earlier must not be
        // drawn here.
        Assert.DoesNotContain("[Wall]\" (x:0, y:40", shows[1]);
        foreach (string cell in new[] { "[Wall]\" (x:0, y:40", "[NormalRed2]\" (x:70, y:40", "[Jelly1]\" (x:140, y:40",
            "[NormalRed2]\" (x:140, y:40", "[GravityLeft]\" (x:210, y:40", "[GeneratorOn]\" (x:280, y:40", "[Block]\" (x:490, y:670" })
        {
            Assert.Contains("gui label \"" + cell, shows[2]);
        }
        // One of the nine columns was removed, so nothing is drawn at x 560 (8 × 70), where the
        // ninth column's labels would sit.
        Assert.DoesNotContain("(x:560, y:40", shows[2]);
        Assert.Contains("gui textfield \"51\" (x:100, y:200", shows[3]);
        Assert.Contains("gui textfield \"4\" (x:100, y:80", shows[3]);
        Assert.Contains("gui label \"Move limit\"", shows[3]);
        Assert.DoesNotContain("\"Editor", shows[3]);
        Assert.StartsWith("2", shows[4]);
        Assert.Contains("movesLabel: 51", shows[4]);
        Assert.Contains("Bomb/lives: 3", shows[4]);
        // The Bomb painted at (35, 145) sits in row 1, column 0, and "type 5 115 3" leaves its
        // lives at 3 in the saved JSON.
        Assert.Equal(3, (int)Newtonsoft.Json.Linq.JToken.Parse(saved).SelectToken("rows[1].cells[0].lives"));
        Assert.Matches(@"board 8x10\r?\nNor\w+ +NorRed +NorRed", shows[4]);
        Assert.StartsWith("4", shows[5]);
        Assert.Contains("gui label \"[Wall]\" (x:0, y:40", shows[5]);
        Assert.Contains("gui toggle \"visible\" (x:0, y:60", shows[6]);
        Assert.Contains("gui toggle \"cage\" (x:0, y:55", shows[7]);
        foreach (string cell in new[] { "[Wall]\" (x:0, y:40", "[Bomb]\" (x:0, y:110", "[Cage]\" (x:280, y:110" })
        {
            // The second run, with fresh prefs, paints a Cage at (315, 145) and then loads. The
            // label at (280, 110) must appear alongside the saved wall and bomb.
            Assert.Contains("gui label \"" + cell, next);
        }
        // Play appends standard error to the output, so this check covers both streams of both
        // runs.
        Assert.DoesNotContain("[error]", screen + next);
    }

    [Fact]
    public void BrushesPaintTheEditedLevelsCells()
    {
        NewEditor();
        LevelConfig level = editor.levelConfig;

        editor.Paint(0, 0, BrushKind.Wall);
        editor.Paint(1, 0, BrushKind.Wall);
        // A wall painted twice on the same cell toggles back off, so (1, 0) ends up without one.
        editor.Paint(1, 0, BrushKind.Wall);
        Assert.True(level.GetCell(0, 0).wall);
        Assert.False(level.GetCell(1, 0).wall);

        // A new level has nine columns and rows (indices 0 to 8). A Cake is rejected with its cell
        // on index 8 in either direction and accepted at (7, 7).
        Assert.False(editor.Fits(8, 3, ItemKind.Cake));
        Assert.False(editor.Fits(3, 8, ItemKind.Cake));
        Assert.True(editor.Fits(7, 7, ItemKind.Cake));
        editor.Paint(2, 2, BrushKind.Candy, ItemKind.Fantik);
        Assert.Equal((ItemKind.Fantik, ColorKind.Red2), (level.GetCell(2, 2).startItem, level.GetCell(2, 2).startColor));

        editor.Paint(3, 3, BrushKind.Jelly, (ItemKind)CellKind.Jelly2);
        Assert.Equal(CellKind.Jelly2, level.GetCell(3, 3).cellKind);
        // The same Jelly brush with button 1 resets the cell to Normal instead of setting Jelly2.
        editor.Paint(3, 3, BrushKind.Jelly, (ItemKind)CellKind.Jelly2, 1);
        Assert.Equal(CellKind.Normal, level.GetCell(3, 3).cellKind);

        editor.Paint(4, 4, BrushKind.Gravity, (ItemKind)GravityDirection.Up);
        Assert.Equal(GravityDirection.Up, level.GetCell(4, 4).gravity);

        editor.Paint(5, 5, BrushKind.Available);
        // After the Available brush on (5, 5), GeneratorOn leaves that cell at Default. On the
        // untouched (6, 5) it gives ForceEnabled.
        editor.Paint(5, 5, BrushKind.GeneratorOn);
        editor.Paint(6, 5, BrushKind.GeneratorOn);
        Assert.Equal(GeneratorState.Default, level.GetCell(5, 5).generator);
        Assert.Equal(GeneratorState.ForceEnabled, level.GetCell(6, 5).generator);

        editor.Paint(3, 0, BrushKind.InputGate);
        editor.Paint(8, 4, BrushKind.OutputGate);
        // A cell on row 0 gives an Up gate at its column (3), and a cell on the last column, 8,
        // gives a Right gate at its row (4).
        Assert.Equal("Up 3 section -1;Right 4 section 1", string.Join(";", level.gate));
        // A right-clicked InputGate at column 5, where no gate was painted, still removes the
        // existing Up gate at column 3, leaving only the output gate.
        editor.Paint(5, 0, BrushKind.InputGate, ItemKind.None, 1);
        Assert.Equal("Right 4 section 1", string.Join(";", level.gate));
    }

    [Fact]
    public void AnyClickInTeleportModeEnablesACellsTeleportAndARightClickOnItDisablesIt()
    {
        NewEditor(true);
        editor.Mode = LevelEditorMode.Teleport;
        // A click with button 1 at (105, 75) hits cell (1, 0). The first enables its teleport; the
        // same click again disables it.
        Engine.QueueGuiClickAt(105, 75, 1);
        Engine.RunFrame();
        Assert.True(editor.levelConfig.GetCell(1, 0).TeleportEnabled());
        Engine.QueueGuiClickAt(105, 75, 1);
        Engine.RunFrame();
        Assert.False(editor.levelConfig.GetCell(1, 0).TeleportEnabled());
    }

    [Fact]
    public void ThePaletteKeepsEachBrushWithItsKindWhenArtIsMissing()
    {
        NewEditor();
        // These lookups go by brush text when no image is present, so each name must still map to
        // its kind, item and color.
        Assert.Equal((BrushKind.Candy, ItemKind.Normal, ColorKind.Random), editor.BrushAt(editor.Brush("NormalRandom")));
        Assert.Equal((BrushKind.Candy, ItemKind.Harvest, ColorKind.Orange5), editor.BrushAt(editor.Brush("HarvestOrange5")));
        // The Jelly1 brush comes directly after HarvestOrange5 in the palette order.
        Assert.Equal((BrushKind.Jelly, (ItemKind)CellKind.Jelly1, ColorKind.Random), editor.BrushAt(editor.Brush("HarvestOrange5") + 1));
        Assert.Equal(BrushKind.Wall, editor.BrushAt(editor.Brush("Wall")).Item1);
        Assert.Equal(BrushKind.InputGate, editor.BrushAt(editor.Brush("InputGate")).Item1);
        Assert.Equal((BrushKind.Gravity, (ItemKind)GravityDirection.Right, ColorKind.Random), editor.BrushAt(editor.Brush("GravityRight")));
    }

    [Fact]
    public void RowAndColumnChangesReachTheEditedLevel()
    {
        NewEditor(true);
        LevelConfig level = editor.levelConfig;
        CellConfig first = level.GetCell(0, 0);

        // Inserting at index 0 shifts every cell right: the old first cell object is now at column
        // 1.
        editor.AddColumn(0);
        Assert.Equal(10, level.numberOfColumns);
        Assert.All(level.rows, r => Assert.Equal(10, r.cells.Count));
        Assert.Same(first, level.GetCell(1, 0));
        for (int i = 0; i < 12; i++)
        {
            // Twelve removals from ten columns stop at one column rather than going to zero or
            // below.
            editor.RemoveColumn(0);
        }
        Assert.Equal(1, level.numberOfColumns);
        Assert.All(level.rows, r => Assert.Single(r.cells));

        editor.Mode = LevelEditorMode.Options;
        // The Options screen's "-" button lowers the rows from nine to eight, both the count and
        // the list.
        Click("-");
        Assert.Equal(8, level.numberOfRows);
        Assert.Equal(8, level.rows.Count);

        editor.Mode = LevelEditorMode.Test;
        Engine.RunFrame();
        editor.Mode = LevelEditorMode.Options;
        // After one frame in Test mode, four clicks at (350, 70) in Options raise the columns from
        // 1 to 5, so one removal leaves the 4 asserted below.
        for (int i = 0; i < 4; i++)
        {
            Engine.QueueGuiClickAt(350, 70);
            Engine.RunFrame();
        }
        editor.RemoveColumn(level.numberOfColumns - 1);
        Assert.Equal(4, level.numberOfColumns);
        // The test layout in level.test must follow the column removal and keep the same row
        // count.
        Assert.Equal(level.rows.Count, level.test.rows.Count);
        Assert.All(level.test.rows, r => Assert.Equal(4, r.cells.Count));
    }

    [Fact]
    public void SaveWritesTheLevelThatLoadReadsBack()
    {
        NewEditor(true);
        string path = Path.Combine(Application.dataPath, "Resources", "EditorLevel.json");
        LevelConfig level = editor.levelConfig;
        // No saved file exists after NewEditor(true), so Load keeps the current level object.
        Click("Load");
        Assert.Same(level, editor.levelConfig);

        level.WinCondition = WinCondition.CollectTargetItems;
        level.TargetCandies.Add(new ItemCount { ItemKind = ItemKind.Harvest, Color = ColorKind.Blue1, Count = 7 });
        level.ItemGenerator.Add(new ItemGeneratorConfig { ItemKind = ItemKind.BonusTime, Count = 3, Interval = 2 });
        editor.Paint(0, 0, BrushKind.InputGate);
        level.GetCell(2, 2).teleport = new TeleportConfig { enabled = true, column = 4, row = 5 };
        // Win condition, targets, generators, a gate and a teleport all go into the file, so the
        // round trip covers each of them.
        editor.Save();
        string saved = File.ReadAllText(path);

        Click("New");
        Assert.NotSame(level, editor.levelConfig);
        Click("Load");
        Assert.NotSame(level, editor.levelConfig);
        // Load builds a new LevelConfig whose serialization equals the saved text exactly.
        Assert.Equal(saved, editor.levelConfig.Serialize());

        // The loaded level shares no rows with the old one, so adding a column changes only the
        // loaded level.
        editor.AddColumn(0);
        Assert.Equal(10, editor.levelConfig.numberOfColumns);
        Assert.Equal(9, level.numberOfColumns);
    }
}
