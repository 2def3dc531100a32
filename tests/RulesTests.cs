/*
 * Unit tests for the game's rule helpers, run without any scene. They cover the feature table
 * lookup, the level-based qfloat and Curve values, ApplyKoef scaling, the GravityDirection
 * extensions, CandyHelper queries and which spells stack. Each test calls static or extension
 * methods directly and shares no state with the others.
 */
using System.Collections.Generic;
using Xunit;

public class RulesTests
{
    [Fact]
    public void GetFeatureFindsKnownNameAndReturnsNullForUnknown()
    {
        // UnityAds maps to two entries, the first a directory going to the Android plugins folder;
        // an unknown name yields null, not an empty array.
        Feature[] unityAds = Features.GetFeature(Features.Android.UnityAds);
        Assert.Equal(2, unityAds.Length);
        Assert.Equal("/Plugins/Android/unityads", unityAds[0].dest);
        Assert.True(unityAds[0].isDirectory);
        Assert.Null(Features.GetFeature("no such feature"));
    }

    [Fact]
    public void QfloatAddsItsBaseQuadraticAndTheCurvesOfTheDifficulty()
    {
        // Base 10, linear 2 and quadratic 0.5 act on the level minus one; one curve applies at any
        // difficulty from level 3 and covers level 4 but not 7, the other applies only on Hard.
        qfloat value = new qfloat(10, 2, 0.5f)
        {
            new Curve(3, 5, 100, 10),
            new Curve(DifficultyLevel.Hard, 1, 10, 1000)
        };
        Assert.Equal(10f, value.GetValue(1), 2);
        // At level 4: 10 + 2*3 + 0.5*9 = 20.5, plus 110 from the first curve (100 plus 10 for the
        // one level past its start); Hard adds the other curve's 1000.
        Assert.Equal(10f + 2 * 3 + 0.5f * 9 + 100 + 10, value.GetValue(4), 2);
        Assert.Equal(10f + 2 * 3 + 0.5f * 9 + 100 + 10 + 1000, value.GetValue(4, DifficultyLevel.Hard), 2);
        // At level 7 no curve applies, so 10 + 12 + 18 = 40, which GetIntValue also gives as an
        // int.
        Assert.Equal(10f + 2 * 6 + 0.5f * 36, value.GetValue(7), 2);
        Assert.Equal(40, value.GetIntValue(7));
        // The copy constructor carries the curves over, so the Hard value matches.
        Assert.Equal(value.GetValue(4, DifficultyLevel.Hard), new qfloat(value).GetValue(4, DifficultyLevel.Hard));
        // A null lfloat reads as 0.
        Assert.Equal(0, lfloat.GetIntValue(null, 7));
    }

    [Fact]
    public void CurveGivesValuesOnlyInsideItsRangeAndForItsDifficulty()
    {
        // Easy-only curve from level 2 with value 5 and step 2: level 4 gives 5 + 2*2 = 9, level 3
        // gives 7; Hard, level 5 or level 1 give 0 from GetValue and null from GetNullableValue.
        Curve easy = new Curve(DifficultyLevel.Easy, 2, 4, 5, 2);
        Assert.Equal(9f, easy.GetValue(4, DifficultyLevel.Easy));
        Assert.Equal(0f, easy.GetValue(4, DifficultyLevel.Hard));
        Assert.Equal(0f, easy.GetValue(5, DifficultyLevel.Easy));
        Assert.Equal(7, easy.GetNullableValue(3, DifficultyLevel.Easy));
        Assert.Null(easy.GetNullableValue(1, DifficultyLevel.Easy));
    }

    [Fact]
    public void ApplyKoefScalesTheFirstLevelValueBelowInsideAndAboveTheRange()
    {
        qfloat param = new qfloat(10, 0);
        // With 10 at the first level, level 3 gives 20 and level 6 gives 40; level 0 uses half the
        // koef with a negative step, giving 7.5.
        Assert.Equal(10f + 10f * 0.5f * 2, qfloat.ApplyKoef(param, 0.5f, 3, 5), 2);
        Assert.Equal(10f + 10f * 0.5f * 6, qfloat.ApplyKoef(param, 0.5f, 6, 5), 2);
        Assert.Equal(10f + 10f * 0.25f * -1, qfloat.ApplyKoef(param, 0.5f, 0, 5), 2);
    }

