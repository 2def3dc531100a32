using System;

[Serializable]
public class TestCell
{
    public ItemKind expectedItem;
    public ColorKind expectedColor;
}
