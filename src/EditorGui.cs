using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EditorGui : MonoBehaviour
{
    public EditorPrefabs prefabs;
    public float cellScale = 1f;

    protected LevelConfigAbstract level;
    protected LevelEditorMode currentMode;
    protected GUIContent[] brushes;
    protected GUIContent[] checkpointBrushes;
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

    public virtual void OnLevelChanged(LevelConfigAbstract newLevel)
    {
        level = newLevel;
    }

    protected CellConfig GetCell(int x, int y)
    {
        return currentSection.rows[y + currentSection.offsetY].cells[x];
    }

    protected Texture2D GetTexture(Func<GameObject> getPrefab, string key)
    {
        throw new NotImplementedException("editor");
    }

    protected void AddBrush(List<GUIContent> brushList, GameObject prefab, BrushKind brush, ItemKind candy, ColorKind color = ColorKind.Random, bool removeNull = false)
    {
        throw new NotImplementedException("editor");
    }

    protected void AddBrush(List<GUIContent> brushList, Texture2D texture, BrushKind brush, ItemKind candy, ColorKind color = ColorKind.Random, bool removeNull = false)
    {
        throw new NotImplementedException("editor");
    }

    protected void DrawCheckpointPallete(int cellSize, int paletteWidth, int brushPerRow, Vector2 rectSize)
    {
        throw new NotImplementedException("editor");
    }

    protected void ShiftButtons(int cellSize)
    {
        throw new NotImplementedException("editor");
    }

    protected bool CheckItem(int x, int y, ItemKind candy)
    {
        throw new NotImplementedException("editor");
    }

    protected void IntField(string label, ref int value, Func<int, int> limit, bool rebuild)
    {
        throw new NotImplementedException("editor");
    }

    protected void FloatField(string label, ref float value)
    {
        throw new NotImplementedException("editor");
    }

    protected void EditItemCount(string label, List<ItemCount> items)
    {
        throw new NotImplementedException("editor");
    }

    protected void EditItemGenerator(string label, List<ItemGeneratorConfig> generators)
    {
        throw new NotImplementedException("editor");
    }

    protected void RandomizeRow(int y, int numberOfColors)
    {
        throw new NotImplementedException("editor");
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

    protected void save()
    {
        throw new NotImplementedException("editor");
    }
}
