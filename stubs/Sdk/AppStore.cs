// Stand-in for the platform app store's billing: a purchase is never paid unless a test sets testPay.
using System;
using System.Collections.Generic;

public static class AppStore
{
    public static bool testPay;
    public static readonly List<string> paid = new List<string>();

    public static void Purchase(string productId, Action<string, bool> onResult)
    {
        bool ok = testPay;
        if (ok)
        {
            paid.Add(productId);
        }
        if (onResult != null)
        {
            onResult(productId, ok);
        }
    }
}
