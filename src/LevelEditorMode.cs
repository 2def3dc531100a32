/// <summary>
/// Modes a level editor can be in, listed by name; nothing here attaches behaviour to them.
/// </summary>
public enum LevelEditorMode
{
    Palette,
    Options,
    Shift,
    Special,
    Gates,
    Teleport,
    Tutorial,
    Checkpoint,
    Lives,
    Test,
}
