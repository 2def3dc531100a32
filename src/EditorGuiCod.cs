/*
 * Provides the level editor for a grid-based match game, built on EditorGui. FillBushes builds the
 * brush palette and the jelly-mode list, and FillColors builds the colour row for the chosen
 * candy. EditCells sizes the canvas and calls DrawPalette or DrawCheckpointPallete, then
 * DrawMapInner. DrawMapInner draws every cell and hands clicks to the handler for the current
 * mode: PaintCell, SpecialEditor, TeleportEditor, TutorialEditor and so on. Each handler writes
 * into levelConfig, into the cells reached through currentSection, or into the lastCell clipboard,
 * and calls save() after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EditorGuiCod : EditorGui
{
    /// <summary>
    /// The level being edited. OnLevelChanged sets it with an "as" cast, so it becomes null when
    /// the new level is not a LevelConfig.
    /// </summary>
    internal LevelConfig levelConfig;
    /// <summary>
    /// Clipboard for a single cell. The Copy and Default brushes fill it with a clone, and the
    /// Paste and Default brushes clone it back into the grid. It stays null until the first copy,
    /// and pasting is skipped until then.
    /// </summary>
    private CellConfig lastCell;
    protected CellKind currentJellyMode;
    /// <summary>
    /// Index into both jellyModes and jellyModeKinds, which are filled together by AddJellyKind, so
    /// one index selects the icon and its CellKind.
    /// </summary>
    protected int selectedJellyMode;
    protected List<CellKind> jellyModeKinds;
    protected GUIContent[] jellyModes;

    /// <summary>
    /// Index into colors and colorKinds, which AddColor fills as a matching pair.
    /// </summary>
    protected int selectedColor;
    protected List<ColorKind> colorKinds;
    protected GUIContent[] colors;

    /// <summary>
    /// The currentSection property always returns this one instance. It supplies the rows, gates
    /// and column count that PaintCell, the column edits and the gate overlay use.
    /// </summary>
    private Section section = new Section();
    protected override Section currentSection
    {
        get
        {
            return section;
        }
    }

    protected override Texture2D CustomGetTexture2D(GameObject prefab)
    {
        return null;
    }

    /// <summary>
    /// Builds one checkpoint brush per prefab, named "c0", "c1" and so on. A localized name stands
    /// in for any brush that has no texture. With no checkpoint prefabs the array is empty, so
    /// every lookup in Checkpoint mode falls into the warning branch of DrawMapInner.
    /// </summary>
    protected override void FillCheckpointBrushes()
    {
        List<GUIContent> brushList = new List<GUIContent>();

        if (prefabs.checkpoints != null)
        {
            for (int i = 0; i < prefabs.checkpoints.Length; i++)
            {
                string name = string.Format("c{0}", i);
                Texture2D texture = GetTexture(() => prefabs.checkpoints[i], name);
                GUIContent brush = texture == null ? new GUIContent(Localization.Get(name)) : new GUIContent(texture);
                brushList.Add(brush);
            }

            checkpointBrushes = brushList.ToArray();
        }
        else
        {
            checkpointBrushes = new GUIContent[0];
        }
    }

    /// <summary>
    /// Rebuilds the palette from scratch. DrawPalette later indexes brushes, brushKinds,
    /// brushColors and brushCandies with the same selection index, so every entry added here is
    /// read at one matching position in all four lists. Nothing is built when prefabs is null.
    /// </summary>
    protected override void FillBushes()
    {
        if (prefabs == null)
        {
            Debug.LogError("!!!Prefabs is null!!!!!");
            return;
        }

        List<GUIContent> brushList = new List<GUIContent>();

        brushKinds = new List<BrushKind>();
        brushColors = new List<ColorKind>();
        brushCandies = new List<ItemKind>();

        // Colourless candy brushes are requested with ColorKind.Random. Their actual colour is
        // chosen later from the colour row that FillColors builds.
        var candies = new List<ItemKind>()
            {
                ItemKind.Normal,
                ItemKind.LineVertical,
                ItemKind.LineHorizontal,
                ItemKind.Fantik,
                ItemKind.BonusTime,
                ItemKind.BonusTurn,
                ItemKind.Bomb,
                ItemKind.Chocolate,
                ItemKind.ChocolateGenerator,
				ItemKind.Cake,
				ItemKind.Mega,
				ItemKind.Joker,
                ItemKind.Creme1,
                ItemKind.Creme2,
                ItemKind.Creme3,
                ItemKind.Creme4,
                ItemKind.Dummy,
                ItemKind.Gold
            };

        foreach (var candy in candies)
        {
            AddBrush(brushList, prefabs.GetPrefab(candy, ColorKind.Random, false), BrushKind.Candy, candy, ColorKind.Random, true);
        }

        // Harvest gets one brush per ColorKind value, so its colour comes fixed with the brush.
        // FillColors leaves Harvest out of the separate colour row.
        var candiesWithColor = new List<ItemKind>()
            {
                ItemKind.Harvest
            };

        foreach (var candy in candiesWithColor)
        {
            foreach (var color in Enum.GetValues(typeof(ColorKind)))
            {
                AddBrush(brushList, prefabs.GetPrefab(candy, (ColorKind)color, false), BrushKind.Candy, candy, (ColorKind)color, true);
            }
        }

        var jellies = new List<CellKind>
            {
                CellKind.Jelly1,
                CellKind.Jelly2,
                CellKind.Jelly3,
                CellKind.Jelly4,
                CellKind.MovingJelly
            };
        // Jelly brushes store their CellKind cast into the ItemKind slot. PaintCell and the
        // DrawPalette label cast the value back to CellKind.
        foreach (var jelly in jellies)
        {
            AddBrush(brushList, prefabs.GetPrefab(jelly, false), BrushKind.Jelly, (ItemKind)jelly);
        }

        AddBrush(brushList, prefabs.cagePrefab, BrushKind.Cage, ItemKind.None);
        AddBrush(brushList, prefabs.wall, BrushKind.Wall, ItemKind.None);
        AddBrush(brushList, prefabs.wallHorizontal, BrushKind.HorizontalWall, ItemKind.None);
        AddBrush(brushList, prefabs.changeling, BrushKind.Changeling, ItemKind.None);
        AddBrush(brushList, prefabs.passable, BrushKind.Pasable, ItemKind.None);
        AddBrush(brushList, prefabs.notAvailable, BrushKind.Available, ItemKind.None);
        AddBrush(brushList, prefabs.Collector, BrushKind.Collector, ItemKind.None);

        // These four brushes act on the cell or the clipboard, not on a prefab, so they are added
        // with a null texture.
        AddBrush(brushList, (Texture2D)null, BrushKind.Empty, ItemKind.None);
        AddBrush(brushList, (Texture2D)null, BrushKind.Default, ItemKind.None);
        AddBrush(brushList, (Texture2D)null, BrushKind.Copy, ItemKind.None);
        AddBrush(brushList, (Texture2D)null, BrushKind.Paste, ItemKind.None);

        AddBrush(brushList, prefabs.generatorOn, BrushKind.GeneratorOn, ItemKind.None);
        AddBrush(brushList, prefabs.generatorOff, BrushKind.GeneratorOff, ItemKind.None);

        AddBrush(brushList, prefabs.inputGateEditor, BrushKind.InputGate, ItemKind.None);
        AddBrush(brushList, prefabs.outputGateEditor, BrushKind.OutputGate, ItemKind.None);

        // Four gravity brushes for GravityDirection values 0 to 3. Each direction is stored in the
        // ItemKind slot, and PaintCell reads it back as cell.gravity.
        for (int i = 0; i < 4; i++)
        {
            AddBrush(brushList, prefabs.GetGravity((GravityDirection)i, false), BrushKind.Gravity, (ItemKind)i);
        }


        if (ServerLevels.admin)
        {
            var adminCandiesWithColor = new List<ItemKind>()
            {
            };

            foreach (var candy in adminCandiesWithColor)
            {
                foreach (var color in Enum.GetValues(typeof(ColorKind)))
                {
                    AddBrush(brushList, prefabs.GetPrefab(candy, (ColorKind)color, false), BrushKind.Candy, candy, (ColorKind)color, true);
                }
            }
        }

        brushes = brushList.ToArray();

        // Jelly modes are the layer that a candy brush paints under its candy. Normal is added
        // first, so index 0, the default selection, means no jelly.
        jellyModeKinds = new List<CellKind>();
        var jellyModeList = new List<GUIContent>();
        AddJellyKind(jellyModeList, prefabs.GetPrefab(CellKind.Normal, false), CellKind.Normal);
        AddJellyKind(jellyModeList, prefabs.GetPrefab(CellKind.Jelly1, false), CellKind.Jelly1);
        AddJellyKind(jellyModeList, prefabs.GetPrefab(CellKind.Jelly2, false), CellKind.Jelly2);
        AddJellyKind(jellyModeList, prefabs.GetPrefab(CellKind.Jelly3, false), CellKind.Jelly3);
        AddJellyKind(jellyModeList, prefabs.GetPrefab(CellKind.Jelly4, false), CellKind.Jelly4);
        jellyModes = jellyModeList.ToArray();

        // Keeps the current candy in step with the remembered selection before FillColors runs,
        // because FillColors reads currentBrushCandy to decide which colours to offer.
        currentBrushCandy = brushCandies[selectedBrush];
        FillColors();
    }

    /// <summary>
    /// Draws three stacked areas at the right edge: the jelly-mode grid, then the colour grid, then
    /// the scrolling brush grid with a text label under it. When the brush selection changes, it
    /// refreshes the colour row for the next frame.
    /// </summary>
    protected override void DrawPalette(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
    {
        // The lists are built lazily on the first draw, and again if either array is missing.
        if (brushes == null || jellyModes == null)
        {
            FillBushes();
        }

        Rect rect;
        int height;
        ColorKind color;

        if (brushes != null)
        {
            int paletteSize = cellSize * brushPerRow;
            // Ceiling division gives the row count. For example, 5 jelly modes with 7 per row
            // gives (5 + 6) / 7 = 1 row.
            height = (jellyModes.Length + brushPerRow - 1) / brushPerRow;
            rect = new Rect(rectSize.x - paletteSize, 0, paletteSize, height * cellSize);
            selectedJellyMode = GUI.SelectionGrid(rect, selectedJellyMode, jellyModes, brushPerRow);

            // heightPadding adds up, in cell units, how far down the next area starts.
            int heightPadding = height;
            currentJellyMode = jellyModeKinds[selectedJellyMode];

            height = (colors.Length + brushPerRow - 1) / brushPerRow;
            rect = new Rect(rectSize.x - paletteSize, heightPadding * cellSize, paletteSize, height * cellSize);
            // With no colour choices the colour grid is not drawn. One empty row is still
            // reserved, and the colour falls back to Random.
            if (colors.Length > 0)
            {
                selectedColor = GUI.SelectionGrid(rect, selectedColor, colors, brushPerRow);
                currentBrushColor = colorKinds[selectedColor];
                heightPadding += height;
            }
            else
            {
                heightPadding += 1;
                currentBrushColor = ColorKind.Random;
            }

            // The virtual size of the brush grid inside the scroll view, in rows times cellSize.
            // With 40 brushes and 7 per row that is (40 + 6) / 7 = 6 rows.
            rect = new Rect(rectSize.x - paletteSize, 0, paletteSize, (brushes.Length + brushPerRow - 1) / brushPerRow * cellSize);
            scrollPositionPalette = GUI.BeginScrollView(new Rect(rectSize.x - paletteWidth, heightPadding * cellSize, paletteWidth, rectSize.y), scrollPositionPalette, rect, false, false);
            int current = GUI.SelectionGrid(rect, selectedBrush, brushes, brushPerRow);
            currentBrush = brushKinds[current];

            color = brushColors[current];
            // A brush that carries its own colour, such as each Harvest brush, overrides the
            // colour picked in the colour grid. Random leaves that pick in place.
            if (color != ColorKind.Random)
            {
                currentBrushColor = color;
            }
            currentBrushCandy = brushCandies[current];

            // Builds a text description of what a click will paint, with the active jelly mode
            // appended when it is not Normal.
            string label;
            if (currentBrush == BrushKind.Candy)
            {
                label = currentBrushCandy.ToString();
                if (CandyHelper.HasColor(currentBrushCandy))
                {
                    label += " " + currentBrushColor.ToString();
                }
            }
            else if (currentBrush == BrushKind.Jelly)
            {
                label = ((CellKind)currentBrushCandy).ToString();
            }
            else if (currentBrush == BrushKind.Gravity)
            {
                label = "Gravity " + ((GravityDirection)currentBrushCandy).ToString();
            }
            else
            {
                label = currentBrush.ToString();
            }
            if (currentJellyMode != CellKind.Normal)
            {
                label += " + " + currentJellyMode.ToString();
            }

            GUI.Label(new Rect(rectSize.x - paletteSize, (brushes.Length + brushPerRow - 1) / brushPerRow * cellSize, paletteSize, (brushes.Length + brushPerRow - 1) / brushPerRow * cellSize + 30), label);

            GUI.EndScrollView();

            // The colour row depends on the candy, so it is rebuilt only when the selection moves.
            // The old index is still held in selectedBrush at this point.
            if (current != selectedBrush)
            {
                FillColors();
            }

            selectedBrush = current;
        }
    }

    /// <summary>
    /// Fills the colour row only for a candy brush whose item has colour. Harvest is left out
    /// because its colour comes with the brush itself. Every other case gets an empty row, which
    /// DrawPalette treats as colour Random.
    /// </summary>
    private void FillColors()
    {
        var candy = currentBrushCandy;

        colorKinds = new List<ColorKind>();
        List<GUIContent> colorList = new List<GUIContent>();
        if (currentBrush == BrushKind.Candy && CandyHelper.HasColor(candy) && candy != ItemKind.Harvest)
        {
            foreach (var color in Enum.GetValues(typeof(ColorKind)))
            {
                AddColor(colorList, prefabs.GetPrefab(candy, (ColorKind)color, false), candy, (ColorKind)color, true);
            }
        }

        colors = colorList.ToArray();

    }

    /// <summary>
    /// Adds a colour icon and its ColorKind as a matching pair. With removeNull set, a colour whose
    /// prefab gives no texture is dropped from both lists, so the indexes stay in step.
    /// </summary>
    protected void AddColor(List<GUIContent> brushList, GameObject prefab, ItemKind candy = ItemKind.None, ColorKind color = ColorKind.Random, bool removeNull = false)
    {
        Texture2D texture = GetTexture(() => prefab, string.Format("{0}x{1}", candy, color));
        if (texture == null && removeNull)
            return;
        string name = color.ToString();
        GUIContent brush = texture == null ? new GUIContent(Localization.Get(name)) : new GUIContent(texture);
        brushList.Add(brush);
        colorKinds.Add(color);
    }

    /// <summary>
    /// Adds a jelly-mode icon and its CellKind together. A mode without a texture gets a localized
    /// text button unless removeNull is set.
    /// </summary>
    protected void AddJellyKind(List<GUIContent> brushList, GameObject prefab, CellKind jelly, bool removeNull = false)
    {
        Texture2D texture = GetTexture(() => prefab, string.Format("jelly{0}", jelly));
        if (texture == null && removeNull)
            return;
        GUIContent brush = texture == null ? new GUIContent(Localization.Get(jelly.ToString())) : new GUIContent(texture);
        brushList.Add(brush);
        jellyModeKinds.Add(jelly);
    }

    /// <summary>
    /// Applies one brush click to the cell at (x, y). Event.current.button == 0 means the left
    /// button, and several brushes do the reverse on any other button.
    /// </summary>
    private void PaintCell(int x, int y, BrushKind brush, ItemKind candy, ColorKind color)
    {
        CellConfig cell = GetCell(x, y);
        bool leftButtonPress = Event.current.button == 0;
        // Despite its name, the Available brush marks a cell as a hole: not available and not
        // passable. Pasable marks it not available but passable. Both return before the switch, so
        // no other property changes.
        if (brush == BrushKind.Available)
        {
            cell.isAvalable = false;
            cell.isPassable = false;
            return;
        }

        if (brush == BrushKind.Pasable)
        {
            cell.isAvalable = false;
            cell.isPassable = true;
            return;
        }

        // The generator brushes toggle between their forced state and Default, and only on
        // available cells. Clicking twice with GeneratorOn goes ForceEnabled, then Default.
        if (brush == BrushKind.GeneratorOn)
        {
            if (cell.isAvalable)
            {
                cell.generator = (cell.generator == GeneratorState.ForceEnabled) ? GeneratorState.Default : GeneratorState.ForceEnabled;
            }
            return;
        }

        else if (brush == BrushKind.GeneratorOff)
        {
            if (cell.isAvalable)
            {
                cell.generator = (cell.generator == GeneratorState.ForceDisabled) ? GeneratorState.Default : GeneratorState.ForceDisabled;
            }
            return;
        }

        else
        {
            // Every remaining brush makes the cell available first, so painting on a hole turns it
            // back into a playable cell.
            cell.isAvalable = true;
        }

        switch (brush)
        {
            case BrushKind.None:
                cell.Clear();
                break;
            case BrushKind.Jelly:
                // A left click sets the jelly kind carried by the brush, and any other button
                // clears it back to Normal.
                if (leftButtonPress)
                {
                    cell.cellKind = (CellKind)candy;
                }
                else
                    cell.cellKind = CellKind.Normal;
                break;
            case BrushKind.Cage:
                cell.cage = !cell.cage;
                break;
            case BrushKind.Changeling:
                cell.changeling = !cell.changeling;
                break;
            case BrushKind.Wall:
                cell.wall = !cell.wall;
                break;
            case BrushKind.HorizontalWall:
                cell.wallHorizontal = !cell.wallHorizontal;
                break;
            case BrushKind.Collector:
                cell.collector = !cell.collector;
                break;
            case BrushKind.Empty:
                cell.startItem = ItemKind.None;
                break;
            // A left click saves the cell to the clipboard and then resets it, so any other click
            // can undo the reset through the clipboard.
            case BrushKind.Default:
                if (leftButtonPress) // left click
                {
                    lastCell = Cloner.Clone(cell);
                    cell.SetDefault();
                }
                else
                {
                    if (lastCell != null)
                    {
                        // Here the whole cell object is replaced in the row, not just edited, so
                        // the stored lastCell is never shared with the grid.
                        currentSection.rows[y].cells[x] = Cloner.Clone(lastCell);
                    }
                }
                break;
            case BrushKind.Copy:
                lastCell = Cloner.Clone(cell);
                break;
            case BrushKind.Paste:
                if (lastCell != null)
                {
                    currentSection.rows[y].cells[x] = Cloner.Clone(lastCell);
                }
                break;
            case BrushKind.Gravity:
                cell.gravity = (GravityDirection)candy;
                break;
            case BrushKind.Candy:
                cell.startItem = candy;
                cell.startColor = color;

                // When IsCellOverCandy reports that the cell is covered over the candy, the jelly
                // is reset to Normal. Otherwise the active jelly mode is painted under the new
                // candy.
                if (cell.IsCellOverCandy())
                {
                    cell.cellKind = CellKind.Normal;
                    break;
                }

                cell.cellKind = currentJellyMode;
                break;
            case BrushKind.InputGate:
            case BrushKind.OutputGate:
                // A gate can sit only on a border cell. The checks run in the order top, right,
                // bottom, left, so a corner takes the first side that matches. For example (0, 0)
                // becomes Up at coord 0, and the bottom-right cell becomes Right at coord y. An
                // inner cell leaves coord at -1, and nothing happens.
                GateSide side = GateSide.Up;
                int coord = -1;
                if (y == 0)
                {
                    side = GateSide.Up;
                    coord = x;
                }
                else if (x == currentSection.numberOfColumns - 1)
                {
                    side = GateSide.Right;
                    coord = y;
                }
                else if (y == currentSection.numberOfRows - 1)
                {
                    side = GateSide.Down;
                    coord = x;
                }
                else if (x == 0)
                {
                    side = GateSide.Left;
                    coord = y;
                }

                if (coord >= 0)
                {
                    bool isGateExists = false;
                    // Each side holds at most one gate. On a side that already has one, a left
                    // click moves its coord and keeps its section value, and any other button
                    // removes it.
                    for (int i = 0; i < currentSection.gate.Count; i++)
                    {
                        Gate g = currentSection.gate[i];
                        if (g.side == side)
                        {
                            g.coord = coord;
                            isGateExists = true;
                            if (!leftButtonPress)
                            {
                                currentSection.gate.RemoveAt(i);
                            }
                            break;
                        }
                    }
                    if (!isGateExists)
                    {
                        // A new gate gets section 1 when made with the output brush and -1 when
                        // made with the input brush. The gate overlay in DrawMapInner uses the
                        // sign to pick the icon.
                        currentSection.gate.Add(new Gate
                            {
                                side = side,
                                coord = coord,
                                section = brush == BrushKind.OutputGate ? 1 : -1
                            });
                    }
                }
                break;
            default:
                Debug.LogError("Unknown currentBrush " + brush);
                break;
        }
    }

    /// <summary>
    /// Rows and columns are each limited to 1 through 9, and the colour count to 4 through 6 by
    /// LimitNumberOfColors.
    /// </summary>
    protected override void EditOptionCustom()
    {
        IntField("EditorNumberOfRows", ref levelConfig.numberOfRows, x => Mathf.Clamp(x, 1, 9), true);
        IntField("EditorNumberOfColumns", ref levelConfig.numberOfColumns, x => Mathf.Clamp(x, 1, 9), true);
        IntField("EditorNumberOfColors", ref levelConfig.numberOfColours, LimitNumberOfColors, true);

        FloatField("EditorAddTimeForEveryMove", ref levelConfig.addTimeForEveryMove);
        FloatField("EditorChocolateSpawnDelay", ref levelConfig.ChocolateSpawnDelay);
    }

    protected override bool HasColor(ItemKind itemKind)
    {
        return CandyHelper.HasColor(itemKind);
    }

    protected override void OnPlayCustom(GameLogicAbstract gl)
    {

    }

    /// <summary>
    /// Draws the tutorial step controls. "+" adds a step whose grid of empty TutorialCells matches
    /// the current row and column counts, and "-" removes the last step, doing nothing when there
    /// are none. The step buttons are labelled 1 through n.
    /// </summary>
    protected override void DrawTutorialHeader()
    {
        // Creates an empty step list on first use, so the rest of this method and TutorialEditor
        // can index it without a null check.
        if (levelConfig.tutorial == null)
        {
            levelConfig.tutorial = new List<TutorialStep>();
        }

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("+"))
        {
            TutorialStep tutorialStep = new TutorialStep
            {
                rows = new List<TutorialRow>()
            };
            for (int y = 0; y < currentSection.numberOfRows; ++y)
            {
                int numberOfColumns = GetNumberOfColumnsForRow(y);
                TutorialRow tutorialRow = new TutorialRow
                {
                    cells = new List<TutorialCell>(numberOfColumns)
                };

                for (int x = 0; x < numberOfColumns; ++x)
                {
                    tutorialRow.cells.Add(new TutorialCell());
                }
                tutorialStep.rows.Add(tutorialRow);
            }
            levelConfig.tutorial.Add(tutorialStep);
        }

        if (GUILayout.Button("-"))
        {
            if (levelConfig.tutorial.Count > 0)
            {
                levelConfig.tutorial.RemoveAt(levelConfig.tutorial.Count - 1);
            }
        }

        // The button labels are rebuilt only when the step count no longer matches, which happens
        // after "+" or "-" or after switching to a level with a different count.
        if (tutorialNames == null || tutorialNames.Length != levelConfig.tutorial.Count)
        {
            tutorialNames = new string[levelConfig.tutorial.Count];
            for (int i = 0; i < levelConfig.tutorial.Count; ++i)
            {
                tutorialNames[i] = string.Format("{0}", i + 1);
            }
        }
        tutorialStep = GUILayout.SelectionGrid(tutorialStep, tutorialNames, tutorialNames.Length);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    //Options
    protected override void EditOptionsPostCustom()
    {
        EditItemCount("TargetCandies", levelConfig.TargetCandies);
        EditItemGenerator("ItemGenerator", levelConfig.ItemGenerator);
    }

    /// <summary>
    /// Item kinds offered as level targets. The list is a fresh copy on each call, so a caller can
    /// change it freely.
    /// </summary>
    public override List<ItemKind> GetAllowedItemKindsForTarget()
    {
        return new List<ItemKind>
            {
                ItemKind.Normal,
                ItemKind.LineHorizontal,
                ItemKind.LineVertical,
                ItemKind.Mega,
				ItemKind.Harvest,
				ItemKind.Cake,
				ItemKind.Fantik,
                ItemKind.BonusTime,
                ItemKind.BonusTurn
            };
    }

    /// <summary>
    /// For each cell with a teleport, draws the exit marker on the target cell named by
    /// teleport.column and teleport.row. The offsets add up to (+15, 0) from that cell's top-left
    /// corner. With cellSize 70 and a target at column 2, row 1, the marker lands at x 155, y 70.
    /// </summary>
    private void DrawTeleportOut(int cellSize)
    {
        for (int j = 0; j < levelConfig.numberOfRows; j++)
        {
            for (int i = 0; i < levelConfig.numberOfColumns; i++)
            {
                var cell = levelConfig.GetCell(i, j);
                if (cell.TeleportEnabled())
                {
                    int left = cell.teleport.column * cellSize + 10;
                    int top = cell.teleport.row * cellSize + 10;
                    Rect r = new Rect(left + 5, top - 10, cellSize - 5, cellSize + 10);
                    GUI.Label(r, new GUIContent(GetTexture(() => prefabs.teleportOut, "teleportOut")));
                }
            }
        }
    }

    /// <summary>
    /// In Special mode each cell shows an availability toggle. Below it comes a passable toggle
    /// when the cell is a hole, or a cage toggle when it is available. Each change is saved as soon
    /// as it is made.
    /// </summary>
    private void SpecialEditor(Color originalColor, int left, int top, int cellSize, CellConfig cell, int x, int y)
    {
        GUI.backgroundColor = originalColor;
        Rect rect = new Rect(left, top, cellSize, 15);
        bool visible = GUI.Toggle(rect, cell.isAvalable, Localization.Get("CellToggle"));

        if (cell.isAvalable != visible)
        {
            cell.isAvalable = visible;
            save();
        }
        if (!cell.isAvalable)
        {
            top += 15;
            rect = new Rect(left, top, cellSize, 15);
            bool isPassable = GUI.Toggle(rect, cell.isPassable, Localization.Get("PassableToggle"));
            if (cell.isPassable != isPassable)
            {
                cell.isPassable = isPassable;
                save();
            }
        }
        else
        {
            top += 15;
            rect = new Rect(left, top, cellSize, 15);
            bool cage = GUI.Toggle(rect, cell.cage, Localization.Get("CageToggle"));
            if (cell.cage != cage)
            {
                cell.cage = cage;
                save();
            }
        }
    }

    private void TestEditor(Color originalColor, int left, int top, int cellSize, TestCell cell, int x, int y)
    {
    }

    /// <summary>
    /// Shows a full-cell button for each available cell. Any click on a cell with no teleport
    /// enables one, creating TeleportConfig if needed. A right click on an enabled teleport
    /// disables it. While a teleport is enabled the button moves down 15 pixels, making room for
    /// column and row text fields above it. Returns true when either field holds text that is not
    /// an integer.
    /// </summary>
    private bool TeleportEditor(CellConfig cell, int top, int left, int cellSize, Color originalColor)
    {
        if (cell.isAvalable)
        {
            int offset = 15;
            int buttonTop = cell.TeleportEnabled() ? top + offset : top;

            if (GUI.Button(new Rect(left, buttonTop, cellSize, cellSize), string.Empty))
            {
                if (cell.TeleportEnabled() && Event.current.button == 1)
                {
                    cell.teleport.Disable();
                }
                else
                {
                    if (cell.teleport == null)
                    {
                        cell.teleport = new TeleportConfig();
                    }
                    cell.teleport.Enable();
                }

                save();
            }

            GUI.backgroundColor = originalColor;

            if (cell.TeleportEnabled())
            {
                Rect rColumn = new Rect(left, top, cellSize / 2, offset);
                int column;
                // Text that does not parse ends the method early without saving, so the stored
                // target stays as it was while the user is mid-edit.
                if (!int.TryParse(GUI.TextField(rColumn, cell.teleport.column.ToString()), out column))
                {
                    return true;
                }
                Rect rRow = new Rect(left + cellSize / 2, top, cellSize / 2, offset);
                int row;
                if (!int.TryParse(GUI.TextField(rRow, cell.teleport.row.ToString()), out row))
                {
                    return true;
                }
                if (column != cell.teleport.column || row != cell.teleport.row)
                {
                    cell.teleport.column = column;
                    cell.teleport.row = row;
                    save();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Creates a new scene object named "Level" holding a LevelConfig grid of rows by columns, 9 by
    /// 9 by default. Every cell starts available, holding a Normal item of Random colour on a
    /// Normal background.
    /// </summary>
    public override LevelConfigAbstract CreateNewLevel(int rows = 9, int columns = 9)
    {
        GameObject go = new GameObject("Level");
        LevelConfig l = go.AddComponent<LevelConfig>();
        l.numberOfRows = rows;
        l.numberOfColumns = columns;
        l.rows = new List<Row>();
        for (int row = 0; row < rows; ++row)
        {
            var r = new Row();
            r.cells = new List<CellConfig>();
            for (int column = 0; column < columns; ++column)
            {
                CellConfig cell = new CellConfig()
                {
                    isAvalable = true,
                    startItem = ItemKind.Normal,
                    cellKind = CellKind.Normal,
                    startColor = ColorKind.Random
                };
                r.cells.Add(cell);
            }
            l.rows.Add(r);
        }
        return l;
    }

    /// <summary>
    /// The cell size scales from 70 pixels, and the palette is 7.25 cells wide. At cellScale 1 that
    /// is cellSize 70 and paletteWidth (int)507.5 = 507. Palette and Checkpoint modes keep the map
    /// left of the palette. Other modes widen the scroll content by 1.5 cells plus the palette
    /// width and 10 pixels, so the row buttons of Shift mode fit.
    /// </summary>
    protected override void EditCells(Vector2 rectSize, int headerSize)
    {
        int cellSize = Mathf.RoundToInt(70f * cellScale);
        var brushCount = 7;

        int paletteWidth = (int)(cellSize * (brushCount + 0.25f));

        switch (currentMode)
        {
            case LevelEditorMode.Palette:
                DrawPalette(cellSize, paletteWidth, brushCount, rectSize);
                scrollPosition = GUI.BeginScrollView(new Rect(0, headerSize, rectSize.x - paletteWidth, rectSize.y - headerSize),
                    scrollPosition, new Rect(0, 0, MaxNumberOfColumns * cellSize, (levelConfig.numberOfRows + 0.5f) * cellSize));
                break;
            case LevelEditorMode.Checkpoint:
                DrawCheckpointPallete(cellSize, paletteWidth, brushCount, rectSize);
                scrollPosition = GUI.BeginScrollView(new Rect(0, headerSize, rectSize.x - paletteWidth, rectSize.y - headerSize),
                    scrollPosition, new Rect(0, 0, MaxNumberOfColumns * cellSize, (levelConfig.numberOfRows + 0.5f) * cellSize));
                break;
            default:
                scrollPosition = GUI.BeginScrollView(new Rect(0, headerSize, rectSize.x, rectSize.y - headerSize),
                    scrollPosition, new Rect(0, 0, (MaxNumberOfColumns + 1.5f) * cellSize + 10f + paletteWidth, levelConfig.numberOfRows * cellSize));
                break;
        }

        // The column buttons are drawn inside the same scroll view, after BeginScrollView and
        // before EndScrollView, so they scroll with the grid.
        if (currentMode == LevelEditorMode.Shift)
        {
            ShiftButtons(cellSize);
        }
        DrawMapInner(cellSize);
        GUI.EndScrollView();
    }

    /// <summary>
    /// Draws each cell in layers and then runs the handler for the current mode on it. Afterwards
    /// it draws the teleport exits, the Shift column buttons and the gates. errorCount is reset
    /// each call and counts cells whose prefab or texture could not be found. A red banner appears
    /// while it is above zero.
    /// </summary>
    public void DrawMapInner(int cellSize)
    {
        if (prefabs == null)
        {
            return;
        }

        errorCount = 0;

        for (int y = 0; y < levelConfig.numberOfRows; ++y)
        {
            int columns = GetNumberOfColumnsForRow(y);
            if (currentMode == LevelEditorMode.Shift)
            {
                RowButtons(MaxNumberOfColumns, cellSize, y);
            }
            for (int x = 0; x < columns; ++x)
            {
                CellConfig cell = levelConfig.GetCell(x, y);

                int left = x * cellSize;
                int top = y * cellSize;
                Color originalColor = GUI.backgroundColor;
                GUI.backgroundColor = Color.clear;
                float r = cellSize / 10f;

                Rect rect = new Rect(left, top, cellSize, cellSize);

                if (cell.isAvalable)
                {
                    // Copies of x and y for the texture lambda. Every string key for these
                    // textures includes currentMode as well as the cell state.
                    int xForError = x;
                    int yForError = y;
                    Texture2D jellyTexture = GetTexture(() =>
                        {
                            GameObject go = prefabs.GetPrefab(cell.cellKind);
                            if (go == null && cell.cellKind != CellKind.Normal)
                            {
                                errorCount++;
                                Debug.LogError("Cell gameObject is null or CellKind is not Normal at x: " + xForError + " y: " + yForError);
                            }
                            return go;
                        },
                        string.Format("{0}x{1}x{2}x{3}xJelly", cell.startItem, cell.startColor, cell.cellKind, currentMode));

                    GameObject candyObject = prefabs.GetPrefab(cell.startItem, cell.startColor);

                    string candyTextureKey = string.Format("{0}x{1}x{2}x{3}xCandy", cell.startItem, cell.startColor, cell.cellKind, currentMode);

                    Texture2D candyTexture = GetTexture(() => candyObject, candyTextureKey);

                    if (candyTexture == null && cell.startItem != ItemKind.None)
                    {
                        errorCount++;
                        Debug.LogError("Cell startItem is not ItemKind.None at x: " + x + " y: " + y);
                    }

                    // GetCandyDimensions returns height and then width in cells. The candy label
                    // is sized w by h cells, so a larger item spreads over its neighbours from
                    // this cell's corner.
                    int w, h;
                    CandyHelper.GetCandyDimensions(cell.startItem, out h, out w);

                    // Draw order depends on the cell. Normally the jelly goes under the candy, and
                    // an invisible jelly is nudged up and left by a tenth of a cell. When
                    // IsJellyOverCandy is true, the jelly is drawn after the candy instead.
                    if (!cell.IsJellyOverCandy())
                    {
                        Rect rectJelly = new Rect(rect);
                        if (cell.IsJellyInvisible())
                        {
                            rectJelly.center -= new Vector2(r, r);
                        }
                    	GUI.Label(rectJelly, new GUIContent(jellyTexture));
                    }

                    if (!cell.IsCellOverCandy())
                    {
                        GUI.Label(new Rect(left, top, cellSize * w, cellSize * h), new GUIContent(candyTexture));
                    }

                    if (cell.IsJellyOverCandy())
                    {
                        GUI.Label(rect, new GUIContent(jellyTexture));
                    }

                    // Overlays follow in a fixed order: cage, wall, horizontal wall, changeling,
                    // collector, teleport entry, gravity and generator state. Later layers are
                    // drawn on top.
                    if (cell.cage)
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.cagePrefab, "cage")));

                    if (cell.wall)
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.wall, "wall")));

                    if (cell.wallHorizontal)
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.wallHorizontal, "horizontalWall")));

                    if (cell.changeling)
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.changeling, "changeling")));

                    if (cell.collector)
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.Collector, "collector")));

                    if (cell.TeleportEnabled())
                    {
                        Rect r1 = new Rect(left + 5, top + cellSize - 35, cellSize - 5, cellSize);
                        GUI.Label(r1, new GUIContent(GetTexture(() => prefabs.teleportIn, "teleportIn")));
                    }

                    // A gravity marker is drawn only when gravityPrefabs has entries. A missing
                    // texture is counted as an error, but the empty label is still drawn.
                    if (cell.gravity != GravityDirection.None && prefabs.gravityPrefabs.Length > 0)
                    {
                        Texture2D texture = GetTexture(() => prefabs.GetGravity(cell.gravity, false), "gravity" + cell.gravity);
                        if (texture == null)
                        {
                            errorCount++;
                            Debug.LogError("Could not get gravity prefab for cell at x: " + x + " y: " + y);
                        }
                        GUI.Label(rect, new GUIContent(texture));
                    }

                    if (cell.generator == GeneratorState.ForceEnabled)
                    {
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.generatorOn, "generatorOn")));
                    }
                    else if (cell.generator == GeneratorState.ForceDisabled)
                    {
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.generatorOff, "generatorOff")));
                    }
                }
                else
                {
                    if (cell.isPassable)
                    {
                        GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.passable, "passable")));
                    }
					else
					{
						GUI.Label(rect, new GUIContent(GetTexture(() => prefabs.notAvailable, "notAvailable")));
					}
                }

                switch (currentMode)
                {
                    case LevelEditorMode.Palette:
                        // The && evaluates CheckItem only for the candy brush, so only candy
                        // placements can be refused. A successful paint is saved straight away.
                        if (GUI.Button(new Rect(left, top, cellSize, cellSize), string.Empty) &&
                            (currentBrush != BrushKind.Candy || CheckItem(x, y, currentBrushCandy)))
                        {
                            PaintCell(x, y, currentBrush, currentBrushCandy, currentBrushColor);
                            save();
                        }
                        break;
                    case LevelEditorMode.Checkpoint:
                        GUIContent content = null;
                        // When cell.checkpoint has no matching brush, content stays null and a
                        // warning is logged. The button is still drawn without content.
                        if (checkpointBrushes.Length > cell.checkpoint)
                        {
                            content = checkpointBrushes[cell.checkpoint];
                        }
                        else
                        {
                            Debug.LogWarning("No checkpoint brush for: " + cell.checkpoint);
                            Debug.LogWarning(checkpointBrushes);
                            Debug.LogWarning(cell);
                        }
                        if (cell.isAvalable &&
                            GUI.Button(new Rect(left, top, cellSize, cellSize), content))
                        {
                            // A left click assigns the selected checkpoint, and any other button
                            // resets the cell to checkpoint 0. Only available cells get a button.
                            if (Event.current.button == 0)
                            {
                                cell.checkpoint = selectedCheckpointBrush;
                            }
                            else
                            {
                                cell.checkpoint = 0;
                            }
                            save();
                        }
                        break;
                    case LevelEditorMode.Special:
                        SpecialEditor(originalColor, left, top, cellSize, cell, x, y);
                        break;
                    case LevelEditorMode.Test:
                        TestEditor(originalColor, left, top, cellSize, levelConfig.GetTestCell(x, y), x, y);
                        break;
                    case LevelEditorMode.Lives:
                        GUI.backgroundColor = originalColor;
                        // Lives can be edited only for moving-jelly cells and bomb items. The
                        // field is a fixed 70 pixels wide whatever the cell size, and text that
                        // does not parse is ignored.
                        if (cell.cellKind == CellKind.MovingJelly || cell.startItem == ItemKind.Bomb)
                        {
                            Rect rectLives = new Rect(left, top, 70, 15);
                            int lives;
                            if (int.TryParse(GUI.TextField(rectLives, cell.lives.ToString()), out lives))
                            {
                                if (lives != cell.lives)
                                {
                                    cell.lives = lives;
                                    save();
                                }
                            }
                        }
                        break;
                    case LevelEditorMode.Teleport:
                        if (TeleportEditor(cell, top, left, cellSize, originalColor))
                        {
                            // continue skips the background-colour reset below. TeleportEditor has
                            // already restored the colour before it returns true.
                            continue;
                        }
                        break;
                    case LevelEditorMode.Tutorial:
                        TutorialEditor(originalColor, y, x, cell, left, top, cellSize);
                        break;
                }
                GUI.backgroundColor = originalColor;
            }
        }

        DrawTeleportOut(cellSize);

        if (currentMode == LevelEditorMode.Shift)
        {
            for (int i = 0; i < levelConfig.numberOfColumns; ++i)
            {
                ColumnButtons(levelConfig.numberOfRows, cellSize, i);
            }
        }

        // GetShiftedCoords gives the gate's position relative to the grid, negative for the top
        // and left sides. Clamping to 0 pulls those gates onto the first row or column. Gates with
        // a positive section show the output icon.
        foreach (Gate g in currentSection.gate)
        {
            int shiftedX, shiftedY;
            g.GetShiftedCoords(currentSection.numberOfColumns, currentSection.numberOfRows, 1, 1, out shiftedX, out shiftedY);

            shiftedX = Mathf.Max(0, shiftedX);
            shiftedY = Mathf.Max(0, shiftedY);

            Rect rect = new Rect(shiftedX * cellSize, shiftedY * cellSize, cellSize, cellSize);

            GUI.Label(rect, new GUIContent(g.section > 0 ? prefabs.outputGateEditor : prefabs.inputGateEditor));

            // In Gates mode each gate also gets a text field for its section number. It saves only
            // when the text parses to a different value.
            if (currentMode == LevelEditorMode.Gates)
            {
                Rect rectSectionNumber = new Rect(rect.xMin, rect.yMin, cellSize, 15);
                int section;
                if (int.TryParse(GUI.TextField(rectSectionNumber, g.section.ToString()), out section))
                {
                    if (section != g.section)
                    {
                        g.section = section;
                        save();
                    }
                }
            }
        }

        if (errorCount > 0)
        {
            Color color = GUI.color;
            GUI.color = Color.red;
            Rect r = new Rect(100, 100, 200, 100);
            GUI.Button(r, errorCount + " ERRORs");
            GUI.color = color;
            Debug.Log(errorCount);
        }
    }

    protected override int DrawCustomHeader()
    {
        return 0;
    }

    /// <summary>
    /// Row+ appends a row and Row- removes the last one. Col+ and Col- go through AddColumn and
    /// RemoveColumn, so the test grid and tutorial grids change with the level, and RemoveColumn
    /// refuses to go below one column.
    /// </summary>
    protected override void DrawMainButtons()
    {

        if (GUILayout.Button("Row+"))
        {
            levelConfig.AddRow(levelConfig.numberOfRows);
            save();
        }
        if (GUILayout.Button("Row-"))
        {
            levelConfig.RemoveRow(levelConfig.numberOfRows - 1);
            save();
        }
        if (GUILayout.Button("Col+"))
        {
            AddColumn(levelConfig.numberOfColumns);
            save();
        }
        if (GUILayout.Button("Col-"))
        {
            RemoveColumn(levelConfig.numberOfColumns - 1);
            save();
        }
    }

    /// <summary>
    /// Edits the visible and can-move flags of the matching cell in the selected tutorial step. The
    /// three count checks skip any cell the step's grid does not reach, such as after a row was
    /// added to the level. Only available cells get the toggles.
    /// </summary>
    protected void TutorialEditor(Color originalColor, int y, int x, CellConfig cell, int left, int top, int cellSize)
    {
        GUI.backgroundColor = originalColor;

        if (tutorialStep < levelConfig.tutorial.Count &&
            levelConfig.tutorial[tutorialStep].rows.Count > y &&
            levelConfig.tutorial[tutorialStep].rows[y].cells.Count > x)
        {
            Rect rect;
            TutorialCell tutorialCell = levelConfig.tutorial[tutorialStep].rows[y].cells[x];

            if (cell.isAvalable)
            {
                rect = new Rect(left, top, cellSize, 15);
                top += 20;
                bool visible = GUI.Toggle(rect, tutorialCell.isVisible, "visible");

                if (tutorialCell.isVisible != visible)
                {
                    tutorialCell.isVisible = visible;
                    save();
                }

                rect = new Rect(left, top, cellSize, 15);
                bool canMove = GUI.Toggle(rect, tutorialCell.canMove, "can move");

                if (tutorialCell.canMove != canMove)
                {
                    tutorialCell.canMove = canMove;
                    save();
                }
            }
        }
    }

    /// <summary>
    /// The Tutorial and Special modes are offered only when ServerLevels.admin is set.
    /// </summary>
    protected override List<LevelEditorMode> GetAllowedEditorModes()
    {
        List<LevelEditorMode> list = new List<LevelEditorMode>();
        list.Add(LevelEditorMode.Palette);
        list.Add(LevelEditorMode.Test);
        list.Add(LevelEditorMode.Shift);
        list.Add(LevelEditorMode.Checkpoint);
        list.Add(LevelEditorMode.Lives);
        list.Add(LevelEditorMode.Teleport);

        list.Add(LevelEditorMode.Options);
        if (ServerLevels.admin)
        {
            list.Add(LevelEditorMode.Tutorial);
            list.Add(LevelEditorMode.Special);
        }
        return list;
    }

    private static int LimitNumberOfColors(int x)
    {
        return Mathf.Clamp(x, 4, 6);
    }

    public override void OnLevelChanged(LevelConfigAbstract newLevel)
    {
        base.OnLevelChanged(newLevel);
        levelConfig = newLevel as LevelConfig;
    }

    /// <summary>
    /// The grid is rectangular, so every row reports the level's column count.
    /// </summary>
    protected override int GetNumberOfColumnsForRow(int row)
    {
        return levelConfig.numberOfColumns;
    }

    protected override bool FixedHeight()
    {
        return true;
    }

    public override int MaxNumberOfColumns
    {
        get
        {
            return levelConfig.numberOfColumns;
        }
    }

    /// <summary>
    /// Draws the Shift-mode buttons under column x: "x" removes the column, and "+" sits half a
    /// cell to the left and inserts a new column at x, before the current one.
    /// </summary>
    protected void ColumnButtons(int rowCount, int cellSize, int x)
    {
        if (GUI.Button(new Rect((x + 0.25f) * cellSize, rowCount * cellSize, 32f, 32f), "x"))
        {
            RemoveColumn(x);
            save();
        }

        if (GUI.Button(new Rect((x - 0.25f) * cellSize, rowCount * cellSize, 32f, 32f), "+"))
        {
            AddColumn(x);
            save();
        }
    }

    /// <summary>
    /// Draws the Shift-mode buttons to the right of row y. "+" sits a quarter cell above the row
    /// and inserts at y, before the row. The others remove, randomize using the level's colour
    /// count, clear, reset to defaults, fill with Jelly1 or fill with Dummy. They are spaced half a
    /// cell apart starting at the grid's right edge.
    /// </summary>
    protected void RowButtons(int columnCount, int cellSize, int y)
    {
        if (GUI.Button(new Rect(columnCount * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "x"))
        {
            levelConfig.RemoveRow(y);
            save();
        }

        if (GUI.Button(new Rect(columnCount * cellSize, (y - 0.25f) * cellSize, 32f, 32f), "+"))
        {
            levelConfig.AddRow(y);
            save();
        }

        if (GUI.Button(new Rect((columnCount + 0.5f) * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "R"))
        {
            RandomizeRow(y, levelConfig.numberOfColours);
            save();
        }

        if (GUI.Button(new Rect((columnCount + 1) * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "C"))
        {
            ClearRow(y);
            save();
        }

        if (GUI.Button(new Rect((columnCount + 1.5f) * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "?"))
        {
            SetDefaultRow(y);
            save();
        }

        if (GUI.Button(new Rect((columnCount + 2f) * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "J"))
        {
            SetJellyRow(y);
            save();
        }

        if (GUI.Button(new Rect((columnCount + 2.5f) * cellSize, (y + 0.25f) * cellSize, 32f, 32f), "D"))
        {
            SetDummyRow(y);
            save();
        }
    }

    /// <summary>
    /// Row i is offset by currentSection.offsetY before indexing, and every cell in that row gets
    /// Jelly1 as its background.
    /// </summary>
    public void SetJellyRow(int i)
    {
        foreach (CellConfig c in currentSection.rows[i + currentSection.offsetY].cells)
        {
            c.cellKind = CellKind.Jelly1;
        }
    }

    public void SetDummyRow(int i)
    {
        foreach (CellConfig c in currentSection.rows[i + currentSection.offsetY].cells)
        {
            c.startItem = ItemKind.Dummy;
        }
    }

    /// <summary>
    /// Removing from the section rows, the test grid and every tutorial step keeps those grids the
    /// same width. Refuses when only one column remains.
    /// </summary>
    public void RemoveColumn(int x)
    {
        if (currentSection.numberOfColumns <= 1)
        {
            return;
        }
        currentSection.numberOfColumns--;
        foreach (Row r in currentSection.rows)
        {
            r.cells.RemoveAt(x);
        }

        foreach (var r in levelConfig.test.rows)
        {
            r.cells.RemoveAt(x);
        }

        foreach (TutorialStep tutorialStep in levelConfig.tutorial)
        {
            foreach (TutorialRow r in tutorialStep.rows)
            {
                r.cells.RemoveAt(x);
            }
        }
    }

    /// <summary>
    /// Inserts a default cell, an empty TestCell and an empty TutorialCell at index x in every row,
    /// so all grids stay in step. x equal to the column count appends at the end, as Col+ does.
    /// </summary>
    public void AddColumn(int x)
    {
        currentSection.numberOfColumns++;
        foreach (Row r in currentSection.rows)
        {
            r.cells.Insert(x, LevelConfigBoard.GetDefaultCell());
        }

        foreach (var r in levelConfig.test.rows)
        {
            r.cells.Insert(x, new TestCell());
        }
        foreach (TutorialStep tutorialStep in levelConfig.tutorial)
        {
            foreach (TutorialRow r in tutorialStep.rows)
            {
                r.cells.Insert(x, new TutorialCell());
            }
        }
    }
}
