/*
 * Extension that says whether a spell kind can stack, and a shared race-to-monster map that starts
 * empty.
 */
using System.Collections.Generic;

public static class EnumHelper
{
    /// <summary>
    /// Only AddMoves and AddTime are non-stackable; every other kind falls to the default and
    /// stacks.
    /// </summary>
    public static bool Stackable(this SpellKind spellKind) 
    {
        switch (spellKind) 
        {
            case SpellKind.AddMoves:
            case SpellKind.AddTime:                
                return false;
            default:
                return true;
        }
    }

    public static Dictionary<Race, MonsterKind> RaceMonsterKinds = new Dictionary<Race, MonsterKind>();
}
