/*
 * Serializable cell type without fields, kept in TestRow's cell list.
 */
using System;

[Serializable]
public class TestCell
{
}
