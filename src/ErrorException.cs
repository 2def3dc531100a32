/*
 * An exception that also keeps its message in a public error field.
 */
using System;

public class ErrorException : Exception
{
    public string error;

    public ErrorException(string error) : base(error)
    {
        this.error = error;
    }
}