    [Fact]
    public void GravityOffsetsPointTheWayTheyFall()
    {
        int dx, dy;
        GravityDirection.Down.GetOffset(out dx, out dy);
        Assert.Equal((0, 1), (dx, dy));
        GravityDirection.Left.GetOffset(out dx, out dy);
        Assert.Equal((-1, 0), (dx, dy));
        GravityDirection.None.GetOffset(out dx, out dy);
        // None falls back to Down's offset.
        Assert.Equal((0, 1), (dx, dy));
    }

    [Fact]
    public void TransposedIndicesAreMirroredAndClamped()
    {
        int x, y;
        // Against bound 8, Up mirrors y so 1 becomes 7, Left swaps and mirrors so (3, 2) becomes
        // (6, 3), and Right clamps 20 to 8 before swapping.
        GravityDirection.Up.TransposeIndeces(2, 1, 8, 0, 8, out x, out y);
        Assert.Equal((2, 7), (x, y));
        GravityDirection.Left.TransposeIndeces(3, 2, 8, 0, 8, out x, out y);
        Assert.Equal((6, 3), (x, y));
        GravityDirection.Right.TransposeIndeces(3, 20, 8, 0, 8, out x, out y);
        Assert.Equal((8, 3), (x, y));
    }

    [Fact]
    public void DiagonalFallGoesSidewaysOfTheGravity()
    {
        // Down accepts one-row-down steps to either side but not upward ones; Right accepts (1,
        // -1) but not (-1, 1).
        Assert.True(GravityDirection.Down.FitsDiagonalFall(1, 1));
        Assert.True(GravityDirection.Down.FitsDiagonalFall(-1, 1));
        Assert.False(GravityDirection.Down.FitsDiagonalFall(1, -1));
        Assert.True(GravityDirection.Right.FitsDiagonalFall(1, -1));
        Assert.False(GravityDirection.Right.FitsDiagonalFall(-1, 1));
        Assert.True(GravityDirection.Up.Vertical());
        Assert.False(GravityDirection.Left.Vertical());
    }

    [Fact]
    public void GravityPriorityAndOpposites()
    {
        // Up outranks Down and Right outranks Left, but Left does not outrank Down.
        Assert.True(GravityDirection.Up.HasPriorityOver(GravityDirection.Down));
        Assert.True(GravityDirection.Right.HasPriorityOver(GravityDirection.Left));
        Assert.False(GravityDirection.Left.HasPriorityOver(GravityDirection.Down));
        Assert.True(GravityDirection.Left.IsOpposite(GravityDirection.Right));
        Assert.False(GravityDirection.Up.IsOpposite(GravityDirection.Left));
    }

    [Fact]
    public void CandyHelperKnowsColouredAndMultiCellCandies()
    {
        Assert.True(CandyHelper.HasColor(ItemKind.Fantik));
        Assert.False(CandyHelper.HasColor(ItemKind.Bomb));
        int width, height;
        // Cake covers 2 by 2 cells and is multi-cell; Normal is one cell and Joker is not
        // multi-cell.
        CandyHelper.GetCandyDimensions(ItemKind.Cake, out width, out height);
        Assert.Equal((2, 2), (width, height));
        CandyHelper.GetCandyDimensions(ItemKind.Normal, out width, out height);
        Assert.Equal((1, 1), (width, height));
        Assert.True(CandyHelper.IsMultiCellCandy(ItemKind.Cake));
        Assert.False(CandyHelper.IsMultiCellCandy(ItemKind.Joker));
    }

    [Fact]
    public void OnlyAddedMovesAndTimeDoNotStack()
    {
        Assert.False(SpellKind.AddMoves.Stackable());
        Assert.False(SpellKind.AddTime.Stackable());
        Assert.True(SpellKind.Shuffle.Stackable());
    }
}
