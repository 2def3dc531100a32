/*
 * Computes level-dependent float parameters. qfloat keeps a quadratic in (level - 1) whose three
 * coefficients are stored only in encoded form, and it adds the summed output of any attached
 * Curve ranges. Callers read values through lfloat's virtual GetValue or its static helpers, which
 * return 0 for null. qfloat.ApplyKoef scales a parameter by its level-1 value. The encode
 * constants are public mutable statics shared by every instance, so changing them after values are
 * built makes later decoding return different numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class qfloat: lfloat, IEnumerable<Curve>
{
    /// <summary>
    /// Each coefficient is stored as x*X1 + X2 and decoded by the inverse (x - X2) / X1, so each X1
    /// must be nonzero or decoding divides by zero.
    /// </summary>
    public static float lfloatA1 = -2.345f;
    public static float lfloatA2 = 16.865f;
    public static float lfloatB1 = 1.6976f;
    public static float lfloatB2 = -4.35f;
    public static float lfloatC1 = 0.3112f;
    public static float lfloatC2 = 234.9898f;
    
    float a, b, c;
    List<Curve> curves = new List<Curve>();

    public qfloat(qfloat lf)
    {
        a = lf.a;
        b = lf.b;
        c = lf.c;
        // Copies the list but not the Curve objects, so edits to a shared Curve show in both
        // qfloats.
        curves = new List<Curve>(lf.curves);
    }

    public qfloat(float _a, float _b, float _c = 0)
    {
        a = EncodeA(_a);
        b = EncodeB(_b);
        c = EncodeC(_c);
    }

    public qfloat(float _a, float _b, List<Curve> curves)
    {
        a = EncodeA(_a);
        b = EncodeB(_b);
        c = EncodeC(0);
        // Keeps the caller's list itself, so later Add calls also change that list.
        this.curves = curves;
    }

    public qfloat()
    {
        a = EncodeA(0);
        b = EncodeB(0);
        c = EncodeC(0);
    }

    /// <summary>
    /// Together with IEnumerable this enables collection-initializer syntax, e.g. new qfloat(2, 3)
    /// { new Curve(5, 10, 1) }.
    /// </summary>
    public void Add(Curve curve)
    {
        curves.Add(curve);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<Curve> GetEnumerator()
    {
        return curves.GetEnumerator();
    }

    static float EncodeC(float x)
    {
        return x*lfloatC1 + lfloatC2;
    }

    static float DecodeC(float x)
    {
        return (x - lfloatC2) / lfloatC1;
    }

    static float EncodeB(float x)
    {
        return x * lfloatB1 + lfloatB2;
    }

    static float DecodeB (float x)
    {
        return (x - lfloatB2) / lfloatB1;
    }

    static float EncodeA (float x)
    {
        return x * lfloatA1 + lfloatA2;
    }

    static float DecodeA(float x)
    {
        return (x - lfloatA2) / lfloatA1;
    }

    /// <summary>
    /// Lets a plain float become a constant parameter with zero slope and zero curvature.
    /// </summary>
    public static implicit operator qfloat(float x)
    {
        return new qfloat()
        {
            a = EncodeA(x),
            b = EncodeB(0),
            c = EncodeC(0)
        };
    }

    public override float GetValue(int level, Nullable<DifficultyLevel> df = null)
    {
        float add = 0;
        foreach (var curve in curves)
        {
            // A null difficulty is passed on as DifficultyLevel.None, so curves tagged with a
            // difficulty then count only if that tag is None.
            if (df.HasValue)
                add += curve.GetValue(level, df.Value);
            else
                add += curve.GetValue(level, DifficultyLevel.None);
        }
        // Example: qfloat(2, 3) with no curves at level 3 gives 2 + 3*2 + 0*4 = 8.
        return DecodeA(a) + DecodeB(b)*(level - 1) + DecodeC(c)*(level - 1)*(level - 1) + add;
    }

    public static float ApplyKoef(lfloat param, float koef, int level, int maxLevel)
    {
        float delta;

        // Example with koef 0.1 and maxLevel 10: level 12 gives delta 1.2, level 0 gives -0.05,
        // and level 5 gives 0.4; the result adds that fraction of the level-1 value to the current
        // value.
        if (level >= maxLevel)
        {
            delta = koef*level;
        }
        else if (level <= 0)
        {
            delta = (koef/2.0f) * (level - 1);
        }
        else
        {
            delta = koef * (level - 1);
        }

        return lfloat.GetValue(param, level) + lfloat.GetValue(param, 1) * delta;
    }
}


public class Curve
{
    public int from, to;
    public float add, addPerLevel;
    public DifficultyLevel? difficultyLevel;

    public Curve(int from, int to, float add, float addPerLevel = 0)
    {
        this.from = from;
        this.to = to;
        this.add = add;
        this.addPerLevel = addPerLevel;
        this.difficultyLevel = null;
    }

    public Curve(DifficultyLevel difficultyLevel, int from, int to, float add, float addPerLevel = 0)
    {
        this.from = from;
        this.to = to;
        this.add = add;
        this.addPerLevel = addPerLevel;
        this.difficultyLevel = difficultyLevel;
    }

    public float GetValue(int level, DifficultyLevel difficultyLevel)
    {
        if (from <= level && level <= to)
        {
			// An untagged curve applies to every difficulty. Inside [from, to], a curve with from
			// 5 and addPerLevel 0.5 gives add + 1 at level 7.
			if (!this.difficultyLevel.HasValue || this.difficultyLevel.Value == difficultyLevel)
            	return add + (level - from)*addPerLevel;
        }
        return 0;
    }

    public int? GetNullableValue(int level, DifficultyLevel difficultyLevel)
    {
        if (from <= level && level <= to)
        {
			// Same value as GetValue but truncated toward zero, and null rather than 0 outside the
			// range or on a difficulty mismatch.
			if (!this.difficultyLevel.HasValue || this.difficultyLevel.Value == difficultyLevel)
				return (int)(add + (level - from) * addPerLevel);
        }
        return null;
    }
}

public abstract class lfloat
{
    public static float GetValue(lfloat a, int level)
    {
        if (a == null)
            return 0;
        return a.GetValue(level);
    }

    public static int GetIntValue(lfloat a, int level)
    {
        if (a == null)
            return 0;
        return a.GetIntValue(level);
    }

    public int GetIntValue(int level, Nullable<DifficultyLevel> df = null)
    {
        return UnityEngine.Mathf.RoundToInt(GetValue(level, df));
    }

    public abstract float GetValue(int level, Nullable<DifficultyLevel> df = null);
}
