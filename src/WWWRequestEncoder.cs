using System;
using System.Collections.Generic;

public static class WWWRequestEncoder
{
    public static T DecodeResponse<T>(WWWRequest request, Func<string, T> deserialize)
    {
        throw new NotImplementedException("online");
    }

    public static List<T> DecodeResponseArray<T>(WWWRequest request, Func<string, T> deserialize)
    {
        throw new NotImplementedException("online");
    }
}
