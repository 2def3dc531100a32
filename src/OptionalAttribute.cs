/*
 * Attribute carrying a reason text, which is empty when none is given.
 */
using System;

public class OptionalAttribute : Attribute
{
    public string reason;

    public OptionalAttribute(string reason = "")
    {
        this.reason = reason;
    }
}
