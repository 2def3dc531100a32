using System;

public static class Share
{
    public static bool AutoShare()
    {
        throw new NotImplementedException("online");
    }

    public static bool CanShare()
    {
        throw new NotImplementedException("online");
    }

    public static void ShareBonus(BonusResponse bonus, bool automatic)
    {
        throw new NotImplementedException("online");
    }
}
