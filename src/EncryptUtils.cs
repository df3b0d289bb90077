using System;
using System.Text;

/// <summary>
/// Encoding of text handed to the platform side.
/// </summary>
public static class EncryptUtils
{
    /// <summary>
    /// The text's UTF-8 bytes in Base64, e.g. "{}" gives "e30=".
    /// </summary>
    public static string Base64Encrypt(string text)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
