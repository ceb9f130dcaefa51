using System;
using System.Text;
using System.Security.Cryptography;

// Names save files and their keys, and checks saved values (ObfuscatedFile): the same text always gives the same hash.
public static class GRHash
{
    /// <summary>
    /// Lowercase hex of SHA-256 over the UTF-8 bytes, always 64 characters long.
    /// </summary>
    public static string GetHash(string s)
    {
        return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s)));
    }
}
