/*
 * Hashes the UTF-8 bytes of a text with SHA-1, treating null as empty text, and returns the digest
 * either as Base64 or as its first four bytes read as an int.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class Encryption
{
    static byte[] Sha1(string text)
    {
        return SHA1.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
    }

    public static string Sha1ToBase64(string text)
    {
        return Convert.ToBase64String(Sha1(text));
    }

    public static int Sha1ToInt(string text)
    {
        // BitConverter uses the machine's byte order, so the int depends on endianness.
        return BitConverter.ToInt32(Sha1(text), 0);
    }
}
