/*
 * Attribute carrying a reason text that must be given.
 */
using System;

public class OutdatedAttribute : Attribute
{
    public string reason;

    public OutdatedAttribute(string reason)
    {
        this.reason = reason;
    }
}
