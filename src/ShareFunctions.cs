using System;

public static class ShareFunctions
{
    public static string GetImageFolder()
    {
        throw new NotImplementedException("online");
    }
}
