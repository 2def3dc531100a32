/*
 * Attribute that carries an optional reason string, which is empty by default.
 */
using System;

public class RequiredAttribute : Attribute
{
    public string reason;

    public RequiredAttribute(string reason = "")
    {
        this.reason = reason;
    }
}
